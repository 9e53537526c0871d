/*
 * World map screen showing ten zone buttons for the current world over an animated 3D stage
 * backdrop, with the world's boss icon. Open calls Reset, which instantiates the backdrop prefab
 * once, turns on its animations and caches the Map1 to Map10 buttons, then Refersh, which writes
 * the world name, the boss icon from zone 10, and each zone's lock state and stars. The world
 * arrows move UserInfoManager.m_curWorld between 1 and the world count and refresh. OnClick_Map
 * stores the picked zone and opens GuiDungeonInfo when that zone is unlocked. Close destroys the
 * backdrop and drops the cached animation arrays, so the next Reset rebuilds both.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiDungeonList : SingletonUi<GuiDungeonList>
{
	UILabel												m_mapName				= null;
	
	[SerializeField] UITexture							m_iconBoss				= null;

	GameObject											m_stage					= null;
	
	/// <summary>
	/// Components found under the backdrop's ObjGroup; they belong to m_stage and are cleared with
	/// it in Close.
	/// </summary>
	protected ObjUVAnim[]								m_objUVAnimList			= null;
	protected ObjMoveScroll[]							m_objMoveScrollList		= null;

	/// <summary>
	/// Filled once and kept across Close and Open; only the world shown on the buttons changes
	/// afterwards.
	/// </summary>
	List<GuiDungeonList_Map>							m_mapList				= new List<GuiDungeonList_Map>();
	
	public void Open()
	{
		if( gameObject.activeSelf == false )
		gameObject.SetActive(true);
		
		Reset();
		Refersh(UserInfoManager.Instance().m_curWorld);
	}
	
	public void Close()
	{
		if( gameObject.activeSelf == true )
		{
			gameObject.SetActive(false);
		}

		if( m_stage != null )
		{
			m_stage.SetActive(false);
		}
		
		if( m_stage != null )
		{
			GameObject.DestroyImmediate(m_stage);
			m_stage = null;
		}

		// The components died with the backdrop, so the arrays are nulled to make MapMove search
		// the new backdrop next time.
		m_objUVAnimList			= null;
		m_objMoveScrollList		= null;
	}
	
	public void Reset()
	{
		if( m_stage == null )
		{
			string stageName = "Map/Stage1.prefab";

			// The backdrop is created only when none exists, placed slightly below the origin, and
			// its animations are switched on straight away.
			m_stage = GameObject.Instantiate(AssetBundleManager.Instance().Load(stageName, typeof(GameObject))) as GameObject;
			m_stage.transform.localPosition = new Vector3(0f, -2.929605f, 0f);
			MapMove(true);
		}
		
		m_stage.SetActive(true);
		
		
		// map
		if( m_mapName == null )
		m_mapName = transform.Find("WorldName/Label").GetComponent<UILabel>();
		
		m_mapName.text = string.Empty;
		///////////////////////////////////////////////////////////////////////////////////////////////////////
		
		// map list 초기화
		if( m_mapList.Count == 0 )
		{
			// Ten zones per world, matching the zone-10 boss lookup and the rollover past zone 10
			// in Refersh.
			for( int i = 0; i < 10; i++ )
			{
				int index = i + 1;

				GameObject obj = transform.Find("Frame/World/MapList/Map" + index).gameObject;
				GuiDungeonList_Map map = obj.GetComponent<GuiDungeonList_Map>();
				
				// The world at first Reset only seeds the names; Refersh renames every button
				// through SetWorld.
				int worldID = UserInfoManager.Instance().m_curWorld;
				map.SetInfo(worldID, index);
				
				m_mapList.Add(map);
			}
		}
	}

	public void MapMove(bool move)
	{
		if( m_stage == null )
		return;

		if( m_objUVAnimList == null )
		{
			Transform objGroup = m_stage.transform.Find("ObjGroup");
			if( objGroup != null )
			m_objUVAnimList = objGroup.GetComponentsInChildren<ObjUVAnim>();
		}

		if( m_objMoveScrollList == null )
		{
			m_objMoveScrollList = m_stage.transform.Find("ObjGroup").GetComponentsInChildren<ObjMoveScroll>();
		}

		if( m_objUVAnimList != null )
		{
			for( int i = 0; i < m_objUVAnimList.Length; i++ ) 
			{
				ObjUVAnim obj = m_objUVAnimList[i];
				obj.enabled = move;
				// Both animation kinds get half speed whether they are being enabled or disabled.
				obj.SetSpeedScale(0.5f);
			}
		}

		if( m_objMoveScrollList != null )
		{
			for( int i = 0; i < m_objMoveScrollList.Length; i++ ) 
			{
				ObjMoveScroll obj = m_objMoveScrollList[i];				
				obj.enabled = move;
				obj.SetSpeedScale(0.5f);
			}
		}
	}
	
	public void OnClick_Map(GameObject mapObj)
	{
		var guiMap = mapObj.GetComponent<GuiDungeonList_Map>();
		if( guiMap != null )
		{	
			// The zone is stored even when it is locked.
			UserInfoManager.Instance().m_curZone = guiMap.GetZoneID();
			
			if( guiMap.isActive() )
			{
				int worldID = UserInfoManager.Instance().m_curWorld;
				
				int zoneID = guiMap.GetZoneID();

				// No table row for this world and zone means nothing opens.
				TableWorld.Param dbZone = TableMgr.Instance().m_tableWorld.FindZone(worldID, zoneID);
				if( dbZone == null )
				return;
				
				SingletonUi<GuiDungeonInfo>.Instance.Open();
				SingletonUi<GuiDungeonInfo>.Instance.SetZoneInfo(worldID, dbZone);
			}
			else
			{
				string text = TableMgr.Instance().GetString("TEXT_Map_NotComplete");
				SingletonUiSystem<GuiMsgBox>.Instance.Open(text, null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
			}
		}
	}
	
	public void OnClick_WorldBack()
	{
		// The world never drops below 1; OnClick_WorldNext caps it at the table's world count.
		if( UserInfoManager.Instance().m_curWorld > 1 )
		{
			UserInfoManager.Instance().m_curWorld--;
			Refersh(UserInfoManager.Instance().m_curWorld);
		}
	}
	
	public void OnClick_WorldNext()
	{
		if( UserInfoManager.Instance().m_curWorld < TableMgr.Instance().m_tableWorld.GetWorldCount() )
		{
			UserInfoManager.Instance().m_curWorld++;
			Refersh(UserInfoManager.Instance().m_curWorld);
		}
	}
	
	public void OnButton_Back()
	{
		Close();
		StageLobby stage = StageManager.Instance().CurrentStage as StageLobby;
		
		if( stage != null )
		{
			stage.ChangeMenu( EStageLobbyMenu.Main );
		}
	}
	
	void SetIcon(string path)
	{
		Texture icon = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;

		m_iconBoss.mainTexture = icon;
	}
	
	void Refersh(int worldID)
	{
		var dbWorld = TableMgr.Instance().m_tableWorld.FindWorld(worldID);
		if( dbWorld == null )
		return;
		
		string worldText = TableMgr.Instance().GetString("ui_dungeonArea");
		m_mapName.text = string.Format("{0} {1}", worldText, dbWorld.WorldIndex);

		// The icon is cleared first, so a world without a zone-10 boss row shows no boss.
		m_iconBoss.mainTexture = null;
		
		var stageBossDB = TableMgr.Instance().m_tableWorld.FindZone(worldID, 10);
		
		if( stageBossDB != null )
		{
			if( string.IsNullOrEmpty(stageBossDB.Boss) == false )
			{
				string unitIconPath = "Image/Unit/" + stageBossDB.Boss;
				SetIcon(unitIconPath);
			}
		}
		
		foreach( var mapItem in m_mapList )
		{
			mapItem.SetWorld(worldID);
			
			int lastWorldID = UserInfoManager.Instance().GetLastWorldID();
			int lastZoneID = UserInfoManager.Instance().GetLastZoneID();

			// 던전 클리어 정보를 가져온다.
			var clearInfo = UserInfoManager.Instance().GetRecordDungeon(worldID, mapItem.GetZoneID());
			
			// A zone with no clear record shows zero stars.
			int starCount = 0;
			if( clearInfo != null )
			starCount = clearInfo.m_starCount;

			// check zone active
			int unLockWorld = lastWorldID;
			// A last world of 0 means nothing is cleared yet, so unlocking starts in world 1.
			if( unLockWorld == 0 )
			unLockWorld = 1;

			// The zone after the last clear is unlocked, rolling into the next world past zone 10:
			// last clear 2-4 unlocks world 2 zones 1 to 5, last clear 2-10 unlocks 3-1. With no
			// clears (0, 0) only 1-1 is open. Earlier worlds are fully active and later ones fully
			// locked.
			int unLockZone = lastZoneID + 1;
			if( unLockZone > 10 )
			{
				unLockWorld++;
				unLockZone = 1;
			}
			
			if( worldID < unLockWorld )
			{
				mapItem.SetActive(true, starCount);
			}
			else if( worldID == unLockWorld )
			{
				if( mapItem.GetZoneID() <= unLockZone )
				mapItem.SetActive(true, starCount);
				else
				mapItem.SetActive(false);
			}
			else
			{
				mapItem.SetActive(false);
			}
		}
	}
}
