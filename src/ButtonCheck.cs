/*
 * A click toggles the linked UIToggle instead of running the base action.
 */
using UnityEngine;

public class ButtonCheck : ButtonBase
{
    public UIToggle checkBox;

    protected override void Act()
    {
        checkBox.SendMessage("Set", !checkBox.value);
    }
}
