using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hero infos (mine, a viewed friend's, the arena opponent's) and the units made from them, plus
/// the battle's monsters and their pool. Units are built from the table row's Prefab view and live
/// under this object, which outlives scene loads, until they are removed.
/// </summary>
public class UnitManager : MonoBehaviour
{
	private static UnitManager m_instance = null;

	public static UnitManager Instance()
	{
		if (m_instance == null)
		{
			m_instance = GameObject.FindObjectOfType<UnitManager>();
			if (m_instance == null)
			{
				GameObject obj = new GameObject("UnitManager");
				m_instance = obj.AddComponent<UnitManager>();
				DontDestroyOnLoad(obj);
			}
		}
		return m_instance;
	}

	List<PlayerInfo> m_myCharacterInfoList = new List<PlayerInfo>();
	List<UnitCharacter> m_myCharacterList = new List<UnitCharacter>();		// my dungeon team
	List<UnitCharacter> m_myArenaHeroList = new List<UnitCharacter>();		// my PvP team
	List<PlayerInfo> m_friendCharacterInfoList = new List<PlayerInfo>();
	List<UnitCharacter> m_friendCharacterList = new List<UnitCharacter>();
	List<PlayerInfo> m_enemyHeroInfoList = new List<PlayerInfo>();
	List<UnitCharacter> m_enemyHeroList = new List<UnitCharacter>();
	List<UnitMonster> m_monsterList = new List<UnitMonster>();
	List<UnitMonster> m_monsterPool = new List<UnitMonster>();

	/// <summary>
	/// Drops every info and unit; the next Instance() starts empty.
	/// </summary>
	public void Destroy()
	{
		if (m_instance)
		{
			DestroyImmediate(m_instance.gameObject);
			m_instance = null;
		}
	}

	#region UNIT
	GameObject LoadModel(string prefab)
	{
		GameObject obj = AssetBundleManager.Instance().Load(prefab, typeof(GameObject)) as GameObject;
		if (obj == null)
			return null;

		obj = Instantiate(obj) as GameObject;
		obj.transform.parent = transform;
		return obj;
	}

	/// <summary>
	/// A new hero unit of that table id, active, with its own info; null for an unknown id or model.
	/// </summary>
	UnitCharacter CreateCharacter(int unitID)
	{
		TableCharacter.Param param = TableMgr.Instance().m_tableCharacter.FindUnit(unitID);
		if (param == null)
			return null;

		GameObject obj = LoadModel(param.Prefab);
		if (obj == null)
			return null;

		// The component is added here, so the model views need not carry one.
		UnitCharacter unit = obj.AddComponent<UnitCharacter>();
		unit.GetUnitInfo().unitID = unitID;
		unit.Create(param);
		return unit;
	}

	/// <summary>
	/// A unit kept in a list stays hidden until it is spawned.
	/// </summary>
	UnitCharacter AddUnit(List<UnitCharacter> list, int unitID, PlayerInfo info)
	{
		UnitCharacter unit = CreateCharacter(unitID);
		if (unit == null)
			return null;

		unit.gameObject.SetActive(false);
		if (info != null)
			unit.SetUnitInfo(info);
		list.Add(unit);
		return unit;
	}

	void DestroyUnit(UnitCharacter unit)
	{
		if (unit.GuiLobbyUnitBar != null)
		{
			unit.GuiLobbyUnitBar.Close();
			unit.GuiLobbyUnitBar = null;
		}
		unit.Destroy();
	}

	void DestroyUnitList(List<UnitCharacter> list)
	{
		foreach (UnitCharacter unit in list)
			DestroyUnit(unit);
		list.Clear();
	}

	/// <summary>
	/// A fresh preview unit for a panel; the panel parents it and destroys it when done.
	/// </summary>
	public UnitCharacter GetUnitCharacterFromPool(int unitID)
	{
		return CreateCharacter(unitID);
	}

	/// <summary>
	/// Spawning again moves the unit and starts it over from Idle with full HP.
	/// </summary>
	public void SpawnCharacter(UnitCharacter unit, Transform tm, Unit.eUnitDirection dir)
	{
		unit.Spawn(tm, dir);
	}

	public void DespawnCharacter(UnitCharacter unit)
	{
		unit.SetVisible(false);
	}

	static T GetRandom<T>(List<T> list) where T : Unit
	{
		// Only living, spawned units are targets, since a chosen target is never checked again.
		List<T> alive = list.FindAll(u => u.isSpawn() && u.isAlive());
		if (alive.Count == 0)
			return null;

		return alive[Random.Range(0, alive.Count)];
	}
	#endregion

	#region MY_CHARACTER
	public List<PlayerInfo> GetMyAllCharacaterInfoList()
	{
		return m_myCharacterInfoList;
	}

