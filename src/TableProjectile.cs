/*
 * Projectile rows filled by TableMgr.Load from JSON; FindProjectile returns the first row in list
 * order with the given Index, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableProjectile : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public int Effect;
		public float Speed;
		public float LifeTime;
		public float DelayFrame;
	};
	
	public List<Param> m_list = new List<Param>();
	
	public Param FindProjectile(int index)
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
