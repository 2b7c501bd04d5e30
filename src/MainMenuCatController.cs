/*
 * Shows or hides the menu cat through Unlocked. Unlocking activates the controller object and
 * applies the saved customization; locking deactivates it. A repeater, when present, is enabled to
 * match. Awake, Update and the clip callback do nothing.
 */
using UnityEngine;

public class MainMenuCatController : MonoBehaviour
{
    public CatCustomizer customizer;
    public CatControllerNew controller;
    public Transform cameraTransform;

    float deltaTime;
    Repeater _repeater;

    bool _unlocked;

    public bool Unlocked
    {
        get { return _unlocked; }
        set
        {
            _unlocked = value;
            if (_unlocked)
            {
                NGUITools.SetActive(controller.gameObject, true);
                customizer.CustomizeByPrefs();
            }
            else
            {
                NGUITools.SetActive(controller.gameObject, false);
            }

            if (_repeater)
            {
                _repeater.IsEnabled = _unlocked;
            }
        }
    }

    public void Awake()
    {
    }

    public void Update()
    {
    }

    public void OnRepeaterClipStateChange(bool isPlaying, float lenght)
    {
    }
}
