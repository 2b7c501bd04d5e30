// The achievements window, the rating window and the achievement notification panels, for the
// player's prefab registry. Art is blank: each sprite draws from an empty atlas.
using UnityEngine;

namespace Player
{
    public static class AchievementPrefabs
    {
        /// <summary>The rating window that the menu's rating button opens (the code names no path for it).</summary>
        public const string RatingWindow = "GUI/Popups/PopupRating";

        public static void Register()
        {
            Engine.RegisterPrefab(GUIConst.POPUP_ACHIEVING_WINDOW_NAME, AchievingWindow);
            Engine.RegisterPrefab(RatingWindow, Rating);
        }

        /// <summary>The achievements window: AchievementView pages through one row per achievement, with the
        /// pagers and the close button. The view's own ButtonBase is the one that a tapped present clicks before
        /// the shop opens at that present; the shop's close shows this window again.</summary>
        static GameObject AchievingWindow()
        {
            var go = new GameObject("AchievingWindow", typeof(UIPanel));
            var list = Ui.Child(go, "AchievementList", typeof(UIPanel));
            list.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Horizontal;
            var grid = Ui.Child(list, "Grid").AddComponent<UIGrid>();
            grid.cellWidth = 600f;
            var view = list.AddComponent<AchievementView>();
            view.prefabItem = Engine.Asset(Row);
            view.rows = new AchievementUI[0];
            view.buttonsPaging = new[] { OptionsPrefabs.Pager(go, "AchievementPrev", list, -1, -250), OptionsPrefabs.Pager(go, "AchievementNext", list, 1, 250) };
            Ui.Set(list.AddComponent<ButtonBase>(), "sLevelLoad", "", "hideObjects", new[] { go });

            return OptionsPrefabs.Window(go);
        }

        /// <summary>One achievement: icon, level, title, description, the progress bar with its thumb, the level-up
        /// animation, and per level its threshold and its present.</summary>
        static GameObject Row()
        {
            var go = new GameObject("AchievementRow");
            var row = go.AddComponent<AchievementUI>();
            row.spriteIcon = Sprite(go, "Icon", "icon_base");
            row.labelLevel = Ui.Label(go, "Level", "0");
            row.labelTitle = Ui.Label(go, "Title", "");
            row.labelDescription = Ui.Label(go, "Description", "");
            row.progressBar = Ui.Child(go, "Progress").AddComponent<UIProgressBar>();
            row.thumbTransform = Ui.Child(row.progressBar.gameObject, "Thumb").transform;
            row.lvlSpriteAnimation = Animated(go, "LevelAnimation");
            row.achievementItems = new AchievementPresentItemUI[Achievement.MAX_LEVEL];
            // The catalogue's sprites, blank, so a present shows which item it is.
            var items = new GameObject("ItemsAtlas").AddComponent<UIAtlas>();
            foreach (var item in CatCustomizationKit.Instance)
                items.spriteList.Add(new UISpriteData(item.Value.GetSpriteName(), 100, 100));
            row.achievementValues = new UILabel[Achievement.MAX_LEVEL];
            for (int i = 0; i < Achievement.MAX_LEVEL; i++)
            {
                row.achievementValues[i] = Ui.Label(go, "Value" + (i + 1), "");
                row.achievementItems[i] = Present(go, "Present" + (i + 1), -150 + 150 * i, items);
            }
            return go;
        }

        /// <summary>A present: its button, the item's sprite, the lock with its label and animation, and the
        /// unlock effect.</summary>
        static AchievementPresentItemUI Present(GameObject row, string name, float x, UIAtlas items)
        {
            var button = MenuScene.Button<ButtonBase>(row, name);
            button.transform.localPosition = new Vector3(x, -100, 0);
            var present = button.gameObject.AddComponent<AchievementPresentItemUI>();
            present.mainButton = button;
            present.itemSprite = Ui.Sprite(button.gameObject, "Item", "");
            present.itemSprite.atlas = items;
            present.lockSprite = Sprite(button.gameObject, "Lock", "lock");
            present.labelLocked = Ui.Label(button.gameObject, "Locked", "locked");
            present.lockSpriteAnim = Animated(button.gameObject, "LockAnimation");
            present.animationUnlock = Ui.Child(button.gameObject, "UnlockAnimation").AddComponent<Animation>();
            present.animationUnlock.gameObject.SetActive(false);
            return present;
        }

