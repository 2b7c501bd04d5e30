/*
 * Shared yes/no dialog. GetInstance creates at most one dialog per resource path and reuses it.
 * Init then fills the labels, rewires the buttons with a new confirm callback and purchase
 * details, shows the panel and plays the open sound. Because instances are reused, each Init must
 * fully reset the buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupDialog : MonoBehaviour
{
	public UILabel label;
	public UILabel labelYes;
	public UILabel labelNo;
    public UILabel labelCost;
	public ButtonConfirm[] buttons;
	public ButtonBase[] closeButtons;
	public AudioClip popupOpenSound;
	
	/// <summary>
	/// Maps resource path to its created dialog. Entries start as null until first use.
	/// </summary>
	private static Dictionary<string, PopupDialog> _dialogInstances = new Dictionary<string, PopupDialog>();
	
	public static PopupDialog GetInstance(string dialogName = "")
	{
		if (string.IsNullOrEmpty(dialogName))
		{
			dialogName = "GUI/Popups/DefaultPopupDialog";
		}

		// Adds an empty entry so the lookup below cannot throw on a new name.
		if (!_dialogInstances.ContainsKey(dialogName))
		{
			_dialogInstances.Add(dialogName, null);
		}

		var dialog = _dialogInstances[dialogName];
		// A destroyed dialog also compares equal to null here, so it is recreated from the prefab.
		if(dialog == null)
		{
			var dialogPrefab = (Resources.Load(dialogName) as GameObject).GetComponent<PopupDialog>();
			dialog = GUIManager.Instance.CreateGUIFromPrefab(dialogPrefab);
			_dialogInstances[dialogName] = dialog;
		}
		
		return dialog;
	}
	
	public static bool IsEnabled()
	{
        return true;
	}

	public void Init(
		Action<bool> onConfirm,
		string msg,
		string msgYes = "",
		string msgNo = "",
		string strPurchase = "",
		int internalCost = 0,
		GameObject[] showObjects = null,
		string inventoryItem = "",
		string inventoryAdditionalInfo = "",
		Discount discount = null)
	{
		_SetLocalizedText(label, msg);
		_SetLocalizedText(labelYes, msgYes);
		_SetLocalizedText(labelNo, msgNo);
        // Non-zero cost is shown through the "common.cost" format, for example 5 filling its
        // placeholder. Zero or negative hides it by passing empty text.
        _SetLocalizedText(labelCost, internalCost > 0 ? string.Format(Language.Get("common.cost"), internalCost) : string.Empty);
		
		foreach (var button in buttons)
		{
			button.showObjects = showObjects;
			// we clear up any previous subscriptions so that next time we don't end up
			// calling the same methods twice
			button.UnsubscribeFromAll();
			// A null callback leaves the button with no confirm subscribers at all.
			if (onConfirm != null)
			{
				button.OnConfirmAction += onConfirm;
			}
			// Purchase data is set only on confirm buttons. An empty strPurchase means no
			// real-money purchase, and a cost of 0 means no internal purchase.
			if (button.confirm)
			{
				button.purchase = !string.IsNullOrEmpty(strPurchase);
				button.strPurchase = strPurchase;
				button.purchasing = false;
				button.internalPurchase = internalCost > 0;
				button.internalCost = internalCost;
				button.inventoryItem = inventoryItem;
				button.inventoryAdditionalInfo = inventoryAdditionalInfo;
			    button.discount = discount;
			}
		}

		foreach (var closeButton in closeButtons)
		{
			closeButton.showObjects = showObjects;
		}
		
		
		GUIManager.Instance.ShowPanel(gameObject);
		
		if (popupOpenSound)
		{
			SoundUtil.Instance.PlaySound(popupOpenSound);
		}
	}

	private void _SetLocalizedText(UILabel label, string localizedText)
	{
		if (label)
		{
			NGUILocalizeM2H localizeScript = label.GetComponent<NGUILocalizeM2H>();
			if(localizeScript)
			{
                // Empty text re-enables the label's own localization so it shows its default key.
                // Given text disables that script so it cannot overwrite the new text.
                localizeScript.enabled = string.IsNullOrEmpty(localizedText);
			}
			if (!string.IsNullOrEmpty(localizedText))
			{
				label.SetLocalizedText(localizedText);
			}
		}
	}
}
