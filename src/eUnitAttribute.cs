/*
 * Lists five unit elements, from fire at 0 to dark at 4.
 */
using UnityEngine;

public enum eUnitAttribute {
	UnitAttribute_Fire = 0,
	UnitAttribute_Water,
	UnitAttribute_Tree,
	UnitAttribute_Light,
	UnitAttribute_Dark,
}
