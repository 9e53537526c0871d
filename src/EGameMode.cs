/*
 * Lists the two game modes, dungeon as 0 and arena as 1.
 */
using UnityEngine;

public enum EGameMode {
	GameMode_Dungeon = 0,
	GameMode_Arena,
}
