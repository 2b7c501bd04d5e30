using UnityEngine;

/// <summary>
/// In-level help: for the help cost in stars, or for free while freeToUse is set, it loads the
/// level being played again in help mode, which places every block of its solution. Short of stars,
/// the bank opens. sData is the level text that the level was built from.
/// </summary>
public class ButtonIngameHelp : ButtonBase
{
    private const string HELP_INVENTORY_ITEM = "help";

    public bool freeToUse;

    [HideInInspector]
    public string sData;

    protected override void Act()
    {
        if (!freeToUse && !ProgressUtil.Instance.TrySpendStars(InternalCosts.instance.GetHelpCost(), HELP_INVENTORY_ITEM, 1))
        {
            foreach (var item in hideObjects)
            {
                GUIManager.Instance.HidePanel(item);
            }
            var popup = PopupWindow.GetInstance<PopupWindowBank>(GUIConst.POPUP_BANK_NAME);
            popup.Init(hideObjects);
            return;
        }

        base.Act();

        var container = ApplicationUtil.Instance.CurrentLevelContainer;
        if (GoogleAnalyticsWrapper.instance)
        {
            GoogleAnalyticsWrapper.instance.LogEvent(ConstGA.CATEGORY_HINT,
                freeToUse ? ConstGA.EVENT_HINT_USED_FUE : ConstGA.EVENT_HINT_PURCHASED,
                container != null ? container.Lvl.ID : string.Empty);
        }

        // A level from the storage loads again by its ID; any other text (a level played from
        // the editor) loads as a simulated level.
        if (container != null && container.StrData == sData)
        {
            ApplicationUtil.Instance.LoadLevel(container.Lvl, true);
        }
        else
        {
            ApplicationUtil.Instance.LoadLevelSimulate(sData, true);
        }
    }
}
