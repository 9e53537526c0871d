/*
 * Holds text rows keyed by a string, with one column per language; GetData returns the first row
 * whose key matches exactly, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableString : ScriptableObject 
{
	
	public enum ELauange
	{
		KOREAN,
		ENGLISH,
		JAPAN
	};
	
	[System.Serializable]
	public class Param
	{
		public string key;
		public string korean;
		public string engrlish;
		public string japan;
	};
	
	public List<Param> m_list = new List<Param>();
	
	
	public Param GetData(string key)
	{
		foreach (Param param in m_list)
		{
			if (param.key.Equals(key))
			{
				return param;
			}
		}
		
		return null;
	}
	
}
