#region Header
/**
 *
 * 名称 : 영웅 아레나 준비
 * 설명 : 클래스
 *
 */
#endregion Header

#region Header
using System.Collections.Generic;
using UnityEngine;
#endregion Header


/// <summary>
/// Arena team-ready panel. It places PvP-team heroes into fixed slots and starts a match if there
/// are enough tickets and team members.
/// </summary>
public class GuiLobbyArenaReady : SingletonUi<GuiLobbyArenaReady>
{
	//-------------------------------------------------------------------------------------------------------
	//
	// 필드
	//
	//-------------------------------------------------------------------------------------------------------
	#region Field
	[SerializeField]
	List<GuiMyCharacterList_TeamCharacter>	m_teamHeroList = new List<GuiMyCharacterList_TeamCharacter>();
	#endregion





	//-------------------------------------------------------------------------------------------------------
	//
	// 이벤트
	// 
	//-------------------------------------------------------------------------------------------------------
	#region Function
	public void Open()
	{
		if( gameObject.activeSelf == false )
		{
			gameObject.SetActive( true );
		}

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

	private void Clear()
	{
		for( int ii = 0; ii < m_teamHeroList.Count; ++ii )
		{
			GuiMyCharacterList_TeamCharacter heroBG = m_teamHeroList[ ii ];
			if( heroBG != null )
			{
				heroBG.Reset();
				// Slot index ii gets team position ii+1, so positions are 1-based.
				heroBG.SetTeamPos( (byte)( ii + 1 ) );
			}
		}
	}
	
	public void Refresh()
	{
		// 팀 캐릭터 배경 리스트 리프레쉬
		for( int ii = 0; ii < m_teamHeroList.Count; ++ii )
		{
			GuiMyCharacterList_TeamCharacter heroBG = m_teamHeroList[ ii ];
			if( heroBG != null )
			{
				// Every slot is cleared before reassignment, so heroes taken off the team
				// disappear.
				heroBG.Reset();
			}
		}

		// heroBG리스트
		List<PlayerInfo> characterInfoList = UnitManager.Instance().GetMyAllCharacaterInfoList();
		for( int ii = 0; ii < characterInfoList.Count; ++ii )
		{
			PlayerInfo info = characterInfoList[ ii ];
			// Only heroes with teamPvp equal to 1 are placed. teamPvpPos picks the slot, e.g.
			// position 3 maps to index 2. The position must not exceed the slot count.
			if( info.teamPvp == 1 )
			{
				byte teamPos = info.teamPvpPos;
				// Position 0 means no slot and is skipped.
				if( teamPos > 0 )
				{
					GuiMyCharacterList_TeamCharacter heroBG = m_teamHeroList[ teamPos - 1 ];
					// If two heroes share a position, the first one in list order keeps the slot.
					if( heroBG.GetUnit() == null )
					{
						heroBG.SetUnit( info );
					}
				}
			}
		}
	}
	#endregion





	//-------------------------------------------------------------------------------------------------------
	//
	// 버튼
	// 
	//-------------------------------------------------------------------------------------------------------
	#region Function

	/// <summary>
	/// 영웅 버튼
	/// </summary>
	public void OnButton_Hero()
	{
		StageLobby stageLobby = StageManager.Instance().CurrentStage as StageLobby;
		if( stageLobby != null )
		{
			// Switches the lobby menu to HeroArena.
			stageLobby.ChangeMenu( EStageLobbyMenu.HeroArena );
		}
	}

	public void OnButton_Start()
	{
		// 던전 티켓 체크
		if( UserInfoManager.Instance().m_dungeonTicket < 2 )
		{
			// Starting needs at least 2 dungeon tickets; with fewer, a message is shown and no
			// request is sent.
			string openMsg = TableMgr.Instance().GetString( "TEXT_GuiMsgBox_NotDungeonTicket" );
			SingletonUiSystem<GuiMsgBox>.Instance.Open( openMsg );

			return;
		}

		int totalExp = 0;
		int heroCount = 0;
		List<PlayerInfo> characterInfoList = UnitManager.Instance().GetMyAllCharacaterInfoList();
		for( int ii = 0; ii < characterInfoList.Count; ++ii )
		{
			PlayerInfo info = characterInfoList[ ii ];
			if( info.teamPvp == 1 )
			{
				// Sums the exp of every PvP-team hero, e.g. 100, 250 and 400 give 750.
				totalExp += info.exp;
				heroCount += 1;
			}
		}

		// An empty team stops with a message before any request is sent.
		if( heroCount <= 0 )
		{
			string openMsg = TableMgr.Instance().GetString( "TEXT_GuiMsgBox_NotPartyCount" );
			SingletonUiSystem<GuiMsgBox>.Instance.Open( openMsg );
			return;
		}

		// The start request carries only the summed exp.
		NetGameServer.Instance().GAME_ARENA_START_REQ( totalExp );
	}
	#endregion Function
}
