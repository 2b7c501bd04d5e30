/*
 * Keeps the scissors' cutter animation in its final pose while the game runs. Each physics step,
 * when the trigger's animation is not playing, the clip is sampled at its full length.
 */
using UnityEngine;

public class Scissors : RopeAttachableObject
{	
	private RopeCutterTrigger cutterTrigger;
	private RopeCutter cutter;
	
	void Start()
	{
		cutterTrigger = GetComponentInChildren<RopeCutterTrigger>();
		cutter = GetComponentInChildren<RopeCutter>();
	}
	
	void FixedUpdate()
	{
		//go.Scissors.Slider_Cutter not animating after twice scale use (239)
		//go.sampleAnimation() not works
		if (MovableObjectScript.timescale == 1f)
		{
			Animation cutterAnim = cutterTrigger.anim;
			if (cutterAnim && !cutterAnim.isPlaying)
			{
				float duration = cutterAnim[cutterAnim.clip.name].length;
				cutterAnim.gameObject.SampleAnimation(cutterAnim.clip, duration);
			}
		}
	}
}
