/*
 * Drives an existing 3D character in a tutorial. It is hidden when constructed, then shown and
 * animated on Init. When names are given, fade-in and fade-out clips play on every renderer. Those
 * fades run as coroutines on the instance's FUIMonoBehaviour, so fade names need that component on
 * the object.
 */
using UnityEngine;
using System.Collections;

public class FUIObject3DPerson : FUIObject
{
    private string _animationName, _fadeInAnimationName, _fadeOutAnimationName;
    private bool _notDestroyOnExit;

    public FUIObject3DPerson(GameObject instance, string animationName, string fadeInAnimationName = "", string fadeOutAnimationName = "", bool notDestroyOnExit = false, Vector3 offset = new Vector3())
    {
        gameObject = instance;
        _animationName = animationName;
        _fadeInAnimationName = fadeInAnimationName;
        _fadeOutAnimationName = fadeOutAnimationName;
        _notDestroyOnExit = notDestroyOnExit;
        // The offset is added to the current position, not assigned.
        gameObject.transform.position += offset;

        // Stays hidden until Init activates it.
        NGUITools.SetActive(gameObject, false);
    }

    public override void Init()
    {
        base.Init();

        if (!string.IsNullOrEmpty(_fadeInAnimationName))
        {
            gameObject.GetComponent<FUIMonoBehaviour>().StartCoroutine(_FadeInWithAnimation());
        }
        else
        {
            // With no fade-in, the main clip is posed at its first frame and then queued.
            gameObject.SampleAnimation(gameObject.animation.GetClip(_animationName), 0f);
            gameObject.animation.PlayQueued(_animationName);
        }
    }

    private IEnumerator _FadeInWithAnimation()
    {
        AnimationClip fadeInClip = gameObject.animation.GetClip(_fadeInAnimationName);
        // The fade clip plays on every renderer while the root holds the main clip's first frame.
        _PlayAnimationForMeshes(fadeInClip, _fadeInAnimationName);
        gameObject.SampleAnimation(gameObject.animation.GetClip(_animationName), 0);

        // The main clip starts after the fade length plus 0.5 s, e.g. 2.5 s for a 2 s fade-in.
        yield return new WaitForSeconds(fadeInClip.length + .5f);
        gameObject.animation.Play(_animationName);
    }

    private IEnumerator _FadeOut()
    {
        AnimationClip fadeOutClip = gameObject.animation.GetClip(_fadeOutAnimationName);
        _PlayAnimationForMeshes(fadeOutClip, _fadeOutAnimationName);

        yield return new WaitForSeconds(fadeOutClip.length);
        // Destroyed only once the fade-out clip has had time to finish.
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Gives each renderer an Animation if it lacks one, adds the clip under the given name only
    /// once, and plays it at speed 1 on that component.
    /// </summary>
    private void _PlayAnimationForMeshes(AnimationClip mClip, string mClipName)
    {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer item in renderers)
        {
            Animation animation = item.animation;
            if (!item.animation)
            {
                animation = item.gameObject.AddComponent<Animation>();
            }
            animation.playAutomatically = false;
            if (!animation.GetClip(mClipName))
            {
                animation.AddClip(mClip, mClipName);
            }
            animation.clip = mClip;
            animation[mClipName].speed = 1f;

            animation.Play();
        }
    }

    public override void Hide()
    {
        // A hide request is ignored, so the character stays visible.
        return;
    }

    public override void Destroy()
    {
        // With notDestroyOnExit set, the character stays in the scene.
        if (!_notDestroyOnExit)
        {
            if (!string.IsNullOrEmpty(_fadeOutAnimationName))
            {
                gameObject.GetComponent<FUIMonoBehaviour>().StartCoroutine(_FadeOut());
            }
            else
            {
                base.Destroy();
            }
        }
    }
}
