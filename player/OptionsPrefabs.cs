// The options, licence and dialog popups, for the player's prefab registry.
using UnityEngine;

namespace Player
{
    public static class OptionsPrefabs
    {
        /// <summary>The languages that the game maps Steam's to (SteamworkUtil2), as the pager lists them.</summary>
        static readonly string[] Languages =
        {
            "EN", "RU", "UK", "DE", "FR", "ES", "IT", "PT", "PL", "CS", "NL", "DA", "SV", "NO",
            "FI", "HU", "RO", "BG", "EL", "TR", "AR", "TH", "VI", "ID", "JA", "KO", "ZH"
        };

        public static void Register()
        {
            Engine.RegisterPrefab(GUIConst.POPUP_OPTIONS_WINDOW, Options);
            Engine.RegisterPrefab(GUIConst.POPUP_LICENSE_WINDOW, License);
            Engine.RegisterPrefab(GUIConst.DEFAULT_POPUP_DIALOG, () => Dialog());
        }

        /// <summary>The options window: sound and music, voice, quality and anti-aliasing, the language pager,
        /// the licence button and the close button. Each change asks OptionsMenu to confirm it.</summary>
        static GameObject Options()
        {
            var go = new GameObject("PopupOptions", typeof(UIPanel));
            var menu = go.AddComponent<OptionsMenu>();
            Localized(go, "Title", "options.title");

            var sound = Ui.Child(go, "Sound").AddComponent<OptionsSound>();
            sound.optionsMenu = menu;
            sound.soundCheckbox = Toggle(sound.gameObject, "SoundToggle", 0, -150, 100);
            Localized(sound.soundCheckbox.gameObject, "SoundLabel", "options.sound");
            sound.musicCheckbox = Toggle(sound.gameObject, "MusicToggle", 0, -150, 50);
            Localized(sound.musicCheckbox.gameObject, "MusicLabel", "options.music");
            sound.soundSlider = Slider(sound.gameObject, "SoundSlider", 50, 100);
            sound.musicSlider = Slider(sound.gameObject, "MusicSlider", 50, 50);
            var voice = MenuScene.Button<ButtonBase>(sound.gameObject, "VoiceButton",
                "goEventReciever", sound.gameObject, "sMethodName", "SwitchVoice");
            voice.transform.localPosition = new Vector3(-150, 0, 0);
            sound.voiceOnCB = Ui.Sprite(voice.gameObject, "VoiceOn", "checkbox_on");
            sound.voiceOffCB = Ui.Sprite(voice.gameObject, "VoiceOff", "checkbox_off");
            sound.voiceCross = Ui.Sprite(voice.gameObject, "VoiceCross", "cross");

            var quality = Ui.Child(go, "Quality").AddComponent<QualitySetter>();
            quality.optionsMenu = menu;
            quality.checkboxes = new UIToggle[QualitySettings.names.Length];
            for (int i = 0; i < quality.checkboxes.Length; i++)
                quality.checkboxes[i] = Toggle(quality.gameObject, "Quality" + i, 1, -150 + 50 * i, -50);
            Localized(quality.gameObject, "QualityLabel", "options.quality");
            quality.aaCheckBox = Toggle(quality.gameObject, "AAToggle", 0, 150, -50);

            var language = Ui.Child(go, "Language").AddComponent<L10nSettings>();
            language.transform.localPosition = new Vector3(0, -100, 0);
            language.languagesCodes = Languages;
            language.spriteFlag = Ui.Sprite(language.gameObject, "Flag", Languages[0]);
            Localized(language.gameObject, "LanguageLabel", "options.language");
            Pager(language.gameObject, "LanguagePrev", language.gameObject, -1, -80);
            Pager(language.gameObject, "LanguageNext", language.gameObject, 1, 80);

            var license = MenuScene.Button<ButtonBase>(go, "LicenseButton",
                "popupWindowName", GUIConst.POPUP_LICENSE_WINDOW, "hideObjects", new[] { go });
            license.transform.localPosition = new Vector3(0, -150, 0);
            Localized(license.gameObject, "LicenseLabel", "options.license");

            return Window(go);
        }

