/*
 * Runs the "ach" guide each time the component is enabled rather than from Awake, since its empty
 * LoadFUI() override leaves fuiName unused and Instance unset. The single stage highlights this
 * object and completes through the button referenced by the FUIReferer on it.
 */
using System;
using UnityEngine;

public class FUILoaderAchieving : FUILoader
{
    void OnEnable()
    {
        FUI fui = LoadFUI("ach");
        if (fui != null)
        {
            // The guide is local and never stored in _currentFUI, so IsFUILoaded and DestroyAll do
            // not see it.
            fui.Init();
        }
    }
    public override void LoadFUI()
    {
    }

    public override FUI LoadFUI(string fuiName)
    {
        if (isDebug)
        {
            return null;
        }

        if (!ProgressUtil.Instance.IsFUICompleted(fuiName))
        {
            FUIStage[] fuiStages = null;

            if ("ach".Equals(fuiName))
            {
                FUIStage stage0 = new FUIStage();
                stage0.fuiObjects = new FUIObject[]
                {
                    new FUIObject2D(gameObject)
                };
                stage0.fuiAction = new FUIActionButton(GetComponent<FUIReferer>().fuiButton.gameObject);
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
