using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Attack timing per unit and state. The Move/Back start and end values are animation frames;
/// CollisionStart and SoundStart are seconds.
/// </summary>
public class TableFsm : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public string Character;
		public string State;
		public Unit.EAttackType AttackType;
		public bool IsMove;
		public float MoveStart;
		public float MoveEnd;
		public float BackStart;
		public float BackEnd;
		public float MoveSpeed;
		public float BackSpeed;
		public float CollisionStart;
		public float SoundStart;
		public int Effect;
		public int Projectile;
		public int DamageEffect;
		public int DamageCameraFx;
		public string Sound;
		public string DamageSound;
	};
	
	public List<Param> m_list = new List<Param>();
	
	/// <summary>
	/// Character (a hero's HeroID or a monster's Character), then State; built by Create.
	/// </summary>
	public Dictionary<string, Dictionary<string, Param>> m_listMap = new Dictionary<string, Dictionary<string, Param>>();
	
	public void Create()
	{
		m_listMap.Clear();
		foreach (Param param in m_list)
		{
			if (m_listMap.ContainsKey(param.Character) == false)
			{
				m_listMap.Add(param.Character, new Dictionary<string, Param>());
			}
			m_listMap[param.Character][param.State] = param;
		}
	}
}