        /// <summary>The licence window: its text, the privacy link (OpenURLOnLabelClick) and the close button.</summary>
        static GameObject License()
        {
            var go = new GameObject("PopupLicense", typeof(UIPanel));
            Localized(go, "LicenseText", "options.license_text");
            // The link is the whole label, so a click at its middle lands on it.
            var privacy = Ui.Label(go, "PrivacyLink", "[url=privacy]Privacy policy[/url]");
            privacy.transform.localPosition = new Vector3(0, -100, 0);
            privacy.width = (int)privacy.printedSize.x;
            privacy.height = (int)privacy.printedSize.y;
            privacy.gameObject.AddComponent<BoxCollider>().size = new Vector3(privacy.width, privacy.height, 1f);
            privacy.gameObject.AddComponent<OpenURLOnLabelClick>();
            return Window(go);
        }

        /// <summary>The default yes/no dialog, kept inactive so that Init fades it in. "Button No" carries the
        /// label that OptionsMenu's ButtonTimer counts down on.</summary>
        public static GameObject Dialog(string name = "DefaultPopupDialog")
        {
            var go = new GameObject(name, typeof(UIPanel));
            Dialog(go.AddComponent<PopupDialog>(), go);
            go.SetActive(false);
            return go;
        }

        /// <summary>A dialog's label, cost and its yes and no buttons.</summary>
        public static PopupDialog Dialog(PopupDialog dialog, GameObject go)
        {
            dialog.label = Ui.Label(go, "Label", "");
            dialog.labelCost = Ui.Label(go, "LabelCost", "");
            var yes = Confirm(go, "Button Yes", true, -100);
            var no = Confirm(go, "Button No", false, 100);
            dialog.labelYes = Localized(yes.gameObject, "Label", "common.yes");
            dialog.labelNo = Localized(no.gameObject, "Label", "common.no");
            dialog.buttons = new[] { yes, no };
            dialog.closeButtons = new ButtonBase[0];
            return dialog;
        }

        /// <summary>The window's close button: it hides the window and shows what the opener hid.</summary>
        public static ButtonBase Close(GameObject window, string name = "Button Close")
        {
            var close = MenuScene.Button<ButtonBase>(window, name, "hideObjects", new[] { window });
            close.transform.localPosition = new Vector3(200, 150, 0);
            return close;
        }

        /// <summary>A dialog's yes or no button; hidesDialog: the button hides the dialog itself.</summary>
        internal static ButtonConfirm Confirm(GameObject dialog, string name, bool confirm, float x, bool hidesDialog = true)
        {
            var button = MenuScene.Button<ButtonConfirm>(dialog, name, "confirm", confirm, "hideObjects", hidesDialog ? new[] { dialog } : null);
            button.transform.localPosition = new Vector3(x, -80, 0);
            return button;
        }

        /// <summary>Makes the object a popup window that its close button hides.</summary>
        internal static GameObject Window(GameObject go)
        {
            var window = go.AddComponent<PopupWindow>();
            window.getInactive = true;
            window.buttons = new[] { Close(go) };
            return go;
        }

        internal static UILabel Localized(GameObject parent, string name, string key)
        {
            var label = Ui.Label(parent, name, "");
            label.gameObject.AddComponent<NGUILocalizeM2H>().key = key;
            return label;
        }

        static UIToggle Toggle(GameObject parent, string name, int group, float x, float y)
        {
            var go = Ui.Button(parent, name, 40, 40);
            go.transform.localPosition = new Vector3(x, y, 0);
            var toggle = go.AddComponent<UIToggle>();
            toggle.group = group;
            return toggle;
        }

        static UISlider Slider(GameObject parent, string name, float x, float y)
        {
            var go = Ui.Button(parent, name, 200, 20);
            go.transform.localPosition = new Vector3(x, y, 0);
            return Ui.Set(go.AddComponent<UISlider>(), "mBG", go.GetComponent<UISprite>());
        }

        /// <summary>A paging button under parent that pages the given paging object by step.</summary>
        internal static ButtonPaging Pager(GameObject parent, string name, GameObject paging, int step, float x)
        {
            var pager = MenuScene.Button<ButtonPaging>(parent, name, "goPaging", paging, "step", step);
            pager.transform.localPosition = new Vector3(x, 0, 0);
            return pager;
        }
    }
}
