/*
 * Holds inspector-set data only: two animation clips, an animation name, a duration, text and fui
 * keys, and a hide delay defaulting to 0.6 seconds.
 */
using UnityEngine;

public class FUEDragCat : MonoBehaviour
{
    public AnimationClip mainAnim;
    public AnimationClip hideAnim;
    public string catAnimationName;
    public float duration;
    public string textKey;
    public string fuiKey;
    public float hideDelay = 0.6f;
}
