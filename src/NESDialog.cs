/*
 * On Awake, wires the help button to open the friends window. It picks the big or small window by
 * platform setting and then opens its FriendsList.
 */
using UnityEngine;

public class NESDialog : PopupDialog
{
    public UILabel labelStars;
    public ButtonUnlockNew unlockButton;
    public ButtonBase askHelpButton;

    private static ButtonEventHandler amb;

    private void Awake()
    {
        askHelpButton.ButtonAction += (sender, e) =>
        {
            var askFriendsPanel = GUIManager.Instance.GetWindow(ApplicationUtil.Instance.PlatformSettings.UseExtentedFriendsListForLevelUnlock() ? "AskFriendsBig": "AskFriends");
            GUIManager.Instance.ShowPanel(askFriendsPanel.gameObject);
            // OnOpen runs after ShowPanel, so the window is already shown when its list opens.
            askFriendsPanel.GetComponentInChildren<FriendsList>().OnOpen();
        };
    }
}
