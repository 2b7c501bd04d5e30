/*
 * Supplies the hall scene's single-stage guides "hall" and "bonus_dance", with the same debug and
 * completion checks as the base loader. Parts that depend on scene state are set in OnEnterStage
 * handlers, so they are resolved when the stage starts and not when the guide is built.
 */
using System;
using UnityEngine;

public class FUILoaderHall : FUILoader
{	
	public override FUI LoadFUI(string fuiName)
    {
        if (isDebug)
        {
            return null;
        }
		
        if (!ProgressUtil.Instance.IsFUICompleted(fuiName))
        {
            FUIStage[] fuiStages = null;

            if ("hall".Equals(fuiName))
            {
                FUIStage stage0 = new FUIStage();
                DragHallVertical dragHallVertical = GameObject.FindObjectOfType<DragHallVertical>();
                // Dragging is turned off as soon as the guide is built, before the stage starts,
                // and nothing here turns it back on.
                dragHallVertical.enabledDrag = false;
                HallSceneScript hallScript = GameObject.FindObjectOfType<HallSceneScript>();
                // The action is tied to the hall script and level 1,1's ID; its target object
                // stays null until the stage is entered.
                stage0.fuiAction = new FUIActionSimple(null, hallScript, new Level(1,1).ID);
                stage0.disableInterScripts = false;
                stage0.OnEnterStage += delegate(object sender, BaseEventsArgs e)
                {
                    HallFloor hallFloor = hallScript.floors[0];
                    HallDoor hallDoor = hallFloor[0];
                    // On entry the action targets the first door of the first floor.
                    stage0.fuiAction.gameObject = hallDoor.gameObject;
                };
                stage0.fuiObjects = new FUIObject[]
                {
                    new FUIObject 
                    { 
                        gameObject = FindObjectByName("arrow")
                    }
                };
                fuiStages = new FUIStage[] { stage0 };
            }

            if ("bonus_dance".Equals(fuiName))
            {
                FUIStage stage0 = new FUIStage();
                GameObject goFUI = FindObjectByName("FUI-Hall");
                stage0.OnEnterStage += delegate(object sender, BaseEventsArgs args)
                {
                    NGUITools.SetActive(goFUI, true);
                    // The alone text is used only when exactly one cat model is selectable.
                    bool isAlone = CatCustomizationKit.Instance.CatModelsList.FindAll(x => CatCustomizationKit.Instance.GetItemByNameKey(x).Selectable()).Count == 1;
                    string text = Language.Get(isAlone ? "bonus.dancing_cats.alone" : "bonus.dancing_cats", "FUI_2");
                    goFUI.GetComponentInChildren<UILabel>().SetLocalizedText(text);
                    // The button action is created only on entry, so fuiAction is null until then.
                    stage0.fuiAction = new FUIActionButton(goFUI.GetComponentInChildren<ButtonBase>().gameObject);
                };
                stage0.OnExitStage += delegate(object sender, BaseEventsArgs args)
                {
                    NGUITools.SetActive(goFUI, false);
                };
                fuiStages = new FUIStage[] { stage0 };
            }

            if ((fuiStages != null) && (fuiStages.Length > 0))
            {
                FUI resultedFUI = new FUI(fuiStages);
                resultedFUI.Name = fuiName;
                return resultedFUI;
            }
        }

        return null;
    }	
}
