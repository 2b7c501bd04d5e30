/*
 * Drives a cat's legacy Animation component for touch and drag interactions: it sets each named
 * state's speed, wrap mode and time, then cross-fades to it. Forward clips use ClampForever, so
 * they hold their last frame while time keeps growing past length, and "time > length" is read as
 * finished. Reversing replays the same clip at negative speed from a time clamped to its length.
 * Swing and paw-stand methods freeze clips and scrub them, so callers invoke them every frame.
 */
using UnityEngine;

public class CatAnimationController : MonoBehaviour
{
	public Animation anim;
	
	public void PlayAnimLeft()
    {
        anim[CatTouchAnimations.TailStart].wrapMode = WrapMode.ClampForever;
        anim[CatTouchAnimations.TailStart].speed = 1.0f;
        
        if (!anim.IsPlaying(CatTouchAnimations.TailStart) && !anim.IsPlaying(CatTouchAnimations.TailLoop) 
				&& anim[CatTouchAnimations.TailStart].time < anim[CatTouchAnimations.TailStart].length)
        {
            anim.CrossFade(CatTouchAnimations.TailStart, 0.1f);
        }

        // Once the intro has stopped or overrun its length, the looping tail clip takes over.
        if (!anim.IsPlaying(CatTouchAnimations.TailStart) || anim[CatTouchAnimations.TailStart].time>anim[CatTouchAnimations.TailStart].length)
        {
            anim[CatTouchAnimations.TailLoop].wrapMode = WrapMode.Loop;
            anim[CatTouchAnimations.TailLoop].speed = 1.0f;
            anim.Play(CatTouchAnimations.TailLoop);
        }
    }
	
	public void LogTailAnimationStates()
	{
	}
	
    /// <summary>
    /// If the loop is running, the end clip plays from 0 and the intro is frozen. Otherwise the
    /// intro runs backwards from its time, clamped so that a ClampForever overrun adds no delay
    /// before it moves.
    /// </summary>
    public void ReverseAnimLeft()
    {
		if(anim.IsPlaying(CatTouchAnimations.TailLoop))
		{
			float clipLength = anim[CatTouchAnimations.TailEnd].length;
			anim[CatTouchAnimations.TailEnd].time = 0;
			anim[CatTouchAnimations.TailEnd].wrapMode = WrapMode.ClampForever;
			
			anim[CatTouchAnimations.TailStart].speed = 0;
	        anim[CatTouchAnimations.TailEnd].speed = 1.0f;
	        anim.CrossFade(CatTouchAnimations.TailEnd);
		}
		else
		{
			float timeFactorStart = Mathf.Min(anim[CatTouchAnimations.TailStart].time, anim[CatTouchAnimations.TailStart].length);
	        anim[CatTouchAnimations.TailStart].time = timeFactorStart;
	        anim[CatTouchAnimations.TailStart].wrapMode = WrapMode.ClampForever;
	        anim[CatTouchAnimations.TailStart].speed = -1.0f;
	        anim.CrossFade(CatTouchAnimations.TailStart);
		}
    }
	
    /// <summary>
    /// A reversing intro (negative speed) does not count. For example, with minTime 0.3 and the
    /// intro at 0.5 s, speed 1 gives true and speed -1 gives false.
    /// </summary>
    public bool IsTailAnimationPlaying(float minTime)
    {
        return (anim.IsPlaying(CatTouchAnimations.TailStart) && anim[CatTouchAnimations.TailStart].time > minTime 
			&& anim[CatTouchAnimations.TailStart].speed > 0) || (anim.IsPlaying(CatTouchAnimations.TailLoop) 
			&& anim[CatTouchAnimations.TailLoop].time > minTime);
    }
	
    public void PlayAnimRight()
    {
        anim[CatTouchAnimations.PawRightStart].wrapMode = WrapMode.ClampForever;
        anim[CatTouchAnimations.PawRightStart].speed = 1.0f;
        anim.CrossFade(CatTouchAnimations.PawRightStart);
    }
	
    public void ReverseAnimRight()
    {
        float timeFactorStart = Mathf.Min(anim[CatTouchAnimations.PawRightStart].time, anim[CatTouchAnimations.PawRightStart].length);
        anim[CatTouchAnimations.PawRightStart].time = timeFactorStart;
        anim[CatTouchAnimations.PawRightStart].wrapMode = WrapMode.ClampForever;
        anim[CatTouchAnimations.PawRightStart].speed = -1.0f;
        anim.CrossFade(CatTouchAnimations.PawRightStart);
    }

    public void ReverseAnimInter()
    {
        float timeFactorStart = Mathf.Min(anim[CatTouchAnimations.PawInter].time, anim[CatTouchAnimations.PawInter].length);
        anim[CatTouchAnimations.PawInter].time = timeFactorStart;
        anim[CatTouchAnimations.PawInter].wrapMode = WrapMode.ClampForever;
        anim[CatTouchAnimations.PawInter].speed = -1.0f;
        anim.CrossFade(CatTouchAnimations.PawInter);
    }
	
	/// <summary>
	/// Returns true once the clip time passes its length, and then freezes the clip with speed 0.
	/// Callers poll it each frame to detect the end.
	/// </summary>
	public bool PlayStartDragAnim(string startAnimName, float animSpeedFactor=1.0f)
    {
		bool newState = false;
        anim[startAnimName].wrapMode = WrapMode.ClampForever;
        anim[startAnimName].speed = animSpeedFactor;
        anim.CrossFade(startAnimName);
        if (anim[startAnimName].time > anim[startAnimName].length)
        {
            anim[startAnimName].speed = 0;
			newState = true;
        }
		return newState;
    }
	
