/*
 * Base class for cat behaviours. Subclasses supply Update and IsCompleted. Enter sets the
 * character controller's enabled state and raises the enter event through ActionEvent, and Exit
 * raises the exit event, so overrides call the base to keep those events.
 */
using UnityEngine;

/// <summary>
/// Default behaviour identifier containing interruption, default actions: Update, Exit, Interrupt, Complettion
/// </summary>
public abstract class CatAction
{
	public CatAction (CatControllerNew cat, bool disableCharController = false, bool notInterruptible = false)
	{	
		Cat = cat;
		this.disableCharController = disableCharController;
		NotInterruptible = notInterruptible;
	}

    public event CatActionEventHandler ActionEvent;
	
	public CatControllerNew Cat { get; private set; }
	
	public bool NotInterruptible { get; set; }
	
    public const string EVENT_KEY_ENTER = "enter";
    public const string EVENT_KEY_EXIT = "exit";
    public const string EVENT_KEY_HIT = "hit";
    public const string EVENT_KEY_ATTRACT_TO_TRENDY = "attract_to_trendy";

	public bool disableCharController;

	/// <summary>
	/// A world point in the space of the cat's parent, where the actions place the cat.
	/// </summary>
	protected static Vector3 _LocalPoint(CatControllerNew cat, Vector3 worldPoint)
	{
		// With no parent, the world point is returned unchanged.
		return cat.transform.parent != null ? cat.transform.parent.InverseTransformPoint(worldPoint) : worldPoint;
	}

    public virtual void Enter() 
	{
		// Turns the controller off when disableCharController is set and back on otherwise, so
		// each Enter sets the state and does not keep what an earlier action left.
		Cat.charController.enabled = !disableCharController;
        InvokeActionEvent(new CatActionEventsArgs(EVENT_KEY_ENTER));
	}

    public virtual bool IsInterruprible() 
	{
		return !NotInterruptible;
	}
	
    public virtual void Interrupt() 
	{
		if (NotInterruptible)
			return;
	}

    public abstract void Update();

    public virtual void Exit() 
	{
        InvokeActionEvent(new CatActionEventsArgs(EVENT_KEY_EXIT));
	}

    /// <summary>
    /// Raises ActionEvent with this action as sender, and does nothing when no handler is attached.
    /// </summary>
    protected void InvokeActionEvent(CatActionEventsArgs args)
    {
        if (ActionEvent != null)
            ActionEvent(this, args);
    }

    public abstract bool IsCompleted();
}

public class CatActionEventsArgs : BaseEventsArgs
{
    public CatActionEventsArgs() {}

    public CatActionEventsArgs(string eventName)
        : base(eventName)
    {
    }
}
