/*
 * Declares the handler signature for events that carry BaseEventsArgs.
 */
using UnityEngine;
using System;

public delegate void BaseEventHandler(System.Object sender, BaseEventsArgs e);
