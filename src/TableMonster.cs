/*
 * Monster stats and asset names keyed by Name, filled by TableMgr.Load; UnitManager.SpawnMonster
 * builds a unit from a row's Prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableMonster : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public string Name;
		public string Character;
		public int Level;
		public int Hp;
		public int Atk;
		public int Def;
		public int CriRate;
		public float AttackCoolTime;
		public string IconPath;
		public string Icon;
		public string Prefab;
	};
	
	public List<Param> m_list = new List<Param>();
	
	/// <summary>
	/// The comparison is exact and case-sensitive; the first match wins, and the result is null
	/// when no row matches.
	/// </summary>
	public Param FindUnit(string name)
	{
		foreach (Param param in m_list)
		{
			if (param.Name.Equals(name))
			{
				return param;
			}
		}
		return null;
	}
}
