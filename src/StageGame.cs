using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Battle stage. A dungeon runs the zone's waves against the dungeon team; an arena match runs the
/// PvP team against the opponent's. Each state is a coroutine "State"+name started by ChangeState,
/// and the units only pick targets while the state is Play.
/// </summary>
public class StageGame : StageBase
{
	public enum eGameState
	{
		Ready,
		Spawn,
		Play,
		Move,
		Result,
	}

	private eGameState m_gameState = eGameState.Ready;
	private StageData m_stageData = null;
	private bool m_arena = false;
	private bool m_success = false;

	// Dungeon: the zone row, its spawn rows and their rounds in order; the wave index into m_roundList.
	private TableWorld.Param m_dataZone = null;
	private List<TableSpawn.Param> m_spawnList = new List<TableSpawn.Param>();
	private List<int> m_roundList = new List<int>();
	private int m_wave = 0;
	private int m_dropGold = 0;
	private int m_starCount = 0;
	private float m_arenaTime = 0f;

	// The player's heroes, and what they fight: this wave's monsters or the opponent's heroes.
	private List<UnitCharacter> m_heroList = new List<UnitCharacter>();
	private List<Unit> m_enemyList = new List<Unit>();

	// Every HP bar made, with the unit it last served. A closed bar is free for a unit of the same side.
	private Dictionary<GuiGameUnitBar, Unit> m_unitBarList = new Dictionary<GuiGameUnitBar, Unit>();

	public eGameState GetGameState()
	{
		return m_gameState;
	}

	void Awake()
	{
		StageManager.Instance().CurrentStage = this;
	}

	void Start()
	{
		Create();
	}

	public override bool Create()
	{
		base.Create();

		// Replay asks the lobby to start the zone again once; a later return must not.
		StageManager.Instance().IsGameReStart = false;

		EffectManager.Instance().Create();
		ProjectileMgr.Instance().Create();
		DamageNumberManager.Instance().Create();
		CamManager.Instance().Create();

		m_stageData = m_stageMap.GetComponent<StageData>();
		MapMove(false);

		UserInfoManager user = UserInfoManager.Instance();
		m_arena = user.m_eGameMode == EGameMode.GameMode_Arena;
		if (m_arena)
		{
			// The dungeon team may still stand from the lobby; only the PvP team fights here.
			foreach (UnitCharacter unit in UnitManager.Instance().GetMyCharacaterList())
				UnitManager.Instance().DespawnCharacter(unit);
			foreach (UnitCharacter unit in UnitManager.Instance().GetMyArenaHeroList())
				SpawnHero(unit, m_stageData.GetUserSpawn(unit.TeamPvpPos - 1), Unit.eUnitDirection.RIGHT, true);
			foreach (UnitCharacter unit in UnitManager.Instance().GetEnemyHeroList())
				SpawnHero(unit, m_stageData.GetEnemySpawn(unit.TeamPvpPos - 1), Unit.eUnitDirection.LEFT, false);

			m_arenaTime = 10.0f * 60.0f;
			SingletonUi<GuiGameArena>.Instance.Open();
			SingletonUi<GuiGameArena>.Instance.SetUserName(user.GetUserNickName());
			SingletonUi<GuiGameArena>.Instance.SetEnemyName(user.m_enemyNickName);
			SoundManager.Instance().PlayBgm(SoundManager.eBGM.Game_1.ToString(), true);
		}
		else
		{
			foreach (UnitCharacter unit in UnitManager.Instance().GetMyCharacaterList())
			{
				if (unit.IsTeam() == 1)
					SpawnHero(unit, m_stageData.GetUserSpawn(unit.GetTeamPos() - 1), Unit.eUnitDirection.RIGHT, true);
			}

			m_dataZone = TableMgr.Instance().m_tableWorld.FindZone(user.m_curWorld, user.m_curZone);
			foreach (TableSpawn.Param param in TableMgr.Instance().m_tableSpawn.m_list)
			{
				if (param.Name.Equals(m_dataZone.SpawnName) == false)
					continue;

				m_spawnList.Add(param);
				if (m_roundList.Contains(param.Round) == false)
					m_roundList.Add(param.Round);
			}
			m_roundList.Sort();

			SingletonUi<GuiGameStageName>.Instance.Open();
			SingletonUi<GuiGameStageName>.Instance.SetStageName(user.m_curWorld, user.m_curZone);
			SingletonUi<GuiGameWave>.Instance.Open();
			SingletonUi<GuiGameWave>.Instance.SetWave(1, m_roundList.Count);
			SingletonUi<GuiGameTime>.Instance.Open();
			SingletonUi<GuiGameTime>.Instance.Reset();
			SingletonUi<GuiGameGold>.Instance.Open();
			SingletonUi<GuiGameGold>.Instance.SetGold(0);
			SoundManager.Instance().PlayBgm(((SoundManager.eBGM)m_dataZone.Bgm).ToString(), true);
		}

		SingletonUi<GuiGameSkill>.Instance.Open();
		SingletonUi<GuiGamePause>.Instance.Open();
		SingletonUi<GuiGameAuto>.Instance.Open();
		SingletonUi<GuiGameAction>.Instance.Open();

		// The attack button drives the leader, or the first hero when none leads.
		UnitCharacter actor = m_heroList.Find(h => h.GetUnitInfo().leader != 0);
		if (actor == null && m_heroList.Count > 0)
			actor = m_heroList[0];
		if (actor != null)
			SingletonUi<GuiGameAction>.Instance.SetEventReceiver(actor.gameObject);

		ChangeState(eGameState.Ready);
		return true;
	}

