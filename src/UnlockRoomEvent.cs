/*
 * Share event for an unlocked room, with title and text keys built from the room number.
 */
using UnityEngine;

public class UnlockRoomEvent : BaseShareEventClass {

	public UnlockRoomEvent(int roomNum) {
		RoomNum = roomNum;
	}

	public int RoomNum { get; private set; }

	public override string GetShareTitle() {
		return string.Format(Language.Get("unlock_new_room." + RoomNum, "Social"));
	}

	public override string GetShareText() {
		return string.Format(Language.Get("unlock_new_room." + RoomNum + ".text", "Social"));
	}

	public override string GetShareIconSpriteName() {
		return "notif_icon_player";
	}

}
