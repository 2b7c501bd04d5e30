/*
 * One stage of an FUI sequence. Entering the stage locks most of the scene so that only its
 * fuiAction object stays usable; exiting undoes the lock. EnterStage stores the FUI, fires
 * OnEnterStage and inits the stage objects. It then disables buttons, drag items, cat interaction
 * scripts, the bed idle timer, cat dreaming and movable objects as its flags allow. ExitStage
 * restores these from the lists kept between the two calls and fires OnExitStage. OnComplete
 * advances the owning FUI, so EnterStage must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class FUIStage
{
    public bool disableButtonsAuto = true;
    public bool disableDrag = true;
    public bool disableMovObjs = true;
    public bool disableInterScripts = true;
    public bool disableCatDreaming = true;

    public FUIObject[] fuiObjects;

    [Space(10)]
    public FUIAction fuiAction;

    [Space(10)]
    public bool withoutExit;
    public bool disableResetSelected;
    public DelegateEnterStage OnEnterStage;
    public DelegateEnterStage OnExitStage;

    private FUI _fui;
    /// <summary>
    /// Buttons switched off by this stage, both from AddDisabledButton and found automatically;
    /// ExitStage re-enables exactly these.
    /// </summary>
    private List<ButtonBase> _disabledButtons = new List<ButtonBase>();
    /// <summary>
    /// Every movable object seen on enter; on exit all of them, including the fuiAction one, are
    /// set back to All.
    /// </summary>
    private List<MovableObjectScript> _movObjs = new List<MovableObjectScript>();
    private List<CatInteractionScript> _interScripts = new List<CatInteractionScript>();
	
    /// <summary>
    /// Does nothing if the stage was never entered.
    /// </summary>
    public void DestroyFUI()
    {
        if (_fui != null)
        {
            _fui.Destroy();
        }
    }

    public void AddDisabledButton(ButtonBase button)
    {
        _disabledButtons.Add(button);
    }

	public void EnterStage(FUI fui)
	{
		_fui = fui;

		if(OnEnterStage != null)
			OnEnterStage(this, null);

		if(fuiObjects != null)
		foreach(FUIObject fuio in fuiObjects)
		{
			fuio.Init();
		}

		// Only buttons that are currently enabled are collected, so ones already off stay off
		// after exit; the fuiAction's own object is skipped.
		if(disableButtonsAuto)
		{
			ButtonBase[] buttons = GameObject.FindObjectsOfType<ButtonBase>();
			foreach(ButtonBase button in buttons)
			{
				if(button.IsEnabledByFUI && button.gameObject != fuiAction.gameObject)
					_disabledButtons.Add(button);
			}
		}

		// Buttons added earlier through AddDisabledButton are switched off here too.
		foreach(ButtonBase button in _disabledButtons)
		{
			button.IsEnabledByFUI = false;
		}

		DragContainer container = DragContainer.Instance;
		if(disableDrag && container != null)
		{
			// Every drag item except the fuiAction object is disabled; on exit all of them are
			// enabled, whatever their earlier state.
			foreach(GameObject drag in container.dragItems)
			{
				if(drag == fuiAction.gameObject)
					drag.GetComponent<DragItem>().IsEnabled = true;
				else
					drag.GetComponent<DragItem>().IsEnabled = false;
			}
		}

		if(disableInterScripts)
		{
			_interScripts = new List<CatInteractionScript>(GameObject.FindObjectsOfType<CatInteractionScript>());
			_interScripts.ForEach(x => x.disabled = true);
		}

		CatBed catBed = CatBed.Instance;
		if(catBed!=null)
		{
			catBed.DisablePlayerIdleTimer = true;
		}

		if(disableCatDreaming && RoomCatsController.CurrentR!=null)
		{
			RoomCatsController.CurrentR.disableDreaming = true;
		}

		// The stage reference is set before Init runs, after the locks above and before movable
		// objects are disabled.
		fuiAction.stage = this;
		fuiAction.Init();

		if(disableMovObjs)
		{
			MovableObjectScript[] movObjectsInFUI = (MovableObjectScript[])GameObject.FindObjectsOfType(typeof(MovableObjectScript));
			foreach(MovableObjectScript mov in movObjectsInFUI)
			{
				// Every movable object is recorded, but only those other than the fuiAction object
				// have their actions cleared.
				if(mov.gameObject != fuiAction.gameObject)
					mov.movObjEnabledActions = MovObjEnabledActions.None;
				_movObjs.Add(mov);
			}
		}
        
		if(disableResetSelected)
		{
			SelectManager.GetInstance().DisableResetSelected = true;
		}
	}

	public void ExitStage()
	{
		if(withoutExit)
			return;

		// The null check skips buttons destroyed while the stage was active.
		foreach(ButtonBase button in _disabledButtons)
		{
			if(button!=null)
				button.IsEnabledByFUI = true;
		}

		// The action and the stage objects are destroyed before the remaining locks are lifted.
		fuiAction.Destroy();

		if(fuiObjects != null)
		foreach(FUIObject fuio in fuiObjects)
		{
			fuio.Destroy();
		}

        DragContainer container = DragContainer.Instance;
        if (disableDrag && container != null)
        {
            foreach (GameObject drag in container.dragItems)
            {
                drag.GetComponent<DragItem>().IsEnabled = true;
            }
        }

		if(disableInterScripts)
		{
			_interScripts.ForEach(x => x.disabled = false);
		}

		CatBed catBed = CatBed.Instance;
		if(catBed!=null)
		{
			catBed.DisablePlayerIdleTimer = false;
		}

		if(disableCatDreaming && RoomCatsController.CurrentR!=null)
		{
			RoomCatsController.CurrentR.disableDreaming = false;
		}

		foreach(MovableObjectScript mov in _movObjs)
		{
			mov.movObjEnabledActions = MovObjEnabledActions.All;
		}
        
        if (disableResetSelected)
		{
			SelectManager.GetInstance().DisableResetSelected = false;
		}

		if(OnExitStage != null)
			OnExitStage(this, null);
	}

    /// <summary>
    /// _fui is only set in EnterStage, so this fails if called before it.
    /// </summary>
    public void OnComplete()
    {
        _fui.NextStage();
    }
}