	public override void Destroy()
	{
		base.Destroy();

		ProjectileMgr.Instance().Stop();
		CamManager.Instance().Stop();

		// Heroes and monsters outlive the scene in UnitManager, so none is left standing in the lobby.
		foreach (UnitCharacter unit in m_heroList)
			UnitManager.Instance().DespawnCharacter(unit);
		foreach (Unit unit in m_enemyList)
		{
			if (unit is UnitMonster)
				UnitManager.Instance().AddToPoolMonster((UnitMonster)unit);
			else
				UnitManager.Instance().DespawnCharacter((UnitCharacter)unit);
		}
	}

	void SpawnHero(UnitCharacter unit, GameObject spawn, Unit.eUnitDirection dir, bool mine)
	{
		unit.SetMine(mine);
		UnitManager.Instance().SpawnCharacter(unit, spawn.transform, dir);
		unit.UiGameUnitBar = GetGameUnitBar(unit);
		unit.UiGameUnitBar.SetHero(unit);

		if (mine)
			m_heroList.Add(unit);
		else
			m_enemyList.Add(unit);
	}

	/// <summary>
	/// Each monster of the wave's rows enters from the start point of its column and runs to that
	/// column's spawn point (StateSpawn), where it turns Idle.
	/// </summary>
	void SpawnWave()
	{
		m_enemyList.Clear();
		foreach (TableSpawn.Param param in m_spawnList)
		{
			if (param.Round != m_roundList[m_wave])
				continue;

			string[] names = { param.Monster, param.Monster2, param.Monster3, param.Monster4, param.Monster5 };
			for (int i = 0; i < names.Length; i++)
			{
				// An empty column names no monster row.
				TableMonster.Param dataMonster = TableMgr.Instance().m_tableMonster.FindUnit(names[i]);
				UnitMonster monster = dataMonster == null ? null : UnitManager.Instance().SpawnMonster(dataMonster, m_stageData.GetEnemyStartSpawn(i).transform, m_stageData.GetEnemySpawn(i).transform);
				if (monster == null)
					continue;

				monster.UiGameUnitBar = GetGameUnitBar(monster);
				monster.UiGameUnitBar.SetMonster(monster);
				m_enemyList.Add(monster);
			}
		}
	}

	GuiGameUnitBar GetGameUnitBar(Unit unit)
	{
		// A bar keeps the mine or enemy styling of its first use, so it is reused only on the same side.
		GuiGameUnitBar bar = null;
		foreach (KeyValuePair<GuiGameUnitBar, Unit> pair in m_unitBarList)
		{
			if (pair.Key.IsOpen() == false && IsMine(pair.Value) == IsMine(unit))
			{
				bar = pair.Key;
				break;
			}
		}

		if (bar == null)
		{
			GameObject go = Instantiate(AssetBundleManager.Instance().Load("Gui/GuiGameUnitBar.prefab", typeof(GameObject))) as GameObject;
			go.transform.parent = GameObject.FindGameObjectWithTag("UICamera").transform;
			go.transform.localScale = Vector3.one;
			bar = go.GetComponent<GuiGameUnitBar>();
		}

		m_unitBarList[bar] = unit;
		return bar;
	}

	static bool IsMine(Unit unit)
	{
		UnitCharacter hero = unit as UnitCharacter;
		return hero != null && hero.IsMine();
	}

