/*
 * Lets the player set a harpoon's direction and launch force by dragging while the game is stopped
 * (timescale 0). The force is stored on the RopeCutter, mirrored into a GUI force control as a
 * signed fraction, and saved and restored after the base object's data. LoadParams sets the
 * maximum force and the arrow mass.
 */
using UnityEngine;
using System.Collections;

public class Harpoon : MirrorRotatableObject, IConfigurableComponent {
	public RopeCutter cutter;

	// Use this for initialization
	void Start () {
		
	}
	
	public override void OnClickAndDrag() {
		if(MovableObjectScript.timescale == 0f && rotatePart) {
			Vector2 mousePosition = SelectManager.GetRoomMousePosition();
			Vector3 rotatePointPos = rotatePoint ? rotatePoint.transform.position : rotatePart.transform.position;
			
			// direction deleration
			Direction = (int) Mathf.Sign(mousePosition.x - rotatePointPos.x);

			// Scales the horizontal mouse distance from the harpoon by 0.4 times the maximum and
			// clamps the result to [0, max]; with a max of 100, a distance of 1.5 gives 60.
			cutter.harpoonForce = Mathf.Clamp(Mathf.Abs((transform.position.x - mousePosition.x) * 0.4f 
				* cutter.harpoonMaxForce), 0, cutter.harpoonMaxForce);

			MovObjControlForce mocf = SelectManager.GetInstance().FindComponentInGUIPanels<MovObjControlForce>(true);
			if(mocf) {
				mocf.ChangeValue(GetDragValue());
			}
		}
	}

	public override float GetDragValue() {
		// Gives a fraction in [-1, 1] with the opposite sign of Direction; Direction 1 with a
		// force of 60 out of 100 returns -0.6.
		return (- Direction * cutter.harpoonForce / cutter.harpoonMaxForce);
	}
	public override System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object> > GetSaveData() {
		foreach(System.Collections.Generic.KeyValuePair<string, object> kvp in base.GetSaveData()){
			yield return kvp;
		}
		// Appended after the base entries, under the key that LoadSaveData reads.
		yield return new System.Collections.Generic.KeyValuePair<string, object>("harpoonForce", cutter.harpoonForce);
	}

	public override void LoadSaveData(JsonParser jp) {
		base.LoadSaveData(jp);
		float force = jp.ParseJsonFloat("harpoonForce");
		// A parsed value of zero or less falls back to the full harpoonMaxForce.
		cutter.harpoonForce = force > 0 ? force : cutter.harpoonMaxForce;
	}

	public void LoadParams(SettingsList sl) {
		if (cutter){
			float f;
			if (sl.TryGetFloatValue("harpoonForce", out f)){
				cutter.harpoonMaxForce = f;
			}
			if (cutter.gameObject.rigidbody){
				if (sl.TryGetFloatValue("harpoonArrowMass", out f)){
					cutter.gameObject.rigidbody.mass = f;
				}
			}
		}
	}
}
