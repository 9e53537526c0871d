/*
 * Zone detail popup showing a title, gold and experience drops, a grid of the zone's monsters and
 * an auto-start toggle. Open makes it visible and calls Clear, which caches children, blanks the
 * title, hides the template cell and loads the stored auto-start flag into the toggle. SetZoneInfo
 * then fills the labels from a world-table row and rebuilds the monster grid from the spawn table.
 * Clear must run before SetZoneInfo, since the title label is cached there. OnClick_Ready sends
 * the dungeon start request only when the party is not empty and the grid holds at least one
 * monster cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuiDungeonInfo : SingletonUi<GuiDungeonInfo>
{
	UILabel										m_title					= null;

	GuiDungeonInfo_Unit							m_gridItemCharacter		= null;
	UIGrid										m_grid					= null;
	UIScrollView								m_gridView				= null;
	

	[SerializeField] UILabel					m_labelGold				= null;
	[SerializeField] UILabel					m_labelExp				= null;
	[SerializeField] UIToggle					m_checkAuto				= null;

	/// <summary>
	/// Write-only; it sets the toggle directly and does not store the value in UserInfoManager,
	/// unlike OnButton_AutoStart.
	/// </summary>
	public bool checkAuto
	{
		set { m_checkAuto.value = value; }
	}
	
	public void Open()
	{
		if( gameObject.activeSelf == false )
		gameObject.SetActive(true);
		
		Clear();
	}
	
	public void Close()
	{
		if( gameObject.activeSelf == true )
		gameObject.SetActive(false);
	}
	
	public void Clear()
	{
		if( m_title == null )
		m_title = transform.Find("Frame/Title/Label").GetComponent<UILabel>();
		
		// Title stays empty until SetZoneInfo fills it.
		m_title.text = string.Empty;
		///////////////////////////////////////////////////////////////////////////////////////////////////
		
		// unit grid
		if( m_gridItemCharacter == null )
		m_gridItemCharacter = transform.Find("Frame/MonsterList/Scroll View/GridItemCharacter").GetComponent<GuiDungeonInfo_Unit>();
		
		m_gridItemCharacter.gameObject.SetActive(false);

		if( m_grid == null )
		m_grid = transform.Find("Frame/MonsterList/Scroll View/Grid").GetComponent<UIGrid>();
		
		if( m_gridView == null )
		m_gridView = transform.Find("Frame/MonsterList/Scroll View").GetComponent<UIScrollView>();
		///////////////////////////////////////////////////////////////////////////////////////////////////
		
		bool isAuto = UserInfoManager.Instance().GetAutoStartDungeon();
		// The toggle is reloaded from the stored preference on each Open.
		m_checkAuto.value = isAuto;
	}

	public void SetZoneInfo(int worldID, TableWorld.Param dbZone)
	{
		string dungeonAreaText = TableMgr.Instance().GetString("ui_dungeonArea");
		// Uses the row's StageIndex, not the zone ID: world 2 with StageIndex 5 gives "<area text>
		// 2 - 5".
		m_title.text = string.Format("{0} {1} - {2}", dungeonAreaText, worldID, dbZone.StageIndex);

		var textDropGold = TableMgr.Instance().GetString("ui_dropGold");
		m_labelGold.text = string.Format("{0}: {1}", textDropGold, dbZone.ResultGold);

		var textDropExp = TableMgr.Instance().GetString("ui_dropExp");
		m_labelExp.text = string.Format("{0}: {1}", textDropExp, dbZone.ResultExp);
		
		RefreshMonster(dbZone);
	}
	
	void RefreshMonster(TableWorld.Param dbZone)
	{
		// Without a cached grid (Clear not yet run) the labels are updated but the monster list is
		// not.
		if( m_grid == null )
		return;
		
		// 기존에 존재하는 unit clear
		var childList = m_grid.GetChildList();
		for( int i = 0; i < childList.Count; i++ )
		GameObject.DestroyImmediate(childList[i].gameObject);
		///////////////////////////////////////////////////////////////////////////////////////////////////
		
		// 현재 존에 등장하는 몬스터 리스트를 구한다.
		List<string> monsterNameList = new List<string>();
		monsterNameList.Clear();
		
		List<TableSpawn.Param> spawnList = TableMgr.Instance().m_tableSpawn.m_list;
		// Several spawn rows can share the zone's spawn name, each with five monster slots. The
		// result is the union of their non-empty names in first-seen order: rows (A, B, empty...)
		// and (B, C, ...) give A, B, C.
		foreach( TableSpawn.Param param in spawnList )
		{
			if( param.Name.Equals(dbZone.SpawnName) == false )
			continue;
			
			if( monsterNameList.Contains(param.Monster) == false)
			{
				if( string.IsNullOrEmpty(param.Monster) == false )
				monsterNameList.Add(param.Monster);
			}
			
			if( monsterNameList.Contains(param.Monster2) == false)
			{
				if( string.IsNullOrEmpty(param.Monster2) == false )
				monsterNameList.Add(param.Monster2);
			}

			if( monsterNameList.Contains(param.Monster3) == false)
			{
				if( string.IsNullOrEmpty(param.Monster3) == false )
				monsterNameList.Add(param.Monster3);
			}

			if( monsterNameList.Contains(param.Monster4) == false)
			{
				if( string.IsNullOrEmpty(param.Monster4) == false )
				monsterNameList.Add(param.Monster4);
			}

			if( monsterNameList.Contains(param.Monster5) == false)
			{
				if( string.IsNullOrEmpty(param.Monster5) == false )
				monsterNameList.Add(param.Monster5);
			}
		}
		///////////////////////////////////////////////////////////////////////////////////////////////////
		
		// unit 생성 후 그리드에 추가
		foreach( string monsterName in monsterNameList )
		{
			// Names missing from the monster table are skipped, so the grid can hold fewer cells
			// than names.
			TableMonster.Param dbUnit = TableMgr.Instance().m_tableMonster.FindUnit(monsterName);
			if( dbUnit == null )
			continue;
			
			GameObject obj = GameObject.Instantiate(m_gridItemCharacter.gameObject) as GameObject;
			if( obj != null )
			{
				var guiUnit = obj.GetComponent<GuiDungeonInfo_Unit>();
				if( guiUnit != null )
				{
					guiUnit.Reset();
					guiUnit.SetUnitInfo(dbUnit);
				}
				
				m_grid.AddChild(obj.transform);
				obj.SetActive(true);
				obj.transform.localScale = Vector3.one;
			}
		}
		///////////////////////////////////////////////////////////////////////////////////////////////////
	}

	/// <summary>
	/// Stores the toggle's current state as the auto-start preference.
	/// </summary>
	public void OnButton_AutoStart()
	{
		UserInfoManager.Instance().SetAutoStartDungeon(m_checkAuto.value);
	}
	
	public void OnClick_Ready()
	{
		// With no characters in the party a message box is shown and no request is sent.
		if( UnitManager.Instance().GetMyCharacaterList().Count == 0 )
		{
			string text = TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotPartyCount");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(text, null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
			return;
		}
		///////////////////////////////////////////////////////////////////////////////////////////////////

		var childList = m_grid.GetChildList();
		// A zone with no monster cells sends nothing and shows no message.
		if( childList.Count <= 0 )
		return;
		
		// 서버에게 던전 시작 요청
		short worldID = (short)UserInfoManager.Instance().m_curWorld;
		short zoneID = (short)UserInfoManager.Instance().m_curZone;
		// World and zone come from UserInfoManager (GuiDungeonList.OnClick_Map stores the zone
		// there before opening this popup) and are narrowed to short for the request.
		NetGameServer.Instance().GAME_DUNGEON_START_REQ(worldID, zoneID);
	}
}
