using UnityEngine;

/// <summary>
/// A flash of lightning: StartLightning turns the light on for duration seconds.
/// </summary>
public class LightningScript : MonoBehaviour
{
	public float duration = 0.2f;

	public void StartLightning()
	{
		if (light)
		{
			light.enabled = true;
			// A flash that starts while another is on ends at the later time.
			CancelInvoke("StopLightning");
			Invoke("StopLightning", duration);
		}
	}

	private void StopLightning()
	{
		light.enabled = false;
	}
}
