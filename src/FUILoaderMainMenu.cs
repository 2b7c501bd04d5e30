/*
 * Loads the rating tutorial only when the base loader has none active, the player is logged in,
 * ProgressUtil.GetCompleted(1) is at least 5, and the main menu window is active.
 */
using UnityEngine;

public class FUILoaderMainMenu : FUILoader
{
    public override void LoadFUI()
    {
        base.LoadFUI();

        if (!IsFUILoaded() && SocialMain.Instance.IsLoggedIn() && ProgressUtil.Instance.GetCompleted(1) >= 5)
        {
            MainMenu mainMenu = GUIManager.Instance.GetWindow("MainMenu") as MainMenu;
            if (mainMenu != null && NGUITools.GetActive(mainMenu))
            {
                _currentFUI = LoadFUI("rating_m");
            }
        }
    }
}
