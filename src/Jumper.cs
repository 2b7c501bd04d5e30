using UnityEngine;

public class Jumper : MonoBehaviour, IConfigurableComponent {
	public float force;
	public bool helpForce;
	public Animation animJumper;
	public AudioSource audioSource;

	public Transform startPoint;
	public Transform aimPoint;

	public float duration = 0.1f;

	// Use this for initialization
	void Start () {
		if (!animJumper)
			animJumper = animation;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter(Collider other) {
		if (MovableObjectScript.timescale == 1f) {
		if (helpForce){
			// The root rigidbody is used so that child colliders resolve to a single body.
			Rigidbody otherRigidbody = other.collider.gameObject.transform.root.rigidbody;
			// Make sure team mates, such as rope links, dont add up additional force
			if (otherRigidbody && otherRigidbody.gameObject != gameObject) {
				Vector3 direction = aimPoint.position - startPoint.position;
				// The cast to Vector2 drops z before normalizing.
				direction = ((Vector2) direction).normalized;
				Vector3 horVelocity = Vector3.Project(otherRigidbody.velocity, direction);
				// In the trigger case the velocity is replaced: it is zeroed, then an impulse of
				// the projected velocity times force is applied. The collision case adds on top of
				// the current velocity.
				otherRigidbody.velocity = Vector3.zero;
				otherRigidbody.AddForce(horVelocity * force, ForceMode.Impulse);
			}
		}
		// The clip lasts 2 × duration. For example, length 0.4 and duration 0.1 give speed 2,
		// which plays in 0.2 s.
		animJumper[animJumper.clip.name].speed = animJumper[animJumper.clip.name].length/(2*duration);
		animJumper.Play(animJumper.clip.name);
		}
	}
	
	void OnCollisionEnter(Collision collisionInfo) {
		if (MovableObjectScript.timescale == 1f) {
		Rigidbody otherRigidbody = collisionInfo.gameObject.transform.root.rigidbody;
		// Make sure team mates, such as rope links, dont add up additional force
		if (otherRigidbody && otherRigidbody.gameObject != gameObject && helpForce) {
			// Add force along trajectory direction
			Vector3 direction = aimPoint.position - startPoint.position;
			direction = ((Vector2) direction).normalized;
			Vector3 horVelocity = Vector3.Project(otherRigidbody.velocity, direction);
			otherRigidbody.AddForce(horVelocity * force, ForceMode.Impulse);
		}
		animJumper[animJumper.clip.name].speed = animJumper[animJumper.clip.name].length/(2*duration);
		animJumper.Play(animJumper.clip.name);
		// Play audio
		if (audioSource)
			SoundUtil.Instance.PlaySound(audioSource);
		}
		
	}

	/// <summary>
	/// No settings are read.
	/// </summary>
	public void LoadParams(SettingsList sl) {
	}
}
