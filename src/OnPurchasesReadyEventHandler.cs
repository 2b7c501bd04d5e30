/*
 * Declares a standard sender-and-EventArgs handler type for the purchases-ready notification.
 */
using System;

public delegate void OnPurchasesReadyEventHandler( object sender, EventArgs e );