	static bool IsDead(Unit unit)
	{
		return unit.isAlive() == false;
	}

	/// <summary>
	/// A dead unit hands its bar back every frame; the bar closes only while its unit is still dead,
	/// so a bar already given to a new unit stays open.
	/// </summary>
	public void AddGameUnitBarPool(GuiGameUnitBar bar)
	{
		Unit unit = null;
		if (bar != null && m_unitBarList.TryGetValue(bar, out unit) && IsDead(unit))
			bar.Close();
	}

	#region State
	IEnumerator StateReady()
	{
		m_gameState = eGameState.Ready;
		yield return new WaitForSeconds(1.0f);

		m_gameState = m_arena ? eGameState.Play : eGameState.Spawn;
		ChangeState(m_gameState);
	}

	IEnumerator StateSpawn()
	{
		m_gameState = eGameState.Spawn;
		SingletonUi<GuiGameWave>.Instance.SetWave(m_wave + 1, m_roundList.Count);
		SpawnWave();

		while (m_enemyList.Exists(u => u.State == Unit.eState.Spawn))
			yield return null;

		m_gameState = eGameState.Play;
		ChangeState(m_gameState);
	}

	IEnumerator StatePlay()
	{
		m_gameState = eGameState.Play;
		if (m_arena == false)
			SingletonUi<GuiGameTime>.Instance.SetEnable(true);

		while (m_gameState == eGameState.Play)
		{
			if (m_arena)
			{
				m_arenaTime -= Time.deltaTime;
				SingletonUi<GuiGameArena>.Instance.SetTime(m_arenaTime > 0f ? m_arenaTime : 0f);

				// The header shows each side's foremost living hero, the first one once all are down.
				SingletonUi<GuiGameArena>.Instance.SetUnit(m_heroList.Find(u => u.isAlive()) ?? m_heroList[0]);
				SingletonUi<GuiGameArena>.Instance.SetUnit((UnitCharacter)(m_enemyList.Find(u => u.isAlive()) ?? m_enemyList[0]));
			}

			// Running out of time loses the match.
			if (m_heroList.TrueForAll(IsDead) || (m_arena && m_arenaTime <= 0f))
			{
				m_success = false;
				m_gameState = eGameState.Result;
			}
			else if (m_enemyList.TrueForAll(IsDead))
			{
				m_success = m_arena || m_wave + 1 >= m_roundList.Count;
				m_gameState = m_success ? eGameState.Result : eGameState.Move;

				if (m_arena == false)
				{
					// The zone's gold is earned wave by wave.
					m_dropGold = m_dataZone.ResultGold * (m_wave + 1) / m_roundList.Count;
					SingletonUi<GuiGameGold>.Instance.SetGold(m_dropGold);
				}
			}
			yield return null;
		}

		ChangeState(m_gameState);
	}

	/// <summary>
	/// Between waves: the heroes walk back to their spawn points, then run on the spot while the
	/// map scrolls, and the next wave enters.
	/// </summary>
	IEnumerator StateMove()
	{
		m_gameState = eGameState.Move;

		SetHeroState(Unit.eState.BackRun);
		while (m_heroList.Exists(h => h.isAlive() && h.State != Unit.eState.Idle))
			yield return null;

		SetHeroState(Unit.eState.Run);
		MapMove(true);
		yield return new WaitForSeconds(2.0f);
		MapMove(false);
		SetHeroState(Unit.eState.Idle);

		m_wave++;
		m_gameState = eGameState.Spawn;
		ChangeState(m_gameState);
	}

	void SetHeroState(Unit.eState state)
	{
		foreach (UnitCharacter unit in m_heroList)
		{
			if (unit.isAlive())
				unit.State = state;
		}
	}

	/// <summary>
	/// Sends the outcome after the last deaths have faded; the reply opens the result panel.
	/// </summary>
	IEnumerator StateResult()
	{
		m_gameState = eGameState.Result;
		if (m_arena == false)
			SingletonUi<GuiGameTime>.Instance.SetEnable(false);
		yield return new WaitForSeconds(1.0f);

		if (m_arena)
		{
			NetGameServer.Instance().GAME_ARENA_RECORD_REQ((byte)(m_success ? 1 : 0));
			yield break;
		}

		// Stars: 3 with every hero standing, 2 with at least half, else 1; none on a loss.
		int alive = m_heroList.FindAll(h => h.isAlive()).Count;
		m_starCount = m_success == false ? 0 : (alive == m_heroList.Count ? 3 : (alive * 2 >= m_heroList.Count ? 2 : 1));

		UserInfoManager user = UserInfoManager.Instance();
		NetGameServer.Instance().GAME_DUNGEON_RESULT_REQ((byte)(m_success ? 1 : 0), (byte)m_starCount, (short)user.m_curWorld, (short)user.m_curZone,
			(ushort)m_dropGold, (ushort)(m_success ? m_dataZone.ResultExp : 0), m_heroList);
	}
	#endregion

