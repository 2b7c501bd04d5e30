// Stand-in for NGUI's UIDragScrollView: passes presses and drags on its object to a scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    void OnPress(bool pressed)
    {
        if (enabled && scrollView != null && gameObject.activeInHierarchy) scrollView.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && scrollView != null && gameObject.activeInHierarchy) scrollView.Drag();
    }
}
