/*
 * Holds inspector references to a fui object, its label and its button, with no behaviour of its
 * own.
 */
using UnityEngine;

public class FUIReferer : MonoBehaviour
{
    public GameObject fuiObject;
    public UILabel fuiText;
    public ButtonBase fuiButton;
}
