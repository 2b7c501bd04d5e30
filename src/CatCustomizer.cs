using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dresses the cat it sits on: the skin's material on the fur renderers and the accessories on the
/// CatAttachPoints below it. It checks no locks; the callers decide what may be worn.
/// </summary>
public class CatCustomizer : MonoBehaviour
{
    public string catModelKey;

    /// <summary>
    /// The renderers of the fur.
    /// </summary>
    public Renderer[] skinRenderers;

    /// <summary>
    /// One material per skin of the catalogue, in skin number order (skin 1 first).
    /// </summary>
    public Material[] skinMaterials;

    private CatAttachPoint[] _attachPoints;

    private CatAttachPoint[] AttachPoints
    {
        get
        {
            if (_attachPoints == null)
            {
                _attachPoints = GetComponentsInChildren<CatAttachPoint>(true);
            }

            return _attachPoints;
        }
    }

    /// <summary>
    /// The look the player saved for this cat.
    /// </summary>
    public void CustomizeByPrefs()
    {
        Customize(ProgressUtil.Instance.GetCatSkinSelectedName(catModelKey), ProgressUtil.Instance.GetFullAccessoryList(catModelKey));
    }

    /// <summary>
    /// Puts on the skin and exactly these accessories.
    /// </summary>
    public void Customize(string skinKey, List<string> accessoryKeys)
    {
        ChangeSkin(skinKey);
        TakeOffAllAccessories();
        foreach (string accessoryKey in accessoryKeys)
        {
            ChangeAccessory(accessoryKey);
        }
    }

    /// <summary>
    /// An empty or unknown key puts on the cat's default skin.
    /// </summary>
    public void ChangeSkin(string skinKey)
    {
        CatSkin skin = CatCustomizationKit.Instance.GetCatSkinFixed(skinKey, catModelKey);
        Material material = skinMaterials[skin.SkinNumber - 1];

        foreach (Renderer skinRenderer in skinRenderers)
        {
            skinRenderer.sharedMaterial = material;
        }
    }

    /// <summary>
    /// Every attach point of the accessory's type wears it instead of what it wore (both boots
    /// points get a boot). An unknown key changes nothing.
    /// </summary>
    public void ChangeAccessory(string accessoryKey)
    {
        CatAccessory accessory = CatCustomizationKit.Instance.GetCatAccessoryFixed(accessoryKey);
        if (accessory == null)
        {
            return;
        }

        foreach (CatAttachPoint attachPoint in AttachPoints)
        {
            if (attachPoint.attachType == accessory.AttachType)
            {
                attachPoint.AttachCatAccessory(accessory);
            }
        }
    }

    public void TakeOffAllAccessories()
    {
        foreach (CatAttachPoint attachPoint in AttachPoints)
        {
            attachPoint.AttachCatAccessory(null);
        }
    }
}
