using UnityEngine;
using System.Collections.Generic;


public delegate void ExternalJSCallback(string name, object data);

/// <summary>
/// Unknown is 0, so an uninitialized status reads as Unknown.
/// </summary>
public enum GiftStatus {
	Unknown = 0,
	Open = 1,
	Ask = 2,
	All = 3
}

public delegate void GetInventoryDelegate(Dictionary<string, object> result);
