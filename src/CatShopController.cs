/*
 * Holds the shop state for one cat model: preview skin and accessory keys taken from saved
 * progress, plus at most one pending unowned skin or accessory. These are applied to a cat that is
 * instantiated on first use. OnClickItem toggles owned items in the preview or marks unowned ones
 * as the buy item. UpdateCatCustomization then dresses the cat with the buy item layered over the
 * preview. ResetToDefault loads the preview from progress and must run before anything reads
 * PreviewAccessoryKeys, and SavePreview writes the preview back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CatShopController : MonoBehaviour
{
	public Transform catParentTransform;
	public Transform rotatingPlatform;

	public string modelKey;

	public string PreviewSkinKey { get; private set; }
	public List<string> PreviewAccessoryKeys { get; private set; }
	public string BuyKey { get; private set; }
	public string BuySkinKey { get; private set; }
	public string BuyAccessoryKey { get; private set; }

	private CatControllerNew _catController;

	/// <summary>
	/// Loads the prefab "cc_" + modelKey, instantiates it, and parents it under catParentTransform
	/// with a zeroed local transform. The Unity object check also recreates the cat if it was
	/// destroyed.
	/// </summary>
	public CatControllerNew Cat
	{
		get
		{
			if (!_catController)
			{
				var prefab = Resources.Load<GameObject>("cc_" + modelKey);
				var inst = Object.Instantiate(prefab) as GameObject;
				_catController = inst.GetComponent<CatControllerNew>();

				var t = _catController.transform;
				t.parent = catParentTransform;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
			}

			return _catController;
		}
	}

	private void Awake()
	{
		// Reading Cat here creates the cat when the component wakes.
		var controller = Cat;
	}

	private void Update()
	{
	}

	public bool IsPreviewed(CatItem item)
	{
		if (item is CatSkin)
		{
			// Skins are compared by the NameKey of the resolved skin, not by the raw preview key.
			return item.NameKey.Equals(CatCustomizationKit.Instance.GetCatSkinFixed(PreviewSkinKey, modelKey).NameKey);
		}
		if (item is CatAccessory)
		{
			return PreviewAccessoryKeys.Contains(item.NameKey);
		}
		return false;
	}

	public bool IsCustomizationChanged()
	{
		var currentSkinKey = ProgressUtil.Instance.GetCatSkinSelectedName(modelKey);
		var currentSkinNameKey = CatCustomizationKit.Instance.GetCatSkinFixed(currentSkinKey, modelKey).NameKey;
		var skinNameKey = CatCustomizationKit.Instance.GetCatSkinFixed(PreviewSkinKey, modelKey).NameKey;
		if (!currentSkinNameKey.Equals(skinNameKey))
		{
			return true;
		}

		var accessoryKeys = ProgressUtil.Instance.GetFullAccessoryList(modelKey);
		// The count check plus Except makes this an order-free comparison: ["a","b"] against
		// ["b","a"] reports no change.
		return PreviewAccessoryKeys.Count != accessoryKeys.Count || PreviewAccessoryKeys.Except(accessoryKeys).Any();
	}

	public void SavePreview()
	{
		var catModel = CatCustomizationKit.Instance.GetCatModelFixed(modelKey);
		// The preview is saved only when the model itself passes Selectable(true, true).
		if (catModel != null && catModel.Selectable(true, true))
		{
			ProgressUtil.Instance.SelectCatSkin(modelKey, PreviewSkinKey);
			ProgressUtil.Instance.SetFullAccessoryList(modelKey, PreviewAccessoryKeys);
		}
	}

	public void ResetToDefault()
	{
		// The cat is first dressed from saved prefs, then the preview keys are reloaded from
		// progress and applied again.
		Cat.Customizer.CustomizeByPrefs();

		var skinKey = ProgressUtil.Instance.GetCatSkinSelectedName(modelKey);
		var skin = CatCustomizationKit.Instance.GetCatSkinFixed(skinKey, modelKey);
		PreviewSkinKey = skin.NameKey;

		PreviewAccessoryKeys = ProgressUtil.Instance.GetFullAccessoryList(modelKey);

		BuySkinKey = null;
		BuyAccessoryKey = null;
		UpdateCatCustomization();
	}

	public void ResetBuyItem()
	{
		BuySkinKey = null;
		BuyAccessoryKey = null;
	}

	public void OnClickItem(CatItem item)
	{
		// Buy keys are cleared on every click, so only the latest unowned item is shown.
		ResetBuyItem();

		if (item == null)
		{
			UpdateCatCustomization();
		}
		else if (item.Selectable(true, true))
		{
			if (item is CatSkin)
			{
				// Clicking the skin that is already previewed clears the preview skin to null.
				PreviewSkinKey = item.NameKey.Equals(PreviewSkinKey) ? null : item.NameKey;
			}
			var catAccessory = item as CatAccessory;
			if (catAccessory != null)
			{
				var type = catAccessory.AttachType;
				// Only one accessory is kept per attach point. Clicking "hatB" while "hatA" uses
				// the same point replaces it, and clicking "hatA" again removes it without adding
				// it back.
				var attachedAccessory = _GetAccessoryKeyByAttachPointType(PreviewAccessoryKeys, type);
				if (attachedAccessory != null)
				{
					PreviewAccessoryKeys.Remove(attachedAccessory);
				}
				if (!catAccessory.NameKey.Equals(attachedAccessory))
				{
					PreviewAccessoryKeys.Add(catAccessory.NameKey);
				}
			}
			UpdateCatCustomization();
		}
		else
		{
			if (item is CatSkin)
			{
				BuySkinKey = item.NameKey;
			}
			if (item is CatAccessory)
			{
				BuyAccessoryKey = item.NameKey;
			}
			UpdateCatCustomization();
		}
	}

	public void UpdateCatCustomization()
	{
		_UpdateCatSkin();
		_UpdateCatAccessories();
	}

	private void _UpdateCatSkin()
	{
		// A pending buy skin overrides the preview skin.
		var skinKey = BuySkinKey != null ? BuySkinKey : PreviewSkinKey;
		Cat.Customizer.ChangeSkin(skinKey);
	}

	private void _UpdateCatAccessories()
	{
		// Stripping everything first makes removed keys disappear, and the buy accessory is put on
		// last.
		Cat.Customizer.TakeOffAllAccessories();
		foreach (var accessoryKey in PreviewAccessoryKeys)
		{
			Cat.Customizer.ChangeAccessory(accessoryKey);
		}
		if (BuyAccessoryKey != null)
		{
			Cat.Customizer.ChangeAccessory(BuyAccessoryKey);
		}
	}

	private string _GetAccessoryKeyByAttachPointType(List<string> list, CatAttachPointType apt)
	{
		// Returns the first key whose resolved accessory uses this attach point, or null if there
		// is none.
		var accessoryKey = list.Find(x =>
		{
			var catAccessory = CatCustomizationKit.Instance.GetCatAccessoryFixed(x);
			return catAccessory != null && catAccessory.AttachType == apt;
		});
		return accessoryKey;
	}

}
