using UnityEngine;

/// <summary>
/// The dream bubble over a sleeping kitten: it shows one of its item sprites and fades in as the
/// dream goes on.
/// </summary>
public class DreamCloud : MonoBehaviour
{
    /// <summary>
    /// The sprite of the dreamed item, inside the cloud.
    /// </summary>
    public UISprite itemSprite;

    /// <summary>
    /// The items the kitten can dream of.
    /// </summary>
    public string[] spriteNames;

    /// <summary>
    /// Seconds from the start of a dream to the fully shown cloud; above 0.
    /// </summary>
    public float fadeInTime = 0.5f;

    private UIWidget[] _widgets;

    private UIWidget[] Widgets
    {
        get
        {
            if (_widgets == null)
            {
                _widgets = GetComponentsInChildren<UIWidget>(true);
            }

            return _widgets;
        }
    }

    public void SelectRandomSprite()
    {
        itemSprite.spriteName = spriteNames[Random.Range(0, spriteNames.Length)];
        itemSprite.MakePixelPerfect();
    }

    /// <summary>
    /// t: seconds since the dream began; before it begins (t below 0) the cloud is hidden.
    /// </summary>
    public void UpdateDream(float t)
    {
        float alpha = Mathf.Clamp01(t / fadeInTime);

        foreach (UIWidget widget in Widgets)
        {
            widget.alpha = alpha;
        }
    }
}
