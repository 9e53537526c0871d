/*
 * Lists the two arena tabs, All as 0 and Friend as 1.
 */
using UnityEngine;

public enum EArenaTab {
	All = 0,
	Friend,
}