        /// <summary>The rating window: the total leaderboard in three lists (top, friends, the player's own
        /// entry), each with its selection sprite, and the close button.</summary>
        static GameObject Rating()
        {
            var go = new GameObject("PopupRating", typeof(UIPanel));
            var rating = Ui.Child(go, "RatingList", typeof(UIDragScrollView)).AddComponent<RatingListWithScroll>();
            var row = Engine.Asset(RatingRowPrefab);
            rating.ratingAll = RatingList(rating.gameObject, "RatingAll", row);
            rating.ratingFriend = RatingList(rating.gameObject, "RatingFriends", row);
            rating.ratingMe = RatingList(rating.gameObject, "RatingMe", row);

            return OptionsPrefabs.Window(go);
        }

        static RatingScrollView RatingList(GameObject parent, string name, GameObject row)
        {
            var go = Ui.Child(parent, name, typeof(UIPanel));
            go.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
            var grid = Ui.Child(go, "Grid").AddComponent<UIGrid>();
            grid.arrangement = UIGrid.Arrangement.Vertical;
            grid.cellHeight = 40f;
            grid.sorted = true;
            var list = go.AddComponent<RatingScrollView>();
            list.rows = new RatingRow[0];
            list.goRatingRowPrefab = row;
            list.spriteSelect = Ui.Sprite(parent, name + "Tab", "tab_select");
            return list;
        }

        /// <summary>A leaderboard row: rank, name, score, stars and the avatar.</summary>
        static GameObject RatingRowPrefab()
        {
            var go = new GameObject("RatingRow");
            var row = go.AddComponent<RatingRow>();
            row.number = Ui.Label(go, "Number", "");
            row.name2 = Ui.Label(go, "Name", "");
            row.score = Ui.Label(go, "Score", "");
            row.stars = Ui.Label(go, "Stars", "");
            row.avatar = Ui.Child(go, "Avatar").AddComponent<UITexture>();
            return go;
        }

        /// <summary>The panel that shows the round's shares one at a time (reached achievements, a new best score,
        /// an opened room): its text and icon, the next and share buttons and the login button that stands for
        /// sharing while signed out. The end-round menu names it (ButtonBase.achNotificationPanel).</summary>
        public static AchievementNotificationPanel NotificationPanel()
        {
            return Engine.Asset(() =>
            {
                var go = new GameObject("AchievementNotificationPanel", typeof(UIPanel));
                var panel = go.AddComponent<AchievementNotificationPanel>();
                panel.label = Ui.Label(go, "NotificationText", "");
                panel.sprite = Sprite(go, "NotificationIcon", "notif_icon_base");
                panel.hideObjects = new GameObject[0];
                panel.achievementReachedSound = Prefabs.Clip("achievement_reached");
                Ui.Set(MenuScene.Button<ButtonNextNotification>(go, "Button Next"), "achievementNotificationPanel", panel);
                panel.buttonShare = Ui.Set(MenuScene.Button<ButtonNextNotification>(go, "Button Share"),
                    "achievementNotificationPanel", panel, "share", true).gameObject;
                panel.buttonLogin = Ui.Button(go, "Button Login");
                go.SetActive(false);
                return panel;
            });
        }

        /// <summary>The "achievement soon" notice among the end-round panels (ButtonBase.notificationPanels):
        /// its text and the yes/no labels; its button closes it.</summary>
        public static AchievementSoonNotification SoonNotification()
        {
            return Engine.Asset(() =>
            {
                var go = new GameObject("AchievementSoonNotification", typeof(UIPanel));
                var panel = go.AddComponent<AchievementSoonNotification>();
                panel.label = Ui.Label(go, "SoonText", "");
                panel.labelYes = Ui.Label(go, "LabelYes", "");
                panel.labelNo = Ui.Label(go, "LabelNo", "");
                panel.hideObjects = new GameObject[0];
                MenuScene.Button<ButtonBase>(go, "Button Yes", "goEventReciever", go, "sMethodName", "HideNotification");
                go.SetActive(false);
                return panel;
            });
        }

        /// <summary>A sprite of the blank atlas, so the scripts' atlas look-ups answer "no such sprite".</summary>
        static UISprite Sprite(GameObject parent, string name, string spriteName)
        {
            var sprite = Ui.Sprite(parent, name, spriteName);
            sprite.atlas = Engine.Asset(() => new GameObject("Atlas").AddComponent<UIAtlas>());
            return sprite;
        }

        /// <summary>An inactive sprite animation, which the scripts start when it plays.</summary>
        static UISpriteAnimation Animated(GameObject parent, string name)
        {
            var animation = Sprite(parent, name, "").gameObject.AddComponent<UISpriteAnimation>();
            animation.gameObject.SetActive(false);
            return animation;
        }
    }
}