	public void ClarMyCharacterInfo()
	{
		m_myCharacterInfoList.Clear();
	}

	/// <summary>
	/// Heroes bought or mixed arrive without stats, so they are worked out on the way in.
	/// </summary>
	public void AddMyCharacterInfo(PlayerInfo info)
	{
		m_myCharacterInfoList.Add(info);
		RefreshStat(info);
	}

	public void DelMyCharacterInfo(int unitSlot)
	{
		PlayerInfo info = FindMyCharacterInfo(unitSlot);
		if (info == null)
			return;

		// Its worn items go back to the bag, as the server puts them.
		foreach (ushort itemSlot in info.m_itemList)
		{
			ItemInfo item = ItemManager.Instance().FindItemInfo(itemSlot);
			if (item != null)
			{
				item.m_equipType = eItemEquiptType.ItemEquiptType_Inven;
				item.m_characterSlot = 0;
			}
		}
		m_myCharacterInfoList.Remove(info);
	}

	public PlayerInfo FindMyCharacterInfo(int unitSlot)
	{
		return m_myCharacterInfoList.Find(info => info.unitSlot == unitSlot);
	}

	public PlayerInfo GetLeaderCharacter()
	{
		return m_myCharacterInfoList.Find(info => info.leader == 1);
	}

	/// <summary>
	/// The reply names the new leader by its slot, since one hero id can be owned twice.
	/// </summary>
	public void SetLeaderCharacter(int unitSlot)
	{
		foreach (PlayerInfo info in m_myCharacterInfoList)
			info.leader = (byte)(info.unitSlot == unitSlot ? 1 : 0);
	}

	public List<UnitCharacter> GetMyCharacaterList()
	{
		return m_myCharacterList;
	}

	/// <summary>
	/// The caller gives the new dungeon team unit its info with SetUnitInfo.
	/// </summary>
	public UnitCharacter AddMyPlayer(int unitID)
	{
		UnitCharacter unit = AddUnit(m_myCharacterList, unitID, null);
		if (unit != null)
			unit.SetMine(true);
		return unit;
	}

	public void RemoveMyPlayer(UnitCharacter unit)
	{
		m_myCharacterList.Remove(unit);
		DestroyUnit(unit);
	}

	public void AllRemoveMyPlayer()
	{
		DestroyUnitList(m_myCharacterList);
	}

	/// <summary>
	/// My PvP team's units, made on first use and kept in step with later team changes.
	/// </summary>
	public List<UnitCharacter> GetMyArenaHeroList()
	{
		m_myArenaHeroList.RemoveAll(unit =>
		{
			PlayerInfo info = unit.GetUnitInfo();
			if (info.teamPvp == 1 && m_myCharacterInfoList.Contains(info))
				return false;
			DestroyUnit(unit);
			return true;
		});

		foreach (PlayerInfo info in m_myCharacterInfoList)
		{
			if (info.teamPvp == 1 && m_myArenaHeroList.Exists(unit => unit.GetUnitInfo() == info) == false)
			{
				UnitCharacter unit = AddUnit(m_myArenaHeroList, info.unitID, info);
				if (unit != null)
					unit.SetMine(true);
			}
		}
		return m_myArenaHeroList;
	}
	#endregion

	#region STAT
	/// <summary>
	/// Table stats grow by HERO_LEVEL_STAT_RATE percent a level above 1 and HERO_ENCHANT_STAT_RATE
	/// percent an enchant step; my own heroes add their equipped items. Other players' item slots
	/// are not in the local ItemManager, so their heroes go without.
	/// </summary>
	public void RefreshStat(PlayerInfo info)
	{
		TableCharacter.Param param = TableMgr.Instance().m_tableCharacter.FindUnit(info.unitID);
		float rate = 1f + ((info.level - 1) * Common.HERO_LEVEL_STAT_RATE + info.enchant * Common.HERO_ENCHANT_STAT_RATE) / 100f;

		int atk = Mathf.RoundToInt(param.Atk * rate);
		int def = Mathf.RoundToInt(param.Def * rate);

		if (m_myCharacterInfoList.Contains(info))
		{
			for (int i = 1; i < 9; i++)
			{
				ItemInfo item = info.m_itemList[i] > 0 ? ItemManager.Instance().FindItemInfo(info.m_itemList[i]) : null;
				if (item != null)
				{
					atk += GetItemStat(item.m_dbItem.Atk, item);
					def += GetItemStat(item.m_dbItem.Def, item);
				}
			}
		}

		info.hp = Mathf.RoundToInt(param.Hp * rate);
		info.atk = atk;
		info.def = def;
		info.criRate = param.CriRate;
	}

