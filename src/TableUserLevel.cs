/*
 * Maps total experience to a level and to a progress ratio within that level. Rows are read as
 * ascending thresholds, so a row owns every exp from its own Exp up to the next row's Exp. The
 * last row owns everything at or above its Exp.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableUserLevel : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public int Level;
		public int Exp;	
	};
	
	public List<Param> m_list = new List<Param>();
	
	
	public int GetExp2Level(int exp)
	{
		for (int i = 0; i < m_list.Count; i++)
		{
			if (i >= m_list.Count-1)
			{
				break;
			}
			
			Param param = m_list[i];
			
			// With rows (1,0), (2,100) and (3,250), an exp of 150 falls in the range from 100 up
			// to 250 and gives level 2.
			if (param.Exp <= exp && exp < m_list[i+1].Exp)
			{
				return param.Level;				
			}
		}
		
		Param lastParam = m_list[m_list.Count-1];
		if (exp >= lastParam.Exp)
		{
			return lastParam.Level;
		}
		// With ascending rows, this is reached only when exp is below the first row's threshold.
		return 1;
	}
	
	
	//경험치 비율
	public float GetRatioExp(int exp)
	{
		int startExp = 0;
		int maxExp = 0;
		for (int i = 0; i < m_list.Count; i++)
		{
			if (i >= m_list.Count-1)
			{
				break;
			}
			
			Param param = m_list[i];
			if (param.Exp <= exp && exp < m_list[i+1].Exp)
			{
				startExp = param.Exp;
				maxExp = m_list[i+1].Exp;
				break;
			}
		}
		
		Param lastParam = m_list[m_list.Count-1];
		// At max level start and max are equal, and the bar is full.
		if (exp >= lastParam.Exp)
		{
			startExp = lastParam.Exp;
			maxExp = lastParam.Exp;
		}
		
		int realpoint = exp - startExp;
		int realMax = maxExp - startExp;
		if (realMax <= 0)
		{
			return 1.0f;
		}
		
		// With the rows above, an exp of 150 gives (150-100)/(250-100) = 0.33.
		return ((float)realpoint / (float)realMax);
	}
	
	//. 레벨에 해당한 경험치
	public int GetLevelExp(int level)
	{
		for (int i = 0; i < m_list.Count; i++)
		{
			if (m_list[i].Level == level)
			{
				// The first row with a matching level wins; an unknown level gives 0.
				return m_list[i].Exp;
			}
		}
		
		return 0;
	}
	
}
