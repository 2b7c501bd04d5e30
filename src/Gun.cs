/*
 * Launches a captured ball in a direction and with a force that the player picks. OnTriggerEnter
 * captures a qualifying ball into gunBall. While MovableObjectScript.timescale is 1, FixedUpdate
 * pins the ball as kinematic at rotatePoint. Update turns one mouse release into the aim angle and
 * a second release into the force read from a cycling shot slider. When both flags are set,
 * FixedUpdate calls Shoot, which applies an impulse and calls FreeGun to reset. The static
 * occupiedGun lets only one gun that holds a ball take input at a time.
 */
using UnityEngine;
using System.Collections;

public class Gun : IngameSelectableObject, IConfigurableComponent {
	// Maximum of interactable guns (at the same time)
	private static Gun occupiedGun = null;
	public float maxForce = 50;
	public float minForce = 5;
	public Transform rotatePoint;
	public Transform shotPoint;
	public GameObject dynamicPart;
	public float aimCursorDistnace = 4;
	public GameObject gunBall = null;
	public GameObject aimCursor = null;
	public GameObject shotBar = null;
	public Vector2 offsetBar = new Vector2(0, 0.5f);
	public float shotBarSpeed = 0.5f;
	
	private bool directionSelected = false;
	private float selectedAngle = 0;
	private bool forceSelected = false;
	private float previoustime = 0;
	
	// Use this for initialization
	void Start () {
		aimCursor = GameObject.Find("AimCursor");
		shotBar = GameObject.Find("ShotBar");		
	}
	
