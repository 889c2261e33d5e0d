/*
 * Holds the data for one battle guide step: the handler to point at, its event id, the gesture
 * type and the dialog text key.
 */
using System;

[Serializable]
public class TBGuideItem
{
	public BattleGuideHandler handler;

	public int eventId;

	public GuideTouchType touchType;

	public string languageKey = string.Empty;
}
