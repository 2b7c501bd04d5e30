using UnityEngine;

/// <summary>
/// Pager button: each click turns the pages of the IPaging on goPaging by step. A negative step
/// pages back.
/// </summary>
public class ButtonPaging : ButtonBase
{
    public GameObject goPaging;
    public int step;

    protected override void Act()
    {
        base.Act();

        var paging = goPaging.GetComponent(typeof(IPaging)) as IPaging;
        paging.ChangePageByStep(step);
    }
}
