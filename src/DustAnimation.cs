/*
 * Pulses an object's scale, flips it horizontally at a steady rate, and optionally pulses its
 * material alpha. All of it is driven by time since a randomly shifted start, so separate
 * instances stay out of step.
 */
using UnityEngine;

public class DustAnimation : MonoBehaviour
{
	public float maxScaleFactor = 1.5f;
    public MeshRenderer meshRenderer;
    public float scaleChangeRate;
    public float rootScaleChangeRate;
    public float alphaChangeRate;

    Vector3 _startLocalScale;
    float _startTime;

	void Start()
	{
		// The start time is moved up to one second into the past, so instances start at different
		// phases.
		_startTime = Time.time - Random.value;
		_startLocalScale = transform.localScale;

		if (!meshRenderer)
		{
			meshRenderer = GetComponentInChildren<MeshRenderer>();
		}
	}

	void Update()
	{
		Vector3 newLocalScale = _startLocalScale;
		// The sign of x flips each time elapsed * scaleChangeRate passes a whole number; e.g. a
		// rate of 2 flips every half second.
		newLocalScale.x = (int)((Time.time - _startTime) * scaleChangeRate) % 2 == 0 ? _startLocalScale.x : -_startLocalScale.x;

		float sf = (Time.time - _startTime) * rootScaleChangeRate * 0.5f;
		// Only the fractional part is kept, so the sine completes one cycle every
		// 2/rootScaleChangeRate seconds; it maps to a factor between 1 and maxScaleFactor.
		float rsf = sf - (int)sf;

		float rootScaleFactor = Mathf.Lerp(1, maxScaleFactor, Mathf.InverseLerp(-1, 1, Mathf.Sin(rsf * Mathf.PI * 2)));
		newLocalScale *= rootScaleFactor;

		transform.localScale = newLocalScale;

		if (alphaChangeRate > 0)
		{
			float af = (Time.time - _startTime) * alphaChangeRate * 0.5f;
			float raf = af - (int)af;
			// Alpha swings between 0.1 and 1 on the same pattern.
			float alphaFactor = Mathf.Lerp(0.1f, 1, Mathf.InverseLerp(-1, 1, Mathf.Sin(raf * Mathf.PI * 2)));

			meshRenderer.material.color = new Color(1, 1, 1, alphaFactor);
		}
	}
}
