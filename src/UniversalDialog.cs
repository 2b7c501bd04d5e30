/*
 * Shows one overlay popup dialog at a time and routes its yes/no answer to the caller. A request
 * with higher priority replaces the shown dialog, whose handler first receives false.
 */
using System;
using UnityEngine;

public class UniversalDialog
{
    public event Action<bool> OnDialogActionHandler;

    private bool _showed;
    private AndroidDialog _dialog;
    private UniversalDialogPriority _priority;

    public static readonly UniversalDialog instance = new UniversalDialog();
    public UniversalDialog() {}

    public void ShowNativeDialog(string title, string msg, string yes, string no, Action<bool> onDialogAction, UniversalDialogPriority newPriority = UniversalDialogPriority.Normal)
    {
        // While a dialog is shown, a request of equal or lower priority is dropped without calling
        // its handler.
        if (_showed && newPriority <= _priority)
        {
            return;
        }
        if (_showed && newPriority > _priority)
        {
            // This must run before _showed, _priority and the new handler are set, because the old
            // handler resets that state and clears OnDialogActionHandler.
            _OnDialogClose(false);
        }
        _showed = true;
        _priority = newPriority;
        // Added last, so _showed resets after the caller's handler has run. Kept as the handler that a
        // higher request closes, until the dialog is answered.
        onDialogAction += res => { _showed = false; OnDialogActionHandler = null; };
        OnDialogActionHandler += onDialogAction;
        ExternalJS.Log("UniversalDialog::ShowNativeDialog");
        // The popup gets the combined action rather than OnDialogActionHandler, so answering it
        // runs the caller's handler and then the reset.
        _CreateOverlayDialog(msg, yes, no, onDialogAction);
    }

    private void _CreateNativeDialog(string title, string msg, string yes, string no, Action<bool> onDialogAction)
    {
        _dialog = AndroidDialog.Create(title, msg, yes, no);
        if (onDialogAction != null) OnDialogActionHandler += onDialogAction;
    }

    private static void _CreateOverlayDialog(string msg, string yes, string no, Action<bool> onDialogAction)
    {
        var dialog = PopupDialog.GetInstance("GUI/Popups/OverlayPopupDialog");
        dialog.Init(onDialogAction, msg, yes, no);

        foreach (var b in dialog.buttons) {
            b.IgnoreFUIBlock = true;
        }
    }

    private void _OnDialogClose(bool res)
    {
        // Runs the registered handlers once and then clears them, so a second close does nothing.
        if (OnDialogActionHandler != null)
        {
            GUILog.AddLine("app2", "On Dialog close res = " + res);
            OnDialogActionHandler(res);
            OnDialogActionHandler = null;
        }
    }
}
