/*
 * Stores talk settings: clip name, volume factor, duration range.
 */
using UnityEngine;

public class TalkAnimationInfo : MonoBehaviour {

	public string clipName;

	public float clipVolumeFactor;

	public float minDuration = 3;

	public float maxDuration = 5;
}
