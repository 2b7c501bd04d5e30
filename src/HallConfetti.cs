/*
 * Launches confetti bursts in the hall. StartAllConfetti shuffles the start points and starts one
 * coroutine per point, each with a growing random delay and a random prefab. Clicking this object
 * spawns the first prefab at the clicked point. StartConfetti plays the clip, snaps the prefab's
 * two collision-plane children to ground and ceiling height, gives it a random spin and adds an
 * optional bang effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using static ExtensionMethods;

public class HallConfetti: MonoBehaviour
{
	public static ObjectPooler bangPooler;
	public GameObject testEffectPrefab;
	public Transform testEffectTransform;
	public GameObject bangPrefab;
	public GameObject[] confettiPrefabs;
	public float minDelay = 0.1f;
	public float maxDelay = 0.45f;
	public Transform collisionGround;
	public Transform collisionCeiling;
	public Transform[] startPoints;
	public AudioClip confettiClip;
	
	public void StartAllConfetti()
	{
		List<Transform> list = new List<Transform>(startPoints);
		list.Shuffle();
		// Delays add up, so bursts fire one after another: three points drawing 0.2, 0.3 and 0.1
		// start at 0.2, 0.5 and 0.6 seconds.
		float sumOffset = 0;
		foreach(Transform start in list)
		{
			sumOffset += Random.Range(minDelay, maxDelay);
			// randomize confetti prefab index
			GameObject confetti = confettiPrefabs[Random.Range(0, confettiPrefabs.Length)];
			StartCoroutine(StartConfettiAsync(confetti, start, sumOffset));
		}

		if (testEffectPrefab)
		{
			GameObject testEffect = Instantiate(testEffectPrefab, testEffectTransform.position, testEffectTransform.rotation) as GameObject;
		}
	}
	
	/// <summary>
	/// Expects the prefab to carry a ParticleSystem and HallConfittiRotation on its root, with the
	/// ground and ceiling collision planes as children 0 and 1.
	/// </summary>
	void StartConfetti(GameObject confettiPrefab, Vector3 startPos, float angle)
	{
		if (confettiClip)
		{
			SoundUtil.Instance.PlaySound(confettiClip, 1f);
		}
		
		GameObject go = Instantiate(confettiPrefab, startPos, Quaternion.Euler(angle, -90, -180)) as GameObject;
		
		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		
		Transform groundCollisionPlane = ps.transform.GetChild(0);
		Vector3 groundPos = groundCollisionPlane.transform.position;
		groundPos.y = collisionGround.position.y;
		groundCollisionPlane.transform.position = groundPos;
		groundCollisionPlane.transform.rotation = Quaternion.identity;
		
		Transform ceilingCollisionPlane = ps.transform.GetChild(1);
		Vector3 ceilingPos = ceilingCollisionPlane.transform.position;
		ceilingPos.y = collisionCeiling.position.y;
		ceilingCollisionPlane.transform.position = ceilingPos;
		// Turned 180 degrees about z so the ceiling plane's up axis points down, opposite the
		// ground plane.
		ceilingCollisionPlane.transform.rotation = Quaternion.Euler(0, 0, 180);
		
		ps.GetComponent<HallConfittiRotation>().rotSpeed = Random.Range(-10f, 10f);
		
		if (bangPrefab)
		{
			GameObject explosion = Instantiate(bangPrefab, startPos + Vector3.up, Quaternion.identity) as GameObject;
		}
	}
	
	IEnumerator StartConfettiAsync(GameObject confettiPrefab, Transform startPoint, float waitSeconds)
	{
		yield return new WaitForSeconds(waitSeconds);
		StartConfetti(confettiPrefab, startPoint.position, startPoint.rotation.eulerAngles.z);
	}
	
	void OnMouseDown()
	{
		Plane plane = new Plane(Vector3.forward, transform.position);
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		// Plane.Raycast stores the distance from ray.origin to the hit point in this variable:
		float distance = 0;
		if (!plane.Raycast(ray, out distance))
			return;
		
		Vector3 hitPoint = ray.GetPoint(distance);

		// Integer Random.Range excludes the upper bound, so the angle is -120 to -61.
		int angle = Random.Range(-120, -60);
		
		StartConfetti(confettiPrefabs[0], hitPoint, angle);
	}
}
