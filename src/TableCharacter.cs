/*
 * Hero base stats and asset names, filled by TableMgr.Load; UnitManager looks rows up by Index to
 * build hero units and compute their stats.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableCharacter : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public string HeroID;
		public string Name;
		public string NameEng;
		public int Grade;
		public int Hp;
		public int Atk;
		public int Def;
		public int CriRate;
		public float AttackCoolTime;
		public int Price;
		public int SellPrice;
		public string IconPath;
		public string Icon;
		public string Prefab;
	};
	
	public List<Param> m_list = new List<Param>();
	
	/// <summary>
	/// The first match in list order wins; null for an unknown Index.
	/// </summary>
	public Param FindUnit(int index)
	{
		foreach (Param param in m_list)
		{
			if (param.Index == index)
			{
				return param;
			}
		}
		return null;
	}
}
