/*
 * Lets a button on a 3D object be clicked by raycasting from the main camera on frames with fire
 * input. The click is skipped when NGUI UI is under the pointer (with overlapBy2D) or when the
 * panels it toggles already look switched. An optional hover object follows mouse enter and exit.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ButtonBase3D : ButtonBase
{
    public bool dragEnabled;

    public bool overlapBy2D;
    public bool enableHover;
    public GameObject goHoveredState;

    protected virtual void Start()
    {
    }

    public bool CheckActive()
    {
        if (GUIManager.Instance.IsRoutinesActive())
        {
            return false;
        }

        // Checks only the first shown and first hidden objects: a click is possible while the
        // object to hide is active and the object to show is not.
        if (showObjects.Length > 0 && hideObjects.Length > 0)
        {
            return NGUITools.GetActive(hideObjects[0]) && !NGUITools.GetActive(showObjects[0]);
        }
        else if (showObjects.Length > 0)
        {
            return !NGUITools.GetActive(showObjects[0]);
        }
        else if (hideObjects.Length > 0)
        {
            return NGUITools.GetActive(hideObjects[0]);
        }
        return true;
    }

    void Update()
    {
        if (InputUtil.IsFire1() && !dragEnabled && CheckActive())
        {
            RaycastHit hit;
            if (!overlapBy2D || !UICamera.Raycast(InputUtil.Instance.GetInputMousePosition(), out hit))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    // A hit on the object itself or on a direct child's collider counts as a
                    // click.
                    if (hit.collider.gameObject == gameObject || (hit.transform.parent != null && hit.transform.parent.gameObject == gameObject))
                    {
                        InitClick();
                    }
                }
            }
        }
    }

    void OnMouseEnter()
    {
        if (enableHover)
        {
            NGUITools.SetActive(goHoveredState, true);
        }
    }

    void OnMouseExit()
    {
        if (enableHover)
        {
            NGUITools.SetActive(goHoveredState, false);
        }
    }
}
