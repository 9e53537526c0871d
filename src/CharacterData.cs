/*
 * Declares eClassType, numbered from 0 with CLASSTYPE_COMMON, and CharacterData, a value struct
 * holding one character's skills, cool time, sell price and asset names.
 */
using UnityEngine;
using System;

public enum eClassType{
	CLASSTYPE_COMMON = 0,
	CLASSTYPE_ATTACK,
	CLASSTYPE_DEFENSE,
	CLASSTYPE_MAGIC,
	CLASSTYPE_MEDIC,
	CLASSTYPE_COMPLEX,
};

public struct CharacterData {
	public int Index;
	public string Name;
	public float AttackCoolTime;
	public int LeaderSkill;
	public int SellPrice;
	public int Skill_1;
	public int Skill_2;
	public string IconPath;
	public string Icon;
	public string Prefab;
};
