/*
 * Pulses a sprite's grey level between minValue and maxValue. The sprite's current red channel is
 * the state, so the value survives between frames without its own field.
 */
using UnityEngine;

public class GUISpriteFlashing : MonoBehaviour
{
    public UISprite sprite;

    private bool _rising;

    public float maxValue = 1f;
    public float minValue = 0.9f;
    
    /// <summary>
    /// Turning flashing off restores the full brightness of maxValue, so the sprite does not stay
    /// dim partway through a pulse.
    /// </summary>
    public void SwitchFlashing(bool enabledNew)
    {
        if (enabled && !enabledNew)
        {
            sprite.color = new Color(maxValue, maxValue, maxValue);
        }

        enabled = enabledNew;
    }

    private void Start ()
    {
        if (!sprite)
        {
            sprite = GetComponent<UISprite>();
        }
    }

    private void Update ()
    {
        var val = sprite.color.r;
        // Changes 0.25 per second, so the default 0.9 to 1 range takes 0.4 s each way.
        var delta = 0.25f * Time.deltaTime;
        // The clamp keeps the value in range. Reaching a bound reverses the direction below.
        val = Mathf.Clamp(val + (_rising ? delta : -delta), minValue, maxValue);

        if (_rising && val >= maxValue)
        {
            _rising = false;
        }
        else if (!_rising && val <= minValue)
        {
            _rising = true;
        }

        sprite.color = new Color(val, val, val);
    }
}
