/*
 * Camera shake settings filled by TableMgr.Load from JSON; FindCamFx scans the rows in list order
 * and returns the first one with the given Index, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableCameraFx : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public eCamFxShakeDirection Direction;
		public float LifeTime;
		public float RadiusMax;
	};
	
	public List<Param> m_list = new List<Param>();
	
	public Param FindCamFx(int index)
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
