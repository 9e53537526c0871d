/*
 * Shows a friend's characters as a sorted, clickable list beside a detail panel for one selected
 * character. The panel shows the character's level, name, grade star, exp bar, stats, eight
 * equipment slots and a model under a spawn point. Clear must run before anything else because it
 * looks up and caches every child widget that SetUnitInfo and Refresh_Unit write to. Open picks
 * the first entry of UnitManager's friend character list, and each row click sends its PlayerInfo
 * back through SetUnitInfo. The sort toggles only rebuild the list, not the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuiLobbyFriendCharacterList : SingletonUi<GuiLobbyFriendCharacterList> 
{
	/// <summary>
	/// Slot components in child order of m_gridCharacterEquipment, built once in Clear; index k is
	/// slot number k + 1.
	/// </summary>
	private List<GuiLobbyFriendCharacterList_Equipment> m_gridCharacterEquipmentList = new List<GuiLobbyFriendCharacterList_Equipment>();
	private UIGrid m_gridCharacterEquipment = null;		
	
	private UIScrollView m_scrollView = null;
	/// <summary>
	/// Hidden template row; RefreshCharacterList clones it once per character.
	/// </summary>
	private GuiLobbyFriendCharacterList_Character m_gridItemCharacter = null;
	private UIGrid m_gridCharacter = null;
	
	/// <summary>
	/// The character the panel shows; stays null until the first SetUnitInfo call, and Clear never
	/// resets it.
	/// </summary>
	private PlayerInfo m_unitInfo;
	private UILabel m_lvName = null;
	private List<GameObject> m_starList = new List<GameObject>();
	private UISlider m_exp = null;
	
	private UILabel m_totalHp = null;
	private UILabel m_totalAtk = null;
	private UILabel m_totalDef = null;
	
	private GameObject m_rtSpawnPoint = null;
	private UnitCharacter m_rtCharacter = null;
	
	/// <summary>
	/// True sorts the list by level, false by grade; only OnClick_SortType changes it.
	/// </summary>
	private bool m_sortLevel = true;
		
	public void Open()
	{
		if( gameObject.activeSelf == false )
		{
			gameObject.SetActive( true );
		}
		
		Clear();
		
		// Open has no selection logic of its own: it shows the first entry in the manager's order,
		// not the first entry of the sorted list.
		List<PlayerInfo> list = UnitManager.Instance().GetFriendAllCharacaterInfoList();
		if( list.Count > 0 )
		{
			SetUnitInfo( list[ 0 ] );
		}
		// With an empty list m_unitInfo stays null on the first open, and Refresh_Unit leaves the
		// placeholders.
		Refresh();
	}
	
	public void Close()
	{
		if( gameObject.activeSelf == true )
		{
			gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Each lookup runs only while its cache is empty, so repeated calls cost little. Placeholders
	/// are written only while no unit has been selected.
	/// </summary>
	public void Clear()
	{
		if( m_gridItemCharacter == null )
		{
			m_gridItemCharacter = base.transform.Find("Frame/CharacterList/Scroll View/GridUnit").GetComponent<GuiLobbyFriendCharacterList_Character>();
		}
		// The template is hidden so that only its clones appear in the grid.
		m_gridItemCharacter.gameObject.SetActive( false );
		if( m_gridCharacter == null )
		{
			m_gridCharacter = base.transform.Find("Frame/CharacterList/Scroll View/Grid").GetComponent<UIGrid>();
		}
		if( m_scrollView == null )
		{
			m_scrollView = base.transform.Find("Frame/CharacterList/Scroll View").GetComponent<UIScrollView>();
		}
		if( m_lvName == null )
		{
			m_lvName = base.transform.Find("Frame/Character/LvName").GetComponent<UILabel>();
		}
		if( m_starList.Count == 0 )
		{
			for( int i = 0; i < 6; i++ )
			{
				int star = i + 1;
				GameObject starObj = base.transform.Find("Frame/Character/StarList/Star" + star.ToString()).gameObject;
				m_starList.Add( starObj );
			}
		}
		if( m_exp == null )
		{
			m_exp = base.transform.Find("Frame/Character/Exp").GetComponent<UISlider>();
		}
		if( m_totalHp == null )
		{
			m_totalHp = base.transform.Find("Frame/Character/Info/Hp/Value").GetComponent<UILabel>();
		}
		if( m_totalAtk == null )
		{
			m_totalAtk = base.transform.Find("Frame/Character/Info/Atk/Value").GetComponent<UILabel>();
		}
		if( m_totalDef == null )
		{
			m_totalDef = base.transform.Find("Frame/Character/Info/Def/Value").GetComponent<UILabel>();
		}
		if( m_rtSpawnPoint == null )
		{
			m_rtSpawnPoint = base.transform.Find("Frame/Character/RTCamera/SpawnPoint").gameObject;
		}
		if( m_gridCharacterEquipment == null )
		{
			m_gridCharacterEquipment = base.transform.Find("Frame/Character/Grid").GetComponent<UIGrid>();
		}
		if( m_gridCharacterEquipmentList.Count == 0 )
		{
			// Each slot gets slot number i + 1, which SetIconEmpty casts to an eItemPart. The part
			// stored here stays with the slot for later SetItemInfo calls, because the slot's
			// Clear does not reset it.
			for( int i = 0; i < m_gridCharacterEquipment.GetChildList().Count; i++ )
			{
				GuiLobbyFriendCharacterList_Equipment gridCharacterEquipment = m_gridCharacterEquipment.GetChild( i ).GetComponent<GuiLobbyFriendCharacterList_Equipment>();
				gridCharacterEquipment.Clear();
				gridCharacterEquipment.SetIconEmpty( i + 1 );
				m_gridCharacterEquipmentList.Add( gridCharacterEquipment );
			}
		}
		if( m_unitInfo == null )
		{
			m_lvName.gameObject.SetActive( false );
			// Grade 0 matches no star index, so every star is switched off.
			SetStar( 0 );
			m_exp.gameObject.SetActive( false );
			
			m_totalHp.text = "-";
			m_totalAtk.text = "-";
			m_totalDef.text = "-";
		}
	}
	
	public void Refresh()
	{
		Refresh_Unit();
		RefreshCharacterList();
	}

	/// <summary>
	/// Redraws the eight equipment slots from m_unitInfo; with no unit selected it does nothing.
	/// </summary>
	public void Refresh_Unit()
	{
		if( m_unitInfo == null )
		{
			return;
		}

		// 캐릭터 & 장비
		TableCharacter.Param unitTable = TableMgr.Instance().m_tableCharacter.FindUnit( m_unitInfo.unitID );
		// Item list indices 1 to 8 map to slots 0 to 7. For example, m_itemList[3] fills
		// m_gridCharacterEquipmentList[2], and if it is empty that slot is labelled as part 3. The
		// slot list needs at least eight entries, and m_itemList needs at least nine.
		for( int i = 1; i < 9; i++ )
		{
			int itemID = m_unitInfo.m_itemList[ i ];
			if( itemID > 0 )
			{
				m_gridCharacterEquipmentList[ i - 1 ].Clear();
				
				ItemInfo itemInfo = ItemManager.Instance().FindItemInfo( itemID );
				m_gridCharacterEquipmentList[ i - 1 ].SetItemInfo( itemInfo );
			}
			else
			{
				m_gridCharacterEquipmentList[ i - 1 ].Clear();
				m_gridCharacterEquipmentList[ i - 1 ].SetIconEmpty( i );
			}
		}
	}
	
	private void RefreshCharacterList()
	{
		{
			List<Transform> list = m_gridCharacter.GetChildList();
			for( int i = 0; i < list.Count; i++ )
			{
				// DestroyImmediate removes the old rows at once, so they are no longer grid
				// children when the new rows are added.
				GameObject.DestroyImmediate( list[ i ].gameObject );
			}
		}
		
		// The list is copied so that sorting does not reorder the manager's own list, which Open
		// reads index 0 from.
		List<PlayerInfo> sortedList = new List<PlayerInfo>();
		sortedList.AddRange( UnitManager.Instance().GetFriendAllCharacaterInfoList() );
		
		if( m_sortLevel == true )
		{
			sortedList.Sort( SortByLevel ); 
		}
		else
		{
			sortedList.Sort( SortByGrade );
		}
		
		for( int i = 0; i < sortedList.Count; i++ )
		{
			PlayerInfo unit = sortedList[ i ];
			GameObject itemObject = GameObject.Instantiate( m_gridItemCharacter.gameObject ) as GameObject;
			if( itemObject != null )
			{
				GuiLobbyFriendCharacterList_Character gridUnitCharacter = itemObject.GetComponent<GuiLobbyFriendCharacterList_Character>();
				if( gridUnitCharacter != null )
				{
					gridUnitCharacter.Clear();
					gridUnitCharacter.SetUnitInfo( unit );
				}
				m_gridCharacter.AddChild( itemObject.transform );
				itemObject.SetActive( true );
				// Reset to unit scale after reparenting, so each row keeps its template size under
				// the grid.
				itemObject.transform.localScale = Vector3.one;
			}
		}
	}
	
	public void SetUnitInfo( PlayerInfo unitInfo )
	{
		// Clicking the character already shown does nothing, so the model is not rebuilt.
		// Reopening with the same PlayerInfo keeps the old panel.
		if( m_unitInfo == unitInfo )
		{
			return;
		}
		
		m_unitInfo = unitInfo;

		// gui
		m_lvName.gameObject.SetActive( true );
		m_exp.gameObject.SetActive( true );
		// m_unitInfo must be set first, because Refresh_Unit reads the item list from it.
		Refresh_Unit();
		
		// character model
		if( m_rtCharacter != null )
		{
			// The previous model is destroyed before a new one is taken from the pool, so only one
			// model sits under the spawn point.
			m_rtCharacter.Destroy();
			m_rtCharacter = null;
		}
		
		m_rtCharacter = UnitManager.Instance().GetUnitCharacterFromPool( m_unitInfo.unitID );
		if( m_rtCharacter != null )
		{
			m_rtCharacter.SetUnitInfo( unitInfo );
			m_rtCharacter.transform.parent = m_rtSpawnPoint.transform;
			m_rtCharacter.transform.localPosition = Vector3.zero;
			// If the pool returns null, the panel is still filled in, just without a model.
			m_rtCharacter.State = Unit.eState.Idle;
		}

		TableCharacter.Param unitCharacterTable = TableMgr.Instance().m_tableCharacter.FindUnit( m_unitInfo.unitID );
		// Korean shows the table Name; every other language shows NameEng.
		if( UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN )
		{
			SetLvName( m_unitInfo.level, Common.UNIT_LEVEL_MAX, unitCharacterTable.Name,  m_unitInfo.enchant );
		}
		else
		{
			SetLvName( m_unitInfo.level, Common.UNIT_LEVEL_MAX, unitCharacterTable.NameEng,  m_unitInfo.enchant );
		}
		
		SetStar( unitCharacterTable.Grade );
		
		// The exp ratio comes from the level table, based on the unit's exp and the character's
		// grade, and is put straight into the slider value.
		float ratio = TableMgr.Instance().m_tableCharacterLevel.GetRatioExp( m_unitInfo.exp, unitCharacterTable.Grade );
		SetExp( ratio );
		
		// The model's SetUnitInfo refreshed these stats on m_unitInfo itself; without a model they
		// are shown as they came.
		m_totalHp.text =  m_unitInfo.hp.ToString();
		m_totalAtk.text = m_unitInfo.atk.ToString();
		m_totalDef.text = m_unitInfo.def.ToString();
	}
	
	private void SetLvName( int curLevel, int maxLevel, string name, int enchant )
	{
		// For example, level 12, max 60, name "Ari", enchant 2 gives "Lv 12/60 Ari +2"; an enchant
		// of 0 still shows "+0".
		m_lvName.text = string.Format( "Lv {0}/{1} {2} +{3}", curLevel, maxLevel, name, enchant );
	}
	
	/// <summary>
	/// Lights only the star at index grade - 1. Grade 3 shows Star3 alone, and grades outside 1 to
	/// 6 show none.
	/// </summary>
	private void SetStar( int unitGrade )
	{
		for( int i = 0; i < m_starList.Count; i++ )
		{
			if( unitGrade - 1 == i )
			{
				m_starList[ i ].SetActive( true );
			}
			else
			{
				m_starList[ i ].SetActive( false );
			}
		}
	}
	
	private void SetExp( float ratio )
	{
		m_exp.value = ratio;
	}
	
	public void OnClick_SortType( GameObject obj )
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();
		// The toggle's object name picks the sort. Nothing happens while value is false, so a
		// toggle being unchecked never rebuilds the list.
		if( toggle.name.Equals( "Level" ) == true )
		{
			if( toggle.value == true )
			{
				m_sortLevel = true;
				RefreshCharacterList();
			}
		}
		else if( toggle.name.Equals( "Grade" ) == true )
		{
			if( toggle.value == true )
			{
				m_sortLevel = false;
				RefreshCharacterList();
			}
		}
	}
    
    /// <summary>
    /// Sorts from highest level to lowest. Equal levels are ordered by the table Name through
    /// culture-sensitive string.Compare.
    /// </summary>
    static public int SortByLevel( PlayerInfo a1, PlayerInfo a2 )
    {
		if( a1.level > a2.level )
		{
			return -1;
		}
		else if( a1.level < a2.level )
		{
			return 1;
		}
		
		TableCharacter.Param unitCharacterTable1 = TableMgr.Instance().m_tableCharacter.FindUnit( a1.unitID );
		TableCharacter.Param unitCharacterTable2 = TableMgr.Instance().m_tableCharacter.FindUnit( a2.unitID );
		return string.Compare( unitCharacterTable1.Name, unitCharacterTable2.Name );
    }
    
    /// <summary>
    /// Higher grade first, then higher level, then table Name.
    /// </summary>
    static public int SortByGrade( PlayerInfo a1, PlayerInfo a2 )
    {
		TableCharacter.Param unitCharacterTable1 = TableMgr.Instance().m_tableCharacter.FindUnit( a1.unitID );
		TableCharacter.Param unitCharacterTable2 = TableMgr.Instance().m_tableCharacter.FindUnit( a2.unitID );
		
		if( unitCharacterTable1.Grade != unitCharacterTable2.Grade )
		{
			// The difference is positive when a2 has the higher grade, so a2 sorts first. For
			// example, grades 5 and 3 give 3 - 5 = -2, so a1 (grade 5) comes before a2.
			return unitCharacterTable2.Grade - unitCharacterTable1.Grade;
		}
		
		if( a1.level > a2.level )
		{
			return -1;
		}
		else if( a1.level < a2.level )
		{
			return 1;
		}
		return string.Compare( unitCharacterTable1.Name, unitCharacterTable2.Name );
    }
}
