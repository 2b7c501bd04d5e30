/*
 * Adds an in-place list shuffle and a label text setter that then adjusts the label's font.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ExtensionMethods
{
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1) {
            n--;
            // k runs from 0 to n inclusive, because Unity's integer Random.Range excludes its
            // upper bound.
            int k = Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
	
	public static void SetLocalizedText(this UILabel lbl,string text)
	{
		lbl.text = text;
		
		NGUILocalizeM2H.ChangeFont(lbl);
	}
}
