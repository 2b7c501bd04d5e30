/*
 * A button that opens the bank. On Start, and on every sales update, it shows the sales popup if a
 * sale is running and ProgressUtil allows the window. Closing the popup records the show time, may
 * trigger this button's click, and hides the popup.
 */
using UnityEngine;

public class SalesNotification : ButtonBase
{
    public PopupDialog salesPopupDialog;

    private void Start()
    {
        _OnSalesUpdated();
        PaymentMain.Instance.SalesDataUpdated += _OnSalesUpdated;
    }

    private void _OnSalesUpdated()
    {
        // Both a current sale and ProgressUtil's permission are needed. Otherwise the popup stays
        // closed.
        if (PaymentMain.Instance.CurrentSale != null && ProgressUtil.Instance.ShouldShowSalesWindow())
        {
            salesPopupDialog = PopupDialog.GetInstance("GUI/Popups/SalesPopupDialog");
            salesPopupDialog.Init(
                _OnSalesWindowClose,
                string.Empty
            );
        }
    }

    private void _OnSalesWindowClose(bool res)
    {
        // Records -1 as the last show time for the sales window.
        ProgressUtil.Instance.SetSalesWindowLastShowTicks(-1);

        // Only a confirm, with this button active in the hierarchy, goes on to InitClick.
        if (res && NGUITools.GetActive(gameObject))
        {
            InitClick(false);
        }

        GUIManager.Instance.HidePanel(salesPopupDialog.gameObject);
    }

    protected override void Act()
    {
        base.Act();
                    
        // Opens the cached bank window, passing hideObjects as the objects to show later.
        PopupWindowBank bank = PopupWindow.GetInstance<PopupWindowBank>("GUI/Popups/PopupBank");
        bank.Init(hideObjects);
    }

    private void OnDestroy()
    {
        if(!PaymentMain.InstanceIsNull())
        {
            PaymentMain.Instance.SalesDataUpdated -= _OnSalesUpdated;
        }
    }
}
