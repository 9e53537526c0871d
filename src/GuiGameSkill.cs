#region Header
/**
 * 名称：게임 스킬 UI 
 * 설명 : 클래스
 * 
 */
#endregion Header

#region Header
using System.Collections.Generic;
using UnityEngine;
#endregion Header


/// <summary>
/// Singleton panel whose grid children each carry a GuiGameSkill_GridSkillGroup slot. Open clears
/// the slots and then fills them from the player's units.
/// </summary>
public class GuiGameSkill : SingletonUi<GuiGameSkill>
{
	GuiGameSkill_GridSkillGroup			m_gridSkillGroup;
	UIGrid								m_grid;

	#region Function
	//-------------------------------------------------------------------------------------------------------
	// 생성 / 파괴
	//-------------------------------------------------------------------------------------------------------
	public void Open( )
	{
		if( 	gameObject.activeSelf == false )
		{
			gameObject.SetActive( true );
		}

		// Clear must run before Refresh. It is the only place m_grid is looked up, and Refresh
		// returns early while m_grid is null.
		Clear();
		Refresh();
	}

	public void Close()
	{
		if( 	gameObject.activeSelf == true )
		{
			gameObject.SetActive( false );
		}
	}

	public void Clear()
	{
		if( m_grid == null )
		{
			// Looked up once and then cached. If "Frame/Grid" is missing, Find returns null and
			// GetComponent throws.
			m_grid = transform.Find( "Frame/Grid" ).GetComponent<UIGrid>();
		}

		List<Transform> childList = m_grid.GetChildList();
		for( int ii = 0; ii < childList.Count; ++ii )
		{
			Transform trGridBg = childList[ ii ];
			GuiGameSkill_GridSkillGroup skillItem = trGridBg.GetComponent<GuiGameSkill_GridSkillGroup>();

			if( skillItem != null )
			{
				// The slot's Clear hides its GameObject, so a slot stays hidden until SetUnit
				// fills it.
				skillItem.Clear();
			}
		}
	}
	
	public void Refresh()
	{
		if( m_grid == null )
		{
			return;
		}

		List<Transform> childList = m_grid.GetChildList();
		for( int ii = 0; ii < childList.Count; ++ii )
		{
			Transform trGridBg = childList[ ii ];
			GuiGameSkill_GridSkillGroup skillItem = trGridBg.GetComponent<GuiGameSkill_GridSkillGroup>();

			if( skillItem != null )
			{
				skillItem.Clear();
			}
		}

		List<UnitCharacter> myUnitList = null;
		// Dungeon mode shows the player's character list; every other mode uses the arena hero
		// list.
		if( UserInfoManager.Instance().m_eGameMode == EGameMode.GameMode_Dungeon )
		{
			myUnitList = UnitManager.Instance().GetMyCharacaterList();
		}
		else
		{
			myUnitList = UnitManager.Instance().GetMyArenaHeroList();
		}

		for( int ii = 0; ii < myUnitList.Count; ++ii )
		{
			// Units beyond the number of grid children are dropped. For example, 5 units and 4
			// slots fill slots 0–3 and skip the fifth unit. Slots beyond the unit count stay
			// cleared.
			if( ii >= childList.Count )
			{
				break;
			}

			UnitCharacter unitCharacter = myUnitList[ ii ];
			Transform trGridBg = childList[ ii ];
			GuiGameSkill_GridSkillGroup skillItem = trGridBg.GetComponent<GuiGameSkill_GridSkillGroup>();

			if( skillItem != null )
			{
				skillItem.SetUnit( unitCharacter );
			}
		}
	}



	void Update()
	{
	}
	#endregion

}
