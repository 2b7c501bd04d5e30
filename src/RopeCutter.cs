/*
 * Cuts ropes and breaks balloons once activated, and can also fly as a harpoon. Each physics step,
 * the cutter runs when the game is running and it is active, or when its object is selected in
 * game. It then tests its collider bounds against the segments of every intact rope not attached
 * to its own root object, and breaks the first rope it overlaps. Shoot launches the harpoon, and a
 * collision with layer 11 freezes it and turns its colliders into triggers. While active, it
 * breaks any unbroken balloon it touches through a trigger or a collision.
 */
using UnityEngine;

public class RopeCutter : MonoBehaviour
{
	public bool activated;
	public ParticleSystem ps;
				
	public bool isHarpoonArrow;				
	public float harpoonForce = 100;				
	public float harpoonMaxForce = 100;
	public AudioClip harpoonShotSound;
	public AudioClip harpoonHitSound;
	public Transform startPoint;
	public Transform aimPoint;
	public Collider cutterCollider;

	private RopeAttachableObject selfRopeAttach;
	private MovableObjectScript movObj;

	void Awake()
	{
		// Falls back to this object's own collider when no cutter collider is assigned.
		if (!cutterCollider)
		{
			cutterCollider = collider;
		}
	}
							
	// Use this for initialization
	void Start()
	{
		// FixedUpdate skips ropes owned by the root's attachable object, so the cutter never cuts
		// the ropes it hangs from.
		selfRopeAttach = transform.root.GetComponent<RopeAttachableObject>();
	}
		
	public void Shoot()
	{
		// Only harpoons with a rigidbody fly; any other cutter ignores the call.
		if (isHarpoonArrow && rigidbody)
		{
			rigidbody.isKinematic = false;
			
			Collider[] colliders = GetComponentsInChildren<Collider>();
			foreach (Collider col in colliders)
			{
				// Makes every child collider solid except a separately assigned cutter collider,
				// which keeps its current setting.
				if ((col == collider) || (col != cutterCollider))
				{
					col.isTrigger = false;
				}
			}
			// Only X and Y are used and the direction is normalized, so the distance to the aim
			// point does not change the speed. VelocityChange ignores mass: an offset of (3, 4)
			// with force 100 adds velocity (60, 80).
			Vector2 lineVec = (Vector2)(aimPoint.position - startPoint.position);
			Vector2 line = new Vector2(lineVec.x, lineVec.y).normalized;
			Vector3 lineForce = line * harpoonForce;
			rigidbody.AddForce(lineForce, ForceMode.VelocityChange);
			if (harpoonShotSound)
			{
				SoundUtil.Instance.PlaySound(harpoonShotSound, 1.0f);
			}
		}
	}
	
	void FixedUpdate()
	{
		// Selecting the object in game makes it cut even when nothing triggered it.
		if ((MovableObjectScript.timescale == 1f && activated)
			|| (SelectManager.GetSelectedInGame() == gameObject))
		{
			if (!movObj)
			{
				movObj = GetComponent<MovableObjectScript>();
			}
			if (movObj != null)
			{
				movObj.Item.InvokeSpecifiedAction(movObj, "lamp_activate");
			}
			
			activated = true;
			if (ps != null && !ps.enableEmission)
			{
				ps.enableEmission = true;
			}
			
			foreach(RopeGenerator rope in RopeGenerator.ropeGeneratorList)
			{
				if(rope.isBreaked())
					continue;
					
				if (selfRopeAttach != null && selfRopeAttach.ropeGenerators.Contains(rope))
				{
					continue;
				}
				
				foreach(UltimateRope template in rope.ropes)
				{
					// Only the first node's links are tested; each link is paired with the next
					// one, and the last link with the node's own object.
					UltimateRope.RopeNode curNode = template.RopeNodes[0];
					for(int i=0;i<curNode.segmentLinks.Length;++i)
					{
						Vector3 P1 = curNode.segmentLinks[i].transform.position;
						Vector3 P2 = (i < curNode.segmentLinks.Length-1) ? 
										curNode.segmentLinks[i+1].transform.position : 
										curNode.goNode.transform.position;
										
						Vector3 center = Vector3.Slerp(P1, P2, 0.5f);
						// The box spans the two ends in X and Y with a fixed depth of 1; ends
						// (0,0) and (2,1) give a 2 by 1 by 1 box.
						Bounds AABB = new Bounds(center, 
							new Vector3(Mathf.Abs(P1.x-P2.x), Mathf.Abs(P1.y-P2.y), 1f));
							
						if(cutterCollider.bounds.Intersects(AABB))
						{
							rope.OnEventBreak(template, center);
							// Returning after the first break limits the cutter to one rope per
							// physics step.
							return;
						}
					}
				}
			}
		}
		else
		{
			// Leaving the active state also stops the particle emission.
			activated = false;
			if (ps != null)
			{
				ps.enableEmission = false;
			}
		}
	}
				
	void OnTriggerStay(Collider other)
	{
		// Balloons are checked in both trigger and collision callbacks, so they still break after
		// a harpoon's colliders have become triggers.
		if (MovableObjectScript.timescale == 1f && activated && (other.gameObject.GetComponent<Balloon>() != null) 
			&& !other.gameObject.GetComponent<Balloon>().isBroken())
			other.gameObject.GetComponent<Balloon>().Break();
	}
		
	void OnCollisionStay(Collision collision)
	{
		if (MovableObjectScript.timescale == 1f && activated && (collision.gameObject.GetComponent<Balloon>() != null) 
			&& !collision.gameObject.GetComponent<Balloon>().isBroken())
			collision.gameObject.GetComponent<Balloon>().Break();
	}
	
	void OnCollisionEnter(Collision collisionInfo)
	{
		if (MovableObjectScript.timescale == 1f && activated)
		{
			if (harpoonHitSound)
			{
				SoundUtil.Instance.PlaySound(harpoonHitSound, 1.0f);
			}
			
			// A harpoon that hits layer 11 sticks there: kinematic stops its motion and triggers
			// end further physical contact.
			if (isHarpoonArrow && collisionInfo.gameObject.layer == 11)
			{
				rigidbody.isKinematic = true;
				
				Collider[] colliders = GetComponentsInChildren<Collider>();
				
				foreach (Collider col in colliders)
				{
					col.isTrigger = true;
				}
			}
		}
	}
}
