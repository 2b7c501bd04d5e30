/*
 * Counts down on a button for a given number of seconds, optionally appending the remaining whole
 * seconds to its label. When time runs out it calls InitClick(false) on the button and switches
 * itself off.
 */
using UnityEngine;

public class ButtonTimer : MonoBehaviour {
    private ButtonBase _button;
    private UILabel _label;
    private float _endTime;
    private string _defaultText = string.Empty;

    public void StartTimer(int duration, bool showSeconds = true)
    {
        _endTime = Time.time + duration;
        _button = GetComponent<ButtonBase>();
        if (showSeconds)
        {
            _label = GetComponentInChildren<UILabel>();
            _label.GetComponent<NGUILocalizeM2H>().Localize(); //нужно перелокализовать, чтобы сохранить возможность добавлять текст в чисто заданной строке
            _defaultText = _label.text;
        }
        enabled = true;
    }

    void Update()
    {
        if (Time.time > _endTime)
        {
            enabled = false;
            _button.InitClick(false);
        }
        else if (_label)
        {
            // Remaining time is rounded up, so with 2.3 seconds left the label shows the base text
            // plus " (3)".
            _label.SetLocalizedText(_defaultText + " (" + Mathf.CeilToInt(_endTime - Time.time) + ")");
        }
    }
}
