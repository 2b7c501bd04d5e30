/*
 * Declares the moving-object event delegate, a flags enum of enabled actions and an event type
 * enum.
 */
using System;
using UnityEngine;

public delegate void MovObjEventHandler(object sender, MovObjEventsArgs e);

[Flags]
public enum MovObjEnabledActions
{
    None = 0,

    Move = 1,
    SingleClick = 2,
    DubClick = 4,
    ClickAndDrag = 8,
	MultiTouch = 16,
    /// <summary>
    /// 31 equals 1+2+4+8+16, so every action bit is set.
    /// </summary>
    All = 31
}

public enum MovObjEventsType
{
    Click
}
