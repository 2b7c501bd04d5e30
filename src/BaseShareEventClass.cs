/*
 * Base for share events: a title, a text and an optional icon sprite name, which is null by
 * default.
 */
using UnityEngine;

public abstract class BaseShareEventClass {

	public abstract string GetShareTitle();

	public abstract string GetShareText();

	public virtual string GetShareIconSpriteName() {
		return null;
	}

}
