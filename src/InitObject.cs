/*
 * Applies the paid-version bonus check, sets the target frame rate, and applies stored quality
 * settings once per process via a static flag; Start then initializes the social layer.
 */
using UnityEngine;

public class InitObject : MonoBehaviour
{
	public GameObject prefabLevelStorage;

	private static bool _qualitySettingsInitialized = false;
	
	void Awake()
	{
		ProgressUtil.Instance.CheckForPaidVersionBonus();
		
		if (!_qualitySettingsInitialized)
		{
			_qualitySettingsInitialized = true;
			var quality = QualitySettingsM.GetQualityLevelFromPrefs();
			QualitySettingsM.SetQualityLevel(quality);
			CameraScript.UpdateCameras();
		}
		
		Application.targetFrameRate = 0;
	}
	
	void Start()
	{
		SocialMain.Instance.Init();
	}
}