	#region Packet
	public override bool DispatchPacket(NetPacket packet)
	{
		switch (packet.GetID())
		{
			case (short)Protocol.eGame.GAME_DUNGEON_RESULT_ACK: GAME_DUNGEON_RESULT_ACK(packet); return true;
			case (short)Protocol.eGame.GAME_ARENA_RECORD_ACK: GAME_ARENA_RECORD_ACK(packet); return true;
		}
		return false;
	}

	/// <summary>
	/// result; on 0: int user level, int user exp, int gold, short n, n x {ushort hero slot, uint
	/// hero exp}, int dropped item id (0 = none), ushort its slot, short world, short zone, byte stars
	/// (the zone's record; 0 = none).
	/// </summary>
	void GAME_DUNGEON_RESULT_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);

		UserInfoManager user = UserInfoManager.Instance();
		ItemInfo item = null;
		if (result == Protocol.ResultOK)
		{
			short count = 0;
			pak.Pop(ref user.m_userLevel);
			pak.Pop(ref user.m_userExp);
			pak.Pop(ref user.m_gold);
			pak.Pop(ref count);

			for (int i = 0; i < count; ++i)
			{
				ushort slot = 0;
				uint exp = 0;
				pak.Pop(ref slot);
				pak.Pop(ref exp);

				PlayerInfo info = UnitManager.Instance().FindMyCharacterInfo(slot);
				if (info != null)
				{
					info.exp = (int)exp;
					info.level = TableMgr.Instance().m_tableCharacterLevel.GetExp2Level(info.exp, TableMgr.Instance().m_tableCharacter.FindUnit(info.unitID).Grade);
					UnitManager.Instance().RefreshStat(info);
				}
			}

			int itemID = 0;
			ushort itemSlot = 0;
			pak.Pop(ref itemID);
			pak.Pop(ref itemSlot);
			if (itemID != 0)
			{
				item = new ItemInfo();
				item.m_itemID = itemID;
				item.m_itemSlot = itemSlot;
				item.m_equipType = eItemEquiptType.ItemEquiptType_Inven;
				item.m_dbItem = TableMgr.Instance().m_tableItem.FindItem(itemID);
				ItemManager.Instance().AddItemInfo(item);
			}

			short world = 0;
			short zone = 0;
			byte star = 0;
			pak.Pop(ref world);
			pak.Pop(ref zone);
			pak.Pop(ref star);

			UserRecordDungeonInfo record = user.GetRecordDungeon(world, zone);
			if (record == null && star > 0)
			{
				record = new UserRecordDungeonInfo();
				record.m_worldID = world;
				record.m_zoneID = zone;
				user.m_recordDungeonList.Add(record);
			}
			if (record != null)
				record.m_starCount = star;
		}

		GuiGameResult gui = SingletonUi<GuiGameResult>.Instance;
		gui.ResultItem = item;
		gui.Open(m_success);
		gui.SetStar(m_starCount);
		gui.SetUserInfo(user.GetUserLevel(), user.GetUserNickName(), TableMgr.Instance().m_tableUserLevel.GetRatioExp(user.m_userExp));
		PlayerInfo leader = UnitManager.Instance().GetLeaderCharacter();
		if (leader != null)
			gui.SetLeaderUnit(leader);
		gui.SetDropGold(m_dropGold);
	}

	/// <summary>
	/// result; on 0: int wins, int losses, int score, int rank.
	/// </summary>
	void GAME_ARENA_RECORD_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);

		if (result == Protocol.ResultOK)
		{
			UserInfoManager user = UserInfoManager.Instance();
			pak.Pop(ref user.m_recordWin);
			pak.Pop(ref user.m_recordLose);
			pak.Pop(ref user.m_recordScore);
			pak.Pop(ref user.m_recordRank);
		}

		SingletonUi<GuiGameArenaResult>.Instance.Open();
		SingletonUi<GuiGameArenaResult>.Instance.SetResult(m_success);
	}
	#endregion
}
