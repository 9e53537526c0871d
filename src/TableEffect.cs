/*
 * Effect rows filled by TableMgr.Load from JSON; FindEffect returns the first row in list order
 * with the given Index, or null when no row has it.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableEffect : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public string Path;
		public string File;
		public float LifeTime;
		public float DelayFrame;
	};
	
	public List<Param> m_list = new List<Param>();
	
	public Param FindEffect(int index)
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
