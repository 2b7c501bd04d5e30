/*
 * Holds at most one pooled cat under a fixed parent, resets its transform and plays a looping
 * dance on it. RemoveCat detaches the cat, puts it back into its idle pose and hands it to the
 * caller, who can return it to a pool. SetupCatController has to come before Dance, because Dance
 * does nothing without a cat.
 */
using UnityEngine;

/// <summary>
/// Dancing cat controller.
/// </summary>
public class DancingCatController : MonoBehaviour {
	public string modelKey;

	public Transform parentTransform;

    public CatControllerNew Cat {
        get; private set;
    }

	/// <summary>
	/// Resets the local transform so the cat sits exactly at the parent's origin, whatever
	/// position, rotation or scale it had in the pool. CustomizeByPrefs then applies its stored
	/// appearance.
	/// </summary>
	public void SetupCatController(CatControllerNew cc) {
		Transform tr = cc.GetComponent<Transform>();
		tr.parent = parentTransform;
		tr.localPosition = Vector3.zero;
		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
			
		cc.Customizer.CustomizeByPrefs();
        this.Cat = cc;
	}

    /// <summary>
    /// Returns the cat held before the call, or null if there was none. Sampling the idle clip at
    /// time 0 leaves the model in its first idle frame rather than mid-dance.
    /// </summary>
    public CatControllerNew RemoveCat() {
        CatControllerNew catToReturn = Cat;
        if (Cat != null) {
            Transform tr = Cat.GetComponent<Transform>();
            tr.parent = null;
            tr.localPosition = Vector3.zero;
            tr.localRotation = Quaternion.identity;
            tr.localScale = Vector3.one;
            Cat.EnterIdleAction();
            Cat.catAnimation.gameObject.SampleAnimation(Cat.catAnimation.GetClip(CatTouchAnimations.Idle), 0);
            Cat = null;
        }

        return catToReturn;
    }

	/// <summary>
	/// Returns without doing anything when there is no cat or the cat's animation has no clip with
	/// this name.
	/// </summary>
	public void Dance(string danceanimName) {
        if (!Cat) {
            return;
        }
        if (Cat.catAnimation.GetClip(danceanimName) == null) {
            return;
        }
        

        // A duration of float.MaxValue keeps the loop running until the cat is removed.
        CatLoopAnimAction action = new CatLoopAnimAction(Cat, danceanimName, float.MaxValue, 0.5f, false, string.Empty, -1.0f, 1, true);
        // Entering idle and stopping the animation clear the current action and any playing clip
        // before the dance action starts.
        Cat.EnterIdleAction();
        Cat.catAnimation.Stop();
        Cat.EnterNewAction(action);
    }
}
