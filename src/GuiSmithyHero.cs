/*
 * Drives a smithy screen for heroes. The player picks a target hero, then picks a material hero
 * from a scrolling grid, and two frames show the enchant or mix step for that pair. Open resets
 * state and binds child components in Clear, SetDestItemInfo pushes the target into both frames
 * and rebuilds the grid, and each grid slot writes the material choice back through SrcItemInfo.
 * The grid is built from the unit manager's hero list, filtered by the current tab and sorted by
 * grade, level and name. Clear must run before the other public methods, since they use the
 * references it finds.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiSmithyHero : SingletonUi<GuiSmithyHero>
{
	/// <summary>
	/// Hidden template slot; Refresh_Item clones it once per listed hero.
	/// </summary>
	private GuiSmithyHero_Hero	   		m_gridItemEquipment	= null;
	private UIGrid						m_grid				= null;
	private UIScrollView				m_scrollView		= null;

	private eSmithyHeroTabMenu			m_curTabMenu;
	private GuiSmithyHero_HeroPopup	m_itemPopup			= null;

	private GuiSmithyHero_Enchant		m_frameEnchant		= null;
	private GuiSmithyHero_Mix			m_frameMix			= null;

	/// <summary>
	/// Target hero the frames work on. SrcItemInfo holds the material hero chosen in the grid,
	/// which the frames and each slot's highlight read.
	/// </summary>
	private PlayerInfo					m_destItemInfo		= null;
	private PlayerInfo					m_srcItemInfo		= null;

	private bool						m_sortAscending		= false;



	public eSmithyHeroTabMenu GetMenu()
	{
		return m_curTabMenu;
	}
	
	public PlayerInfo GetDestItemInfo()
	{
		return m_destItemInfo;
	}


	/// <summary>
	/// Clear must have run first, because both frames are used without a null check. The frames get
	/// the target before Refresh_DestFrame so that they redraw with it.
	/// </summary>
	public void SetDestItemInfo( PlayerInfo itemInfo )
	{
		m_destItemInfo = itemInfo;

		m_frameEnchant.SetDestItemInfo( m_destItemInfo );
		m_frameMix.SetDestItemInfo( m_destItemInfo );

		Refresh_DestFrame( m_curTabMenu );
		
		Refresh_Item();
	}

	public PlayerInfo SrcItemInfo
	{
		set
		{
			m_srcItemInfo = value;
		}
		get
		{
			return m_srcItemInfo;
		}
	}
	
	void SetUpgradeStone( int value )
	{
	}

	/// <summary>
	/// Clear runs before the tab is stored, so every open drops any previous target and material.
	/// </summary>
	public void Open( eSmithyHeroTabMenu menu )
	{
		if( gameObject.activeSelf == false ) gameObject.SetActive( true );

		Clear();
			
		m_curTabMenu = menu;

		Close_ItemPopup_Item();
	}
	
	public void Close()
	{
		if( gameObject.activeSelf == true ) gameObject.SetActive( false );

		// Also closes the inventory screen's popups.
		SingletonUi<GuiInventory>.Instance.Close_ItemPopup_Character();
		SingletonUi<GuiInventory>.Instance.Close_ItemPopup_Item();
	}

	public void Clear()
	{
		m_destItemInfo	= null;
		m_srcItemInfo	= null;

		if( m_gridItemEquipment == null )
			m_gridItemEquipment = transform.Find("Frame/FrameSrcItem/Scroll View/GridItemEquipment").GetComponent<GuiSmithyHero_Hero>();
		m_gridItemEquipment.gameObject.SetActive(false);

		if( m_grid == null )
			m_grid = transform.Find("Frame/FrameSrcItem/Scroll View/Grid").GetComponent<UIGrid>();
		
		if( m_scrollView == null ) 
			m_scrollView = transform.Find("Frame/FrameSrcItem/Scroll View").GetComponent<UIScrollView>();

		if( m_itemPopup == null )
			m_itemPopup = transform.Find("Frame/FrameSrcItem/ItemPopup").GetComponent<GuiSmithyHero_HeroPopup>();

		if( m_frameEnchant == null )
			m_frameEnchant = transform.Find("Frame/FrameDestItem/FrameEnchant").GetComponent<GuiSmithyHero_Enchant>();

		if( m_frameMix == null )
			m_frameMix = transform.Find("Frame/FrameDestItem/FrameMix").GetComponent<GuiSmithyHero_Mix>();


		// The frames reset after the material is cleared, so their Refresh sees no material.
		m_frameEnchant.Reset();
		m_frameMix.Reset();
	}


	public void Open_ItemPopup_Item( ItemInfo itemInfo )
	{
		m_itemPopup.Open();
		m_itemPopup.SetItemInfo( itemInfo );
	}
	
	public void Close_ItemPopup_Item()
	{
		m_itemPopup.Close();
	}

	public void Refresh_DestFrame( eSmithyHeroTabMenu menu )
	{
		// With no target, the tab is left unchanged and neither frame is toggled.
		if( m_destItemInfo == null )
			return;

		m_curTabMenu = menu;

		if( m_curTabMenu == eSmithyHeroTabMenu.Enchant )
		{
			m_frameEnchant.gameObject.SetActive(true);
			m_frameMix.gameObject.SetActive(false);

			m_frameEnchant.Refresh();
		}
		else if( m_curTabMenu == eSmithyHeroTabMenu.Mix )
		{
			m_frameEnchant.gameObject.SetActive(false);
			m_frameMix.gameObject.SetActive(true);

			m_frameMix.Refresh();
		}
	}

	/// <summary>
	/// Updates each slot's selection highlight without rebuilding the grid.
	/// </summary>
	public void Refresh_ItemOnly()
	{
		if( m_grid == null )
			return;
	
		for( int i=0; i<m_grid.GetChildList().Count; i++ )
		{
			GuiSmithyHero_Hero item = m_grid.GetChild(i).GetComponent<GuiSmithyHero_Hero>();

			if( item != null )
				item.Refresh();
		}
	}
	
	public void Refresh_Item()
	{
		if( m_grid == null )
			return;
		
		// +강화석 개수 보여주기 
		SetUpgradeStone( UserInfoManager.Instance().m_upgradeStone );
		
		
		var childs = m_grid.GetChildList();
		
		for (int i = 0; i < childs.Count; i++)
		{
			// DestroyImmediate removes the old slots at once, so they are gone before new ones are
			// added in the same call.
			DestroyImmediate(childs[i].gameObject);
		}
		

		// 강환할 것이 비어있다면 리스트 비우자 
		if( m_destItemInfo == null )
		{
			m_scrollView.ResetPosition();
			return;
		}


		// 리스트 모으기 
		List<PlayerInfo> sortList = new List<PlayerInfo>();
		sortList.Clear();

		for( int i=0; i<UnitManager.Instance().GetMyAllCharacaterInfoList().Count; i++ )
		{
			PlayerInfo item			= UnitManager.Instance().GetMyAllCharacaterInfoList()[i];

			// Only heroes with team 0 are considered for either tab.
			if( item.team == 0 )
			{
				TableCharacter.Param dbItem0  = TableMgr.Instance().m_tableCharacter.FindUnit( item.unitID );
				TableCharacter.Param dbItem1  = TableMgr.Instance().m_tableCharacter.FindUnit( m_destItemInfo.unitID );
			
				if( m_curTabMenu == eSmithyHeroTabMenu.Enchant )
				{
					if( item.team == 0 && item.teamPvp == 0 && item.leader == 0 )
					{
						sortList.Add( item );
					}
				}
				else if( m_curTabMenu == eSmithyHeroTabMenu.Mix )
				{
					// Mix lists only heroes at both the level cap and the enchant cap whose grade
					// equals the target's. For example, a grade 4 target lists only grade 4
					// heroes.
					if( item.level >= Common.UNIT_LEVEL_MAX && item.enchant >= Common.UNIT_ENCHANT_MAX && item.team == 0 && item.teamPvp == 0 && item.leader == 0 && dbItem1.Grade == dbItem0.Grade )
					{
						sortList.Add( item );
					}
				}
			}
		}

		// m_sortAscending is set by OnClick_TabSort.
		if( m_sortAscending == true )
			sortList.Sort(SortByGradeAscending);
		else
			sortList.Sort(SortByGradeDecending);


		for( int i=0; i<sortList.Count; i++ )
		{
			PlayerInfo item = sortList[i];

			// Skips the target itself by reference, so it cannot be picked as its own material.
			if( m_destItemInfo == item )
				continue;

			if( item.team == 0 && item.teamPvp == 0 && item.leader == 0 )
			{
				GameObject obj	= Instantiate(m_gridItemEquipment.gameObject) as GameObject;
			
				if( obj != null )
				{
					GuiSmithyHero_Hero slot = obj.GetComponent<GuiSmithyHero_Hero>();
				
					if( slot != null )
					{
						slot.Reset();
						slot.SetItemInfo( item );
					}
					
					m_grid.AddChild( obj.transform );
					obj.SetActive( true );
					
					// Scale is reset to one after the clone is placed under the grid.
					obj.transform.localScale = Vector3.one;
				}
			}
		}

		m_scrollView.ResetPosition();
	}

	public void OnClick_TabMenu( GameObject obj )
	{
	}

	public void OnClick_TabSort( GameObject obj )
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();

		// Both toggles fire on change, but only the one turning on acts, so a switch rebuilds the
		// grid once.
		if( toggle.name.Equals("GradeAscending") )
		{
			if( toggle.value == true )
			{
				m_sortAscending = true;
				
				Refresh_Item();
			}
		}
		else if( toggle.name.Equals("GradeDecending") )
		{
			if( toggle.value == true )
			{
				m_sortAscending = false;
				
				Refresh_Item();
			}
		}
	}

    /// <summary>
    /// Orders by grade from low to high, then by level from high to low, then by name. For example,
    /// grades 3 and 5 put grade 3 first, and two grade 3 heroes at levels 20 and 10 put level 20
    /// first. The team check puts team 1 first, but every hero Refresh_Item lists has team 0, so
    /// that check never decides the order there.
    /// </summary>
    public static int SortByGradeAscending(PlayerInfo a1, PlayerInfo a2)
    {
		// 부대관련 처리 추가 2015-07-07
        if(a1.team != a2.team )
		{
			if( a1.team == 1 ) return -1;
			if( a2.team == 1 ) return 1;
		}


		
		// 등급 체크 
		TableCharacter.Param dbItem0  = TableMgr.Instance().m_tableCharacter.FindUnit( a1.unitID );
		TableCharacter.Param dbItem1  = TableMgr.Instance().m_tableCharacter.FindUnit( a2.unitID );

		if( dbItem0.Grade < dbItem1.Grade ) return -1;
		if( dbItem0.Grade > dbItem1.Grade ) return 1;



		// 레벨 체크 
		if( a1.level > a2.level ) return -1;
		if( a1.level < a2.level ) return 1;
		
		
		// 영웅 이름으로 가나다 순 
		return string.Compare(dbItem0.Name, dbItem1.Name);
    }
	
    /// <summary>
    /// Same as SortByGradeAscending except that grade runs from high to low. Level still runs from
    /// high to low and name still ascends.
    /// </summary>
    public static int SortByGradeDecending(PlayerInfo a1, PlayerInfo a2)
    {
		// 부대관련 처리 추가 2015-07-07
        if(a1.team != a2.team )
		{
			if( a1.team == 1 ) return -1;
			if( a2.team == 1 ) return 1;
		}


		
		// 등급 체크 
		TableCharacter.Param dbItem0  = TableMgr.Instance().m_tableCharacter.FindUnit( a1.unitID );
		TableCharacter.Param dbItem1  = TableMgr.Instance().m_tableCharacter.FindUnit( a2.unitID );

		if( dbItem0.Grade > dbItem1.Grade ) return -1;
		if( dbItem0.Grade < dbItem1.Grade ) return 1;



		// 레벨 체크 
		if( a1.level > a2.level ) return -1;
		if( a1.level < a2.level ) return 1;
		
		
		// 영웅 이름으로 가나다 순 
		return string.Compare(dbItem0.Name, dbItem1.Name);
    }
}
