using UnityEngine;

/// <summary>
/// The main menu's side of the shop: which menu cat is being customized, and the menu cat of a
/// model (a locked cat's object is inactive, so it is looked up among the scene's registered cats).
/// </summary>
public class MainMenuCustomizeController : MonoBehaviour
{
    public CatControllerNew SelectedCat { get; private set; }

    /// <summary>
    /// Shows the menu cats that the player owns (the free cat always), dressed as saved, and hides the others.
    /// </summary>
    void Start()
    {
        MainMenuCatsController catsController = BaseSceneCatsController.Current as MainMenuCatsController;
        foreach (CatControllerNew cat in catsController.Cats)
        {
            catsController.Unlock(cat, CatCustomizationKit.Instance.GetItemByNameKey(cat.Customizer.catModelKey).Selectable());
        }
    }

    public void SelectCat(CatControllerNew cat)
    {
        SelectedCat = cat;
    }

    /// <summary>
    /// Null when no menu cat has that model key.
    /// </summary>
    public CatControllerNew GetMMCatByKey(string key)
    {
        foreach (CatInteractiveObject interactiveObject in BaseSceneCatsController.Current.GetAllInteractiveObjects())
        {
            CatControllerNew cat = interactiveObject as CatControllerNew;
            if (cat != null && key.Equals(cat.Customizer.catModelKey))
            {
                return cat;
            }
        }

        return null;
    }
}
