/*
 * Holds per-animation settings for the cat (animation names, ping-pong flag, sound clip, delay,
 * volume factor, background clip) and empty virtual lifecycle hooks that subclasses override.
 */
using UnityEngine;

public class AnimationInfoComponent : MonoBehaviour
{
    public bool touchAnimation;
    public string animationName;

    public string additionalAnimation;
    public bool pingPong;

    public string clipName;
    public float clipDelay;
    public float clipVolumeFactor;
    public string bgClipName;

    /// <summary>
    /// The hooks exist in two overloads, one for each controller type; a subclass only reacts for
    /// the controller whose overload it overrides.
    /// </summary>
    public virtual void OnEnter(CatController cat) { }
    public virtual void OnUpdate(CatController cat) { }
    public virtual void OnExit(CatController cat) { }
    public virtual void OnInterrupt(CatController cat) { }


    public virtual void OnEnter(CatControllerNew cat) { }
    public virtual void OnUpdate(CatControllerNew cat) { }
    public virtual void OnExit(CatControllerNew cat) { }
    public virtual void OnInterrupt(CatControllerNew cat) { }

}
