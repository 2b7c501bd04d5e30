/*
 * Declares signatures for button, cat action, drag, clip and stage events.
 */
using UnityEngine;

public delegate void ButtonEventHandler(object sender, ButtonEventsArgs e);

public delegate void CatActionEventHandler(CatAction sender, CatActionEventsArgs eventArgs);

/// <summary>
/// The check delegates return a bool to their caller, unlike the void handlers.
/// </summary>
public delegate bool CheckComplete(object source, ButtonEventsArgs e);

public delegate bool CheckCompleteSimple(object sender, BaseEventsArgs e);

public delegate void ClipStateChangeDelegate(bool isPlaying, float lenght);

public delegate void DelegateEnterStage(object source, BaseEventsArgs e);

public delegate void DragEventHandler(object sender, DragEventsArgs e);
