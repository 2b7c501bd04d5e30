/*
 * Plays a spider's up animation, timed to last animDuration seconds, when something physical hits
 * it while the game runs. Stopping the game resets the pose.
 */
using UnityEngine;

public class Spider : MonoBehaviour 
{
	public bool activated;
	public Animation animSpiderUp;
	public float animDuration = 0.458f;
	void FixedUpdate()
	{
		if ((MovableObjectScript.timescale == 0f) && animSpiderUp)
		{
			//animation reset (165)
			animSpiderUp.Stop();
			// Samples the up clip at time 0 so the next run starts from the rest pose.
			animSpiderUp.gameObject.SampleAnimation(animSpiderUp.GetClip("up"), 0.0f);
            activated = false;
		}
	}
    void Update(){
        // Until the spider is triggered, the default clip plays at half speed every frame while
        // the game runs.
        if (MovableObjectScript.timescale == 1f && !activated)
        {
            animSpiderUp[animSpiderUp.clip.name].speed = .5f;
            animSpiderUp.Play();
        }
    }
	
	void OnCollisionEnter(Collision collisionInfo)
	{
		if (MovableObjectScript.timescale == 1f && !activated)
		{
			if ((collisionInfo.rigidbody != null 
					&& !collisionInfo.gameObject.GetComponent<UltimateRopeLink>()) 
				|| (collisionInfo.transform.parent != null && collisionInfo.transform.parent.rigidbody != null))
			{
				activated = true;
				if (animSpiderUp)
				{
					// Speed is scaled so the clip lasts animDuration; a 0.916 s clip with 0.458 s
					// plays at speed 2.
					animSpiderUp["up"].speed = animSpiderUp["up"].clip.length / animDuration; 
					animSpiderUp.Play("up");
				}
			}
		}
	}
}
