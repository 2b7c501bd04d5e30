// The sign-in and friends popups, for the player's prefab registry: the dialog that asks which
// progress to keep when the server's and the local one both changed, and the friends' requests.
using UnityEngine;

namespace Player
{
    public static class SocialPrefabs
    {
        public static void Register()
        {
            Engine.RegisterPrefab(GUIConst.OVERLAY_POPUP_DIALOG, () => OptionsPrefabs.Dialog("OverlayPopupDialog"));
            Engine.RegisterPrefab(GUIConst.POPUP_APP_REQ_WINDOW_NAME, AppRequests);
        }

        /// <summary>The friends' requests: a list of rows (AppRequestsView) and the close button.</summary>
        static GameObject AppRequests()
        {
            var go = new GameObject("AppReqWindow", typeof(UIPanel));
            var window = go.AddComponent<PopupAppRequests>();
            var close = OptionsPrefabs.Close(go);
            window.buttons = new[] { close };
            window.getInactive = true;

            var list = Ui.Child(go, "Requests", typeof(UIPanel), typeof(UIScrollView));
            Ui.Add<UIGrid>(list, "Grid", "cellHeight", 100f);
            window.appReqView = Ui.Set(list.AddComponent<AppRequestsView>(),
                "prefabItem", Engine.Asset(Row), "buttonsPaging", new ButtonPaging[0], "transitionButton", close);
            return go;
        }

        /// <summary>A request's row: the text, and per kind of request its buttons (each group shown by the view).</summary>
        static GameObject Row()
        {
            var go = new GameObject("AppRequestRow");
            var row = go.AddComponent<AppRequestUI>();
            row.spriteBack = Ui.Sprite(go, "Back", "request_back");
            row.giftLabel = Ui.Label(go, "RequestText", "");
            row.spriteMark = Ui.Sprite(go, "Mark", "mark");
            row.spriteMark.gameObject.SetActive(false);

            row.groupMakeGift = Ui.Child(go, "MakeGift");
            row.getButton = MenuScene.At(MenuScene.Button<ButtonBase>(row.groupMakeGift, "GetButton"), 100, 0);
            row.sendBackButton = MenuScene.At(MenuScene.Button<ButtonBase>(row.groupMakeGift, "SendBackButton"), 200, 0);
            row.groupAskForGift = Ui.Child(go, "AskForGift");
            row.makeGiftButton = MenuScene.At(MenuScene.Button<ButtonBase>(row.groupAskForGift, "MakeGiftButton"), 100, 0);
            row.groupAskForBonusLevels = Ui.Child(go, "AskForHelp");
            row.helpButton = MenuScene.At(MenuScene.Button<ButtonBase>(row.groupAskForBonusLevels, "HelpButton"), 100, 0);
            OptionsPrefabs.Localized(row.helpButton.gameObject, "HelpLabel", "hall.help");
            foreach (var group in new[] { row.groupMakeGift, row.groupAskForGift, row.groupAskForBonusLevels }) group.SetActive(false);
            return go;
        }
    }
}
