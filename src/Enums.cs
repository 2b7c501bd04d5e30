/*
 * Declares the game's enumerations for cat items, attach points, movement, touch colliders, drag
 * outcomes, discounts, label styles and request headers. Every enum gives each member an explicit
 * value and has a member at zero, which an unset field holds.
 */
using UnityEngine;

public enum BasketStageCode {
	None				=	0,
	Move				=	1,
	Jump				=	2,
	Sleep				=	3
}

public enum CatItemType {
	CatModel		=	0,
	CatSkin			=	1,
	CatAccessory	=	2
}

public enum CatAttachPointType {
	None			=	0,
	Hat				=	1,
	Glasses			=	2,
	Back			=	3,
	Neck			=	4,
	Boots			=	5,
	Beard			=	6,
	Tail			=	7,
}

public enum CatAttachPointSubType {
	None			=	0,
	Wings			=	1,
	Belt			=	2,
}

public enum CatGender {
	Male	=	0,
	Female	=	1
}

public enum CatMoveMode {
	Walk		=	0,
	Run			=	1,
	Teleport	=	2
}

public enum CatTouchColliderType {
	Tail		=	0,
	Back		=	1,
	Paw			=	2,
	Common		=	3,
	/// <summary>
	/// TailBack comes before ClickOnly but is 5, so casting 4 gives ClickOnly.
	/// </summary>
	TailBack	=	5,
	ClickOnly	=	4
}

public enum DiscountUsageType {
	None 			=	0,
	RandomCatItem	=	1,
	Stars			=	2
}

public enum DragEventsType {
	SuccessPlacing		=	0,
	UnsuccessPlacing	=	1,
	Follow				=	2
}

public enum FriendsItemStatus {
	None			=	0,
	Bought			=	1,
	FriendHelped	=	2
}

public enum GUILabelStyle {
	None			=	0,
	Orange			=	1,
	Default			=	2,
	Green			=	3,
	Disabled		=	4,
	Blue			=	5,
	Pink			=	6,
	WithoutOutline	=	7,
	FUIText			=	8,
	Purple			=	9,
	RedDiscount		=	10,
	FillYellow		=	11,
	RedShop			=	12,
	HallFloor		=	13,
	Screenshot		=	14,
}

public enum HeadersType {
	Empty		=	0,
	Cookies		=	1,
	XGameKey	=	2,
	Full		=	3
}
