/*
 * Fades a door's light mesh in step with the door animation. StartOpenAnimation copies the door
 * clip's time and speed. Update advances that frame, maps it through curveOpenAplha and writes
 * alpha cutoff and transparency. On the last level's door a second renderer can also scroll its
 * texture and, once the fade settles, pulse its alpha through the glow curves.
 */
using UnityEngine;

public class HallLightAnimation : MonoBehaviour
{
	public float externalFrame = 0;
	public float speed = 0;
	public System.Func<float, float> frameFunc;
	public System.Func<float, float> glowFunc;
	public float currentFrame = 0;
	public float maxFrame = 0;
	public MeshRenderer mrMovingTexture;
	public AnimationCurve curveOpenAplha;
	public AnimationCurve curveGlow;
	public AnimationCurve curveGlowStart;

	public float minOffset = 0.08f;
	public float maxOffset = 0.125f;
	public float recalcOffsetInterval = 1f;

	public float glowDelay = 1.25f;
	public float glowLoopDelay = 1.75f;

	private MeshRenderer _meshRenderer;
	private float _timer = 0;
	private float _randomOffset = 0;
	private bool _animateOffset = false;
	private bool _animateGlow = false;
	
	private bool _openDoor = false;

	public void StartOpenAnimation(float currentExternalFrame, float speed, bool animateOffset = false, bool animateGlow = false)
	{
		externalFrame = currentExternalFrame;
		this.speed = speed;
		_openDoor = true;
		_animateOffset = animateOffset;
		_animateGlow = animateGlow;

		// The moving texture stays hidden until _AnimateGlow enables it again.
		_meshRenderer.enabled = true;
		if (_animateOffset && mrMovingTexture)
		{
			mrMovingTexture.enabled = false;
		}
	}
	
	public void StopAnimation()
	{
		_meshRenderer.enabled = false;
		if (mrMovingTexture)
		{
			mrMovingTexture.enabled = false;
		}
	}

	void Awake()
	{
		_meshRenderer = GetComponent<MeshRenderer>();
		currentFrame = 0;
		_Animate(_meshRenderer);
		if (mrMovingTexture)
		{
			_Animate(mrMovingTexture);
		}
	}

	void Update()
	{
		if (!_openDoor)
		{
			return;
		}

		externalFrame += speed * Time.deltaTime;
		float tmpFrame = curveOpenAplha.Evaluate(externalFrame);
		tmpFrame = Mathf.Clamp01(tmpFrame);

		// Glow runs only once the curve value stops changing and externalFrame passes glowDelay.
		if (tmpFrame != currentFrame)
		{
			currentFrame = tmpFrame;
			_Animate(_meshRenderer);
			if (_animateOffset && mrMovingTexture)
			{
				_Animate(mrMovingTexture);
			}
		}
		else if (_animateGlow && mrMovingTexture && externalFrame > glowDelay)
		{
			_AnimateGlow(mrMovingTexture);
		}

		if (_animateOffset)
		{
			_AnimateOffset();
		}

		// A reversed run ends once the frame drops below zero, hiding both renderers.
		if (speed < 0 && externalFrame < 0f)
		{
			_openDoor = false;
			StopAnimation();
		}
	}
	
	private void _AnimateOffset()
	{
		_timer += Time.deltaTime;
		if (_timer > recalcOffsetInterval)
		{
			// A new random scroll speed is drawn every recalcOffsetInterval seconds.
			_randomOffset = Random.Range(minOffset, maxOffset);
			_timer = 0f;
		}
		if (mrMovingTexture)
		{
			mrMovingTexture.material.mainTextureOffset += Time.deltaTime * _randomOffset * Vector2.one;
		}
	}

	private void _Animate(MeshRenderer mr)
	{
		// For currentFrame 0.6 the cutoff is 0.4 and alpha 0.15; frame 0 from Awake gives cutoff 1
		// and alpha 0.
		mr.material.SetFloat("_Cutoff", 1f - currentFrame);
		Color c = mr.material.color;
		c.a = 0.25f * currentFrame;
		mr.material.color = c;
	}

	private void _AnimateGlow(MeshRenderer mr)
	{
		mr.enabled = true;

		Color c = mr.material.color;
		// curveGlowStart covers frames up to glowLoopDelay, curveGlow the frames after it.
		c.a = externalFrame > glowLoopDelay ? curveGlow.Evaluate(externalFrame) : curveGlowStart.Evaluate(externalFrame);

		mr.material.color = c;
	}
}
