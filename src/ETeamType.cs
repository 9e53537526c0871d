/*
 * Lists team kinds: all as 0, dungeon as 1 and PvP as 2.
 */
using UnityEngine;

public enum ETeamType {
	TeamType_All = 0,
	TeamType_Dungeon,
	TeamType_Pvp,
}
