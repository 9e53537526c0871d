/*
 * Holds sound entries and finds one by exact, case-sensitive name; the first match wins, and no
 * match gives null.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableSound : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public string Name;
		public eSoundType Type;
		public string Path;	
		public string File;
	};
	
	public List<Param> m_list = new List<Param>();
	
	public Param FindSound(string name)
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
