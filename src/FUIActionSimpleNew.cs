/*
 * Completes its stage when a named event fires on the MBSimpleEventGenerator: Init subscribes
 * OnEvent, Destroy unsubscribes it, and OnEvent calls stage.OnComplete unless the optional
 * IsComplete check returns false.
 */
using UnityEngine;
using System;

public class FUIActionSimpleNew : FUIAction
{
    private MBSimpleEventGenerator _eventGenerator;
    private string _eventName;

    /// <summary>
    /// Optional gate; if left null, every event completes the stage.
    /// </summary>
    public Func<bool> IsComplete;

    public FUIActionSimpleNew(GameObject gameObject, MBSimpleEventGenerator eventHandler, string eventName)
    {
        this.gameObject = gameObject;
        _eventGenerator = eventHandler;
        _eventName = eventName;
    }

    public override void Init()
    {
        _eventGenerator.Subscribe(_eventName, OnEvent);
    }

    public override void Destroy()
    {
        _eventGenerator.Unsubscribe(_eventName, OnEvent);
    }


    public void OnEvent()
    {
        if (IsComplete == null || IsComplete())
        {
            stage.OnComplete();
        }
    }
}
