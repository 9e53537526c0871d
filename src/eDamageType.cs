/*
 * Lists damage kinds, normal as 0 and critical as 1.
 */
using UnityEngine;

public enum eDamageType {
	DAMAGETYPE_NORMAL = 0,
	DAMAGETYPE_CRITICAL = 1,
}
