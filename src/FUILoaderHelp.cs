/*
 * Builds the "ihelp" guide around a given in-game help button. The one-argument LoadFUI always
 * returns null, so Awake and InitFUI build nothing here and callers must use the two-argument
 * form.
 */
using System;
using UnityEngine;

public class FUILoaderHelp : FUILoader
{
    public override FUI LoadFUI(string fuiName)
    {
        return null;
    }
    public FUI LoadFUI(string fuiName, ButtonIngameHelp buttonHelp)
    {
        if (isDebug)
        {
            return null;
        }

        if (!ProgressUtil.Instance.IsFUICompleted(fuiName))
        {
            FUIStage[] fuiStages = null;

            if ("ihelp".Equals(fuiName))
            {
                FUIStage stage0 = new FUIStage();
                GameObject goHelp = buttonHelp.gameObject;
                // The button is unlocked and made free as soon as the guide is built, before it is
                // shown.
                buttonHelp.freeToUse = true;
                buttonHelp.IsLocked = false;
                stage0.fuiObjects = new FUIObject[] 
                {
                    new FUIObject2D(goHelp),
                    new FUIObject3DText(FindObjectByName("fui_text"), _GetDefaultFUITextPosition(), Language.Get("level.help", "FUI_2"))
                };
                stage0.fuiAction = new FUIActionButton(goHelp);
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

    private Vector3 _GetDefaultFUITextPosition()
    {
        // Fixed world position for the guide's text label.
        return new Vector3(-7, 15, -1);
    }
}