	/// <summary>
	/// An item's table stat grows by ITEM_LEVEL_STAT_RATE percent a level above 1.
	/// </summary>
	int GetItemStat(int value, ItemInfo item)
	{
		return Mathf.RoundToInt(value * (1f + (item.m_level - 1) * Common.ITEM_LEVEL_STAT_RATE / 100f));
	}

	/// <summary>
	/// The item's attack and defence, one line each, for those above zero.
	/// </summary>
	public string RefreshItemStat(ItemInfo item)
	{
		string text = string.Empty;
		if (item.m_dbItem.Atk > 0)
			text += string.Format("{0} {1}\n", TableMgr.Instance().GetString("text_stat_atk"), GetItemStat(item.m_dbItem.Atk, item));
		if (item.m_dbItem.Def > 0)
			text += string.Format("{0} {1}\n", TableMgr.Instance().GetString("text_stat_def"), GetItemStat(item.m_dbItem.Def, item));
		return text.TrimEnd('\n');
	}
	#endregion

	#region FRIEND
	public List<UnitCharacter> GetFriendCharacaterList()
	{
		return m_friendCharacterList;
	}

	/// <summary>
	/// The caller fills the unit's own info.
	/// </summary>
	public UnitCharacter AddFriendPlayer(int unitID)
	{
		return AddUnit(m_friendCharacterList, unitID, null);
	}

	public void AllRemoveFriendPlayer()
	{
		DestroyUnitList(m_friendCharacterList);
	}

	public List<PlayerInfo> GetFriendAllCharacaterInfoList()
	{
		return m_friendCharacterInfoList;
	}

	public void ClearFriendCharacterInfo()
	{
		m_friendCharacterInfoList.Clear();
	}

	public void AddFriendCharacterInfo(PlayerInfo info)
	{
		m_friendCharacterInfoList.Add(info);
	}
	#endregion

	#region ARENA
	public void ClearEnemyHeroInfo()
	{
		m_enemyHeroInfoList.Clear();
	}

	public void ClearEnemyHero()
	{
		DestroyUnitList(m_enemyHeroList);
	}

	/// <summary>
	/// The opponent's hero gets its unit at once, hidden until the battle spawns it.
	/// </summary>
	public void AddEnemyHeroInfo(PlayerInfo info)
	{
		m_enemyHeroInfoList.Add(info);
		AddUnit(m_enemyHeroList, info.unitID, info);
	}

	public List<UnitCharacter> GetEnemyHeroList()
	{
		return m_enemyHeroList;
	}
	#endregion

	#region BATTLE
	public List<UnitMonster> GetMonsterList()
	{
		return m_monsterList;
	}

	public UnitMonster GetRandomMonster()
	{
		return GetRandom(m_monsterList);
	}

	/// <summary>
	/// The arena fights with the PvP team, the dungeon with the dungeon team.
	/// </summary>
	public UnitCharacter GetRandomHero()
	{
		if (UserInfoManager.Instance().m_eGameMode == EGameMode.GameMode_Arena)
			return GetRandom(m_myArenaHeroList);

		return GetRandom(m_myCharacterList);
	}

	public UnitCharacter GetRandomEnemyHero()
	{
		return GetRandom(m_enemyHeroList);
	}

	/// <summary>
	/// A monster of that row enters at tm, facing left, and runs to target. A pooled one of the
	/// same row is used again with its colour restored; otherwise one is built from the row's
	/// Prefab view. Null when the model is missing.
	/// </summary>
	public UnitMonster SpawnMonster(TableMonster.Param param, Transform tm, Transform target)
	{
		UnitMonster monster = m_monsterPool.Find(m => m.DataMonster == param);
		if (monster != null)
		{
			m_monsterPool.Remove(monster);
			monster.gameObject.SetActive(true);
			monster.GetComponent<MeshRenderer>().material.SetColor("_Color", Color.white);
			// The entry run starts at once in Create, so the last battle's target must not end it.
			monster.TargetSpawnPos = null;
		}
		else
		{
			GameObject obj = LoadModel(param.Prefab);
			if (obj == null)
				return null;

			monster = obj.AddComponent<UnitMonster>();
		}

		monster.Create(param);
		monster.Spawn(tm, Unit.eUnitDirection.LEFT);
		monster.TargetSpawnPos = target;
		m_monsterList.Add(monster);
		return monster;
	}

	/// <summary>
	/// Takes a monster out of the battle and hides it for reuse. The death state calls this every
	/// frame once faded, so a pooled monster is left as it is.
	/// </summary>
	public void AddToPoolMonster(UnitMonster monster)
	{
		if (m_monsterPool.Contains(monster))
			return;

		m_monsterList.Remove(monster);
		m_monsterPool.Add(monster);
		monster.StopAllCoroutines();
		monster.gameObject.SetActive(false);
	}
	#endregion
}
