/*
 * Holds stage rows, each tagged with a world index and a stage index. Lookups scan the list in
 * order and return the first match, or null if there is none.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableWorld : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public int WorldIndex;
		public int StageIndex;
		public int Bgm;		
		public int ResultGold;
		public int ResultExp;
		public string SpawnName;
		public string Boss;
	};
	
	public List<Param> m_list = new List<Param>();
	
	public int GetWorldCount()
	{
		// The result is the largest WorldIndex, not a count of rows, so worlds 1, 2 and 3 give 3;
		// an empty list gives 0.
		int count = 0;
		foreach (Param param in m_list)
		{
			if (param.WorldIndex > count)
			{
				count = param.WorldIndex;
			}
		}
	
		return count;
	}
	
	public Param FindWorld(int worldID)
	{
		foreach (Param param in m_list)
		{
			if (param.WorldIndex == worldID)
			{
				return param;
			}
		}
		
		return null;
	}
	
	public Param FindZone(int worldID, int zoneID)
	{
		foreach (Param param in m_list)
		{
			if (param.WorldIndex == worldID && param.StageIndex == zoneID)
			{
				return param;
			}
		}
		
		return null;
	}
	
	
}
