/*
 * Owns the shop's per-model cat controllers and cameras. It tracks the selected cat, slides the
 * camera's x to that cat, and switches the platform material by item category.
 */
using UnityEngine;

public class CatsPreviewController : MonoBehaviour
{
	public CatShopController CatSelected { get; private set; }

	public CatShopController[] cats;
	public Transform catCameraTransform;
	public MeshRenderer[] platforms;
	public Material[] platformMaterials;
	public Camera catCamera;
	public Camera textCamera;
	public UILabel shLabel;

	public void CustomizeCatsByPrefs()
	{
		foreach (var inst in cats)
		{
			inst.ResetToDefault();
		}
	}

	private void Awake()
	{
		// The first cat is the default selection, so cats must not be empty.
		CatSelected = cats[0];
	}

	private void Start()
	{
	}

	public void SelectCat(CatModel cm)
	{
		foreach (var inst in cats)
		{
			// Matches the model's NameKey against each controller's modelKey. With no match, the
			// selection and camera stay as they were.
			if (cm.NameKey.Equals(inst.modelKey))
			{
				CatSelected = inst;

				var pos = catCameraTransform.localPosition;
				pos.x = CatSelected.transform.localPosition.x;
				catCameraTransform.localPosition = pos;

				break;
			}
		}
	}

	public void ChangeCategory(CatItemType itemType)
	{
		// Material index 0 is for other categories, 1 for accessories and 2 for skins.
		var num = 0;
		if (itemType == CatItemType.CatAccessory)
		{
			num = 1;
		}
		if (itemType == CatItemType.CatSkin)
		{
			num = 2;
		}
		foreach (var platform in platforms)
		{
			platform.sharedMaterial = platformMaterials[num];
		}
	}

	public void ResetAnimationToStartFrame()
	{
		CatSelected.Cat.SampleIdleAnimation();
		CatSelected.Cat.EnterIdleAction();
	}
}
