// Stand-in for NGUI's UIAtlas: the list of sprites that an atlas holds (the art itself is blank).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    /// <summary>The sprite of that name, or null when the atlas lacks it.</summary>
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (var s in spriteList) if (s != null && s.name == name) return s;
        return null;
    }
}
