/*
 * Item rows filled by TableMgr.Load from JSON; FindItem is a linear lookup by Index.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableItem : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public string Name;
		public string NameEng;
		public eItemGroup Group;
		public int Grade;
		public int Atk;
		public int Def;
		public int EnchantMax;
		public int SellPrice;
		public string IconPath;
		public string Icon;
	};
	
	public List<Param> m_list = new List<Param>();
	
	/// <summary>
	/// The first row with that Index wins, so a duplicate Index hides later rows; null when no row
	/// matches.
	/// </summary>
	public Param FindItem(int index)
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
