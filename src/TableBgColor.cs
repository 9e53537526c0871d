/*
 * Index and Path rows filled by TableMgr.Load from JSON; no lookup method is defined here.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableBgColor : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public string Path;
	};
	
	public List<Param> m_list = new List<Param>();
}
