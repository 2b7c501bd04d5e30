/*
 * Lets the player cycle through a fixed list of language codes, switching the game language and
 * showing a flag sprite named after the uppercased code. When the platform disables language
 * settings, Awake instead moves the paired elements to their given positions and hides this
 * object. Start picks the index of the current language, or 0 if none matches, and
 * ChangePageByStep steps from there.
 */
using UnityEngine;

public class L10nSettings : MonoBehaviour, IPaging
{
    public string[] languagesCodes;

    public UISprite spriteFlag;
    public Transform[] elementsTransforms;
    public Vector3[] elementsPosition;

    private int _currentIndex;

    void Awake()
    {
        if (!ApplicationUtil.Instance.PlatformSettings.IsLanguageSettingsEnabled())
        {
            for (int i = 0; i < Mathf.Min(elementsTransforms.Length, elementsPosition.Length); i++)
            {
                elementsTransforms[i].localPosition = elementsPosition[i];
            }
            NGUITools.SetActive(gameObject, false);
        }
    }

    void Start()
    {
        var language = Language.CurrentLanguage().ToString();
        for (int i = 0; i < languagesCodes.Length; i++)
        {
            if (languagesCodes[i].Equals(language))
            {
                _SetSelectedLanguage(i);            
                return;
            }
        }
        _SetSelectedLanguage(0);
    }

    public void ChangePageByStep(int step)
    {
        _SetSelectedLanguage(_currentIndex + step);
    }

    /// <summary>
    /// Out-of-range indices wrap: any negative index selects the last code, and any index at or
    /// past the length selects 0. With 3 codes, a step from 2 to 3 selects 0.
    /// </summary>
    private void _SetSelectedLanguage(int newIndex)
    {
        _currentIndex = newIndex;

        if (newIndex < 0)
            _currentIndex = languagesCodes.Length - 1;
        if (newIndex >= languagesCodes.Length)
            _currentIndex = 0;

        var localizationLanguage = languagesCodes[_currentIndex];
        Language.SwitchLanguage(localizationLanguage);
        spriteFlag.spriteName = localizationLanguage.ToUpper();
    }
}
