/*
 * Runs the idle loop of a resting cat. On start and every period seconds it plays an animation
 * from anims, schedules a purr 3.75 seconds later and triggers the lightning. Tapping the cat
 * plays sitclick. The later cycled animations and the tap apply only while KittenController on the
 * same object is disabled.
 */
using UnityEngine;
using System.Collections;
using System;

public class randomanim : MonoBehaviour {
	
	public string[] anims;
	public float period = 6f;
	public AudioClip catPurrSounds;

	private System.Random r = new System.Random();
	private float t = 0;
    public LightningScript lightningScript;
    public DreamCloud dreamCloud;

	IEnumerator StartAnimation(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		if (!GetComponent<KittenController>().enabled) 
		{
			animation.Play (anims[r.Next(0, anims.Length-1)]);
		}
	}
	
	IEnumerator MakePurr(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		if (catPurrSounds)
		{
			SoundUtil.Instance.PlaySound(catPurrSounds, 1f);
		}
	}

	// Use this for initialization
	void Start () {
		animation.Play (anims[r.Next(0,anims.Length-1)]);
	    StartCoroutine(MakePurr(3.75f));
        if (lightningScript)
        {
            lightningScript.StartLightning();
        }
	
	}
	
	void FixedUpdate () {
		
		t+=Time.deltaTime;
		// The dream cloud receives the time past the default clip's length plus 0.75 seconds. With
		// a 2-second clip that value stays negative until 2.75 seconds into the cycle.
		if (dreamCloud) dreamCloud.UpdateDream(t -  animation[animation.clip.name].length - 0.75f);
		if (t>period) 
		{
			t = 0;
			
			StartCoroutine(StartAnimation(0.5f));
			StartCoroutine(MakePurr(3.75f));
			if (dreamCloud) dreamCloud.SelectRandomSprite();
            if (lightningScript) 
            {
                lightningScript.StartLightning();
            }
		}
		
		if (InputUtil.IsFire1())
		{
			if (!GetComponent<KittenController>().enabled) 
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					if (hit.collider.gameObject == gameObject) 
					{
						animation.CrossFade("sitclick");
					}
				}
			}
		}

	}
}
