using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Level curves per grade; within a grade rows run by ascending Level and Exp.
/// </summary>
public class TableCharacterLevel : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public int Grade;
		public int Level;
		public int Exp;
	};
	
	public List<Param> m_list = new List<Param>();
	
	/// <summary>
	/// The highest level of that grade whose Exp is reached; 1 when none is.
	/// </summary>
	public int GetExp2Level(int exp, int grade)
	{
		int level = 1;
		foreach (Param param in m_list)
		{
			if (param.Grade == grade && param.Exp <= exp)
			{
				level = param.Level;
			}
		}
		return level;
	}
	
	public float GetRatioExp(int exp, int grade)
	{
		int level = GetExp2Level(exp, grade);
		int startExp = GetLevelExp(level, grade);
		int maxExp = GetLevelExp(level + 1, grade);
		// At the top level there is no next row, so the bar is full.
		if (maxExp <= startExp)
		{
			return 1.0f;
		}
		return (float)(exp - startExp) / (float)(maxExp - startExp);
	}
	
	public int GetLevelExp(int level, int grade)
	{
		foreach (Param param in m_list)
		{
			if (param.Grade == grade && param.Level == level)
			{
				return param.Exp;
			}
		}
		return 0;
	}
}
