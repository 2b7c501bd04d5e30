/*
 * Moves the main-menu cat to wherever the player taps, with stand, walk and sit animations for
 * each side, and plays a reaction when the cat itself is tapped. A tap sets a target x and the
 * right flag. Each frame the cat walks toward the target until it is within 0.3 units, then sits
 * and idles.
 */
using UnityEngine;

public class MainMenuKittenScript : MonoBehaviour {

	 public float aimx = 0; 
	 public bool right = false; 
	 public bool moving = false; 
	 public GameObject shadow;
	
	public float shadowXRight, shadowXLeft;
	// Use this for initialization
	void Start () {
	
	}
	
	public bool IsMovingLeft() {
		return animation.IsPlaying ("walkleft") || animation.IsPlaying ("standleft");
	}

	void Update () {

		if (shadow) {
			Vector3 tmp = shadow.transform.localPosition;	
			tmp.x = (animation.IsPlaying ("walkleft") || animation.IsPlaying ("standleft")) ? shadowXLeft : shadowXRight;
			shadow.transform.localPosition = tmp;
		}

	    if (InputUtil.IsFire1())
		{
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				if (hit.collider.gameObject == gameObject) 
				{
					// Targeting its own x stops the walk, because the distance is then inside the
					// 0.3 dead zone.
					aimx = transform.position.x;
					
			        if ((!animation.isPlaying) || (animation.IsPlaying("idlesit1")))
					{
				        animation.Play("sitclick");
					}
				}
				else 
				{
					// right is true when the tapped point has a smaller x than the cat. Walking
					// with right set translates by -4.5 per second along local x.
					if (hit.point.x > transform.position.x) right = false;
					else right = true;
					aimx = hit.point.x;
				}
			}
		}
	
		
		
		// For example, with the cat at 0 and a tap at 2, the cat walks until its x passes 1.7.
		if ((transform.position.x-aimx < -0.3f) || (transform.position.x-aimx > 0.3f))
		{
			
			if (!moving) 
			{
				if (right) 
					{animation.Play ("standright");
					animation.PlayQueued ("walkright");}
				else 
					{animation.Play ("standleft");
					animation.PlayQueued ("walkleft");}

				moving = true;
			}
			
			
			if (moving) 
			{
				
				
				if (right) 
				{
					// Reversing direction plays a sit before the stand and walk for the new side
					// are queued.
					if (animation.IsPlaying ("walkleft")) 
					{
						animation.Play ("sitleft");
						animation.PlayQueued ("standright");
						animation.PlayQueued ("walkright");
					}
					
					if ((!animation.isPlaying)) 
					{
					animation.Play ("walkright");
					}
					if (animation.IsPlaying ("walkright")) 
					{
						
						transform.Translate (new Vector3 (-4.5f * Time.deltaTime, 0, 0));
					}
				}
				else
				{
					if (animation.IsPlaying ("walkright")) 
					{
						animation.Play ("sit");
						animation.PlayQueued ("standleft");
						animation.PlayQueued ("walkleft");
					}
					
					if ((!animation.isPlaying)) 
					{
						animation.Play ("walkleft");
					}
					if (animation.IsPlaying ("walkleft")) 
					{
						
						transform.Translate (new Vector3 (4.5f * Time.deltaTime, 0, 0));
					}
				}
			}
			
		}
		else
		{
			
				// The sit plays only once on arrival, because moving is cleared right after.
				if ((!animation.IsPlaying("sitclick"))&&(moving))
				{
					if (right){animation.Play ("sit");}
					else{animation.Play ("sitleft");}
				}
			moving = false;
			if ((!animation.IsPlaying("sit"))&&(!animation.IsPlaying("sitleft"))&&(!animation.IsPlaying("sitclick"))){
				animation.Play ("idlesit1");}
		}
		
		
	}
}
