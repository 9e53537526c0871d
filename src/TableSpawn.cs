/*
 * Holds spawn rows, each with a name, a round and up to five monster entries as strings; it has no
 * lookup methods.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableSpawn : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public string Name;
		public int Round;
		public string Monster;
		public string Monster2;
		public string Monster3;		
		public string Monster4;
		public string Monster5;
	};
	
	public List<Param> m_list = new List<Param>();
	
}
