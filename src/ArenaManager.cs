/*
 * Declares arena delegates for connect events and text-plus-error callbacks, and numbers social
 * providers.
 */
using UnityEngine;
using System;


public delegate void ArenaConnectEventHandler(object sender, EventArgs e);
public delegate void ArenaCallback(string text, string error);


public enum ArenaSocialProvider{
	None = 0,
	Facebook = 1,
	Vkontakte = 2,
	GooglePlus = 3
}
