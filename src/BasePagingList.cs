/*
 * Pages a longer data list through a fixed set of row components, tracking the current page and
 * showing only the paging buttons whose step would move it.
 */
using UnityEngine;

public abstract class BasePagingList<T> : MonoBehaviour, IPaging where T : Component
{
    public T[] rows;
    public bool scrollOne;
    public ButtonPaging[] buttonsPaging;

    protected abstract int GetListCount();
    protected abstract void UpdateList();

    private int currentPage = -1;
    
    public int CurrentPage
    {
        get { return currentPage; }
        set
        {
            var newValue = Mathf.Clamp(value, 0, GetPagesCount() - 1);

            if (currentPage != newValue)
            {
                currentPage = newValue;
                UpdateList();
                HideButtonsPaging();
            }
        }
    }

    void HideButtonsPaging()
    {
        foreach (var button in buttonsPaging)
        {
            // A button stays active only if its clamped step reaches another page, so on page 0 a
            // step of -1 is hidden.
            NGUITools.SetActive(button.gameObject,
                CurrentPage != Mathf.Clamp(CurrentPage + button.step, 0, GetPagesCount() - 1));
        }
    }

    public void ChangePageByStep(int step)
    {
        CurrentPage += step;
    }

    public int GetPagesCount()
    {
        // For example, 10 items over 4 rows give 7 scroll positions with scrollOne, or 3 pages
        // without it.
        return (scrollOne ? 
            1 + GetListCount() - rows.Length : 
            1 + (GetListCount() - 1) / rows.Length);
    }
}
