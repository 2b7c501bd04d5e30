/*
 * Names achievement kinds with fixed numbers; None is zero, the default.
 */
using UnityEngine;

public enum AchievementType {
	None			=	0,
	Collector		=	1,
	LoverOfCats		=	2,
	Friendly		=	3,
	Inventor		=	4,
	Winner			=	5,
	Champion		=	6,
	Recordsman		=	7,
	Polyglot		=	8,
}
