using UnityEngine;

/// <summary>
/// Completes its stage when the button's ButtonBase acts on a click.
/// </summary>
public class FUIActionButton : FUIAction
{
    private ButtonBase _button;
    private bool _shownByAction;

    public FUIActionButton(GameObject button)
    {
        gameObject = button;
    }

    public override void Init()
    {
        // A "next" button copied from a hidden template starts inactive: the stage shows it, and
        // hides it again on exit. A button that was already active is left as it is.
        _shownByAction = !gameObject.activeSelf;
        if (_shownByAction)
        {
            NGUITools.SetActive(gameObject, true);
        }

        _button = gameObject.GetComponent<ButtonBase>();
        _button.ButtonAction += OnButtonAction;
    }

    public override void Destroy()
    {
        _button.ButtonAction -= OnButtonAction;

        if (_shownByAction)
        {
            NGUITools.SetActive(gameObject, false);
        }
    }

    private void OnButtonAction(object sender, ButtonEventsArgs e)
    {
        stage.OnComplete();
    }
}