	private void Shoot(float forceFactor = 1) {
		if (gunBall != null) {
			// Linear over the slider factor: with minForce 5, maxForce 50 and factor 0.4, the
			// force is 5 + 0.4 * 45 = 23.
			float force = minForce + forceFactor * (maxForce - minForce);
			float angle = selectedAngle * Mathf.Deg2Rad;
			// Rigidbody has unexpected behavior, so kinematic should be disabled before accessing on transform changes
			gunBall.rigidbody.isKinematic = false;
			gunBall.rigidbody.WakeUp();
			gunBall.transform.position = new Vector3(shotPoint.position.x, shotPoint.position.y);
			// Angle 0 fires straight up along (0, 1), and positive angles lean left, so 90 gives
			// (-1, 0), matching CalcViewAngle's sign.
			gunBall.rigidbody.AddForce(new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle)) * force, ForceMode.Impulse);
			FreeGun(2);
		}
	}
	
	private float CalcViewAngle() {
		Vector2 mousePosition = SelectManager.GetRoomMousePosition();
		// Positive when the mouse is at or left of the pivot, since Mathf.Sign returns 1 for zero.
		// A mouse directly left gives +90, and one straight below gives 180, which is clamped to
		// 90.
		float angle = Mathf.Sign(rotatePoint.transform.position.x - mousePosition.x)
			* Vector2.Angle(Vector2.up, mousePosition - new Vector2(rotatePoint.transform.position.x, rotatePoint.transform.position.y));
		
		return Mathf.Clamp(angle, -90, 90);
	}
	
	// Calculate screen point where cursor is in room coordinates
	private Vector2 CalcCursorPosition() {
		Vector2 mousePosition = SelectManager.GetRoomMousePosition();
		return SelectManager.CalcScreenPosition(mousePosition);
	}
	
	void FixedUpdate() {
		if (MovableObjectScript.timescale == 1f) {
			if (gunBall != null) {
				// Stop ball if its in gun
				gunBall.rigidbody.isKinematic = true;
				gunBall.transform.position = new Vector3(rotatePoint.transform.position.x, rotatePoint.transform.position.y);
				if (directionSelected && forceSelected) {
					// Without a shot bar the factor is 1, so the shot uses maxForce.
					Shoot(shotBar != null ? shotBar.GetComponent<UISlider>().value : 1);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (MovableObjectScript.timescale == 1f) {
			if (gunBall != null) {
				// Select the gun by tapping 
				if (!occupiedGun) {
					occupiedGun = this; 
				}
				
				if (this == occupiedGun) {
					if (!directionSelected) {
						float angle = CalcViewAngle();
						// Rotates by the gap between the target angle and the current z rotation,
						// so the barrel ends at the aimed angle wherever it started.
						dynamicPart.transform.RotateAround(rotatePoint.transform.position, Vector3.forward, 
							CalcViewAngle() - dynamicPart.transform.rotation.eulerAngles.z);
						if (aimCursor != null) {
							// Enable cursor of direction (if it isnt enabled)
							aimCursor.GetComponent<UISprite>().enabled = true;
							float radAngle = angle * Mathf.Deg2Rad;
							Vector2 aimCursorPos = new Vector2(rotatePoint.position.x - aimCursorDistnace * Mathf.Sin(radAngle), 
								rotatePoint.position.y + aimCursorDistnace * Mathf.Cos(radAngle));
							aimCursor.transform.localPosition = SelectManager.CalcScreenPosition(aimCursorPos);
						}
						if (Input.GetMouseButtonUp(0)) {
							selectedAngle = angle;
							directionSelected = true;
						}
					} else {
						if (!forceSelected) {
							if (Input.GetMouseButtonUp(0))
								forceSelected = true;
							else if (shotBar) {
								UIPanel shotBarPanel = shotBar.transform.parent.gameObject.GetComponent<UIPanel>();
								shotBarPanel.alpha = 1;
								Vector2 shotBarPosition = new Vector2(transform.position.x, transform.position.y) + offsetBar;
								shotBarPanel.transform.localPosition = SelectManager.CalcScreenPosition(shotBarPosition);
								UISlider shotSlider = shotBar.GetComponent<UISlider>();
								// Wraps past 1, so with shotBarSpeed 0.5 a full sweep takes two
								// seconds, and 0.98 plus a 0.05 step becomes 0.03.
								float val = shotSlider.value + Time.deltaTime * shotBarSpeed;
								shotSlider.value = val >= 1 ? val - 1 : val;
							}
						}
					}
				}
			}
		} else {
			// Fires only on the frame after timescale leaves 1, detected through the value stored
			// below.
			if (previoustime == 1f)
				FreeGun();
		}
		previoustime = MovableObjectScript.timescale;
	}
	
	/// <summary>
	/// Clears the capture, the input flags and the static claim so any gun can take the next ball.
	/// When play stops, the default delay of 0 hides the bar at once.
	/// </summary>
	private void FreeGun(float hideShotBarTime = 0) {
		occupiedGun = null;
		gunBall = null;
		directionSelected = false;
		forceSelected = false;
		// Hide cursor of direction (if it is enabled)
		if (aimCursor != null) {
			aimCursor.GetComponent<UISprite>().enabled = false;
		}
		StartCoroutine(HideShotBar(hideShotBarTime));
	}
	
	// hide shot bar after the given time (2 seconds after a shot to fly through portal)
	private IEnumerator HideShotBar(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		if (shotBar != null) {
			shotBar.transform.parent.gameObject.GetComponent<UIPanel>().alpha = 0;
			shotBar.GetComponent<UISlider>().value = 0;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		// Only a moving, non-kinematic body carrying a BallScript with interactionGun set is
		// captured, and it replaces any ball already held.
		if (other.rigidbody != null && !other.rigidbody.isKinematic
			&& other.gameObject.GetComponent<BallScript>() != null && other.gameObject.GetComponent<BallScript>().interactionGun) {
			gunBall = other.gameObject;
			// Stop ball if its in gun
			gunBall.transform.position = new Vector3(rotatePoint.transform.position.x, rotatePoint.transform.position.y);
		}
	}
	
	/// <summary>
	/// Each key is optional, and a missing key keeps the current value.
	/// </summary>
	public void LoadParams(SettingsList sl) {
		float f;
		if (sl.TryGetFloatValue("gunMinForce", out f)){
				minForce = f;
		}
		// Max Gun Force
		if (sl.TryGetFloatValue("gunMaxForce", out f)){
				maxForce = f;
		}
		// Gun Rate
		if (sl.TryGetFloatValue("gunRate", out f)){
				shotBarSpeed = f;
		}
	}
}