	/// <summary>
	/// If the start clip has finished or stopped, a separate reverse clip plays from 0. While the
	/// start clip is still mid-play, it runs backwards from its clamped time instead.
	/// </summary>
	public void ReverseDragAnim(string reverseAnimName, string startAnimName, float animSpeedFactor=1.0f)
	{
		if (!anim.IsPlaying(startAnimName) || anim[startAnimName].time > anim[startAnimName].length)
		{
			anim[reverseAnimName].time = 0;
			anim[reverseAnimName].wrapMode = WrapMode.ClampForever;
			anim[reverseAnimName].speed = animSpeedFactor;
			anim.CrossFade(reverseAnimName);
		}
		else
		{
			float timeFactorStart = Mathf.Min(anim[startAnimName].time, anim[startAnimName].length);
			anim[startAnimName].time = timeFactorStart;
			anim[startAnimName].wrapMode = WrapMode.ClampForever;
			anim[startAnimName].speed = -animSpeedFactor;
			anim.CrossFade(startAnimName);
		}
	}
	
	/// <summary>
	/// Each call picks a new random target at least 0.25 s from either end of the paw clip. It then
	/// moves the frozen time toward that target by one deltaTime, without overshooting. For
	/// example, time 1.0, target 1.5 and deltaTime 0.02 give 1.02.
	/// </summary>
	public void ProccessPawStand()
    {
        float currTime = Mathf.Min(anim[CatTouchAnimations.PawInter].time, anim[CatTouchAnimations.PawInter].length);
		
        float angle = UnityEngine.Random.Range(30f, 60f);
        float length = 57.29578f * angle;
        float m_Height = (0.0067f * length + 1.1f);
        m_Height = UnityEngine.Random.Range(0.25f, anim[CatTouchAnimations.PawInter].length - 0.25f);
        Debug.Log(currTime + " " + m_Height);

        anim[CatTouchAnimations.PawInter].speed = 0.0f;
        anim[CatTouchAnimations.PawInter].wrapMode = WrapMode.ClampForever;

        if (currTime > m_Height)
        {
            anim[CatTouchAnimations.PawInter].time = Mathf.Max(currTime - Time.deltaTime, m_Height);
        }
        else
        {
            anim[CatTouchAnimations.PawInter].time = Mathf.Min(currTime + Time.deltaTime, m_Height);
        }
        anim.CrossFade(CatTouchAnimations.PawInter);
	}
	
	public void PlayAnimIdle()
    {
        anim.CrossFade(CatTouchAnimations.Idle);
    }
	
	
	/// <summary>
	/// The sign of swingTime picks the clip: zero or positive scrubs the left clip, and negative
	/// scrubs the right clip by its magnitude. Mathf.Lerp clamps its factor, so a magnitude above 1
	/// stops at length - 0.01. For example, length 1.01 and swingTime -0.5 put the right clip at
	/// 0.5 s.
	/// </summary>
	public void AnimateSwing(string dragLeftAnimName, string dragRightAnimName, float swingTime)
    {
		if (swingTime >= 0)
		{
	        anim[dragLeftAnimName].speed = 0.0f;
	        anim[dragLeftAnimName].wrapMode = WrapMode.ClampForever;
	        anim[dragLeftAnimName].time = Mathf.Lerp(0, anim[dragLeftAnimName].length - 0.01f, swingTime);
	        anim.CrossFade(dragLeftAnimName);
		}
		else
		{
	        anim[dragRightAnimName].speed = 0.0f;
	        anim[dragRightAnimName].wrapMode = WrapMode.ClampForever;
	        anim[dragRightAnimName].time = Mathf.Lerp(0, anim[dragRightAnimName].length - 0.01f, -swingTime);
	        anim.CrossFade(dragRightAnimName);
		}
    }
	
	public void AnimatePawStand(string pawStandAnimName, float targetTime)
    {
        anim[pawStandAnimName].speed = 0.0f;
        anim[pawStandAnimName].wrapMode = WrapMode.ClampForever;

        if (anim[pawStandAnimName].time > targetTime)
        {
            anim[pawStandAnimName].time = Mathf.Max(anim[pawStandAnimName].time - Time.deltaTime, targetTime);
        }
        else
        {
            anim[pawStandAnimName].time = Mathf.Min(anim[pawStandAnimName].time + Time.deltaTime, targetTime);
        }
        anim.CrossFade(pawStandAnimName);
	}
	
	/// <summary>
	/// Carries progress into the new clip without starting it. A stopped previous clip counts as
	/// fully played, and the result stays 0.01 s inside the new clip. For example, previous 0.8 s
	/// and new length 0.5 give 0.49.
	/// </summary>
	public void TransitBetweenPawAnimations(string prevAnimName, string newAnimation)
	{
		float currentTime = anim.IsPlaying(prevAnimName) ? Mathf.Min(anim[prevAnimName].time, anim[prevAnimName].length) : anim[prevAnimName].length;
	
		anim[newAnimation].time = Mathf.Min(currentTime, anim[newAnimation].length - 0.01f);
	}
}
