#region Header
/**
 *
 * 名称 : 영웅 아레나 
 * 설명 : 클래스
 *
 */
#endregion Header

#region Header
using System.Collections.Generic;
using UnityEngine;
#endregion Header


/// <summary>
/// Arena lobby panel. It shows the player's win, loss, score and rank record, and a ranking list
/// built by cloning a hidden template row into a grid.
/// </summary>
public class GuiLobbyArena : SingletonUi<GuiLobbyArena>
{
	//-------------------------------------------------------------------------------------------------------
	//
	// 필드
	//
	//-------------------------------------------------------------------------------------------------------
	#region Field
	UIScrollView				m_scrollView;
	UIGrid						m_grid;
	GuiLobbyArena_Rank			m_gridItemRank;
	/// <summary>
	/// Reset to All on every Open.
	/// </summary>
	EArenaTab					m_eArenaTab;
	[SerializeField]
	UILabel						m_labelWin;
	[SerializeField]
	UILabel						m_labelLose;
	[SerializeField]
	UILabel						m_labelRanking;
	[SerializeField]
	UILabel						m_labelScore;
	/// <summary>
	/// A ranking row's visit button sets this before requesting that user's info, so it holds the
	/// record being viewed.
	/// </summary>
	ArenaRankInfo				m_viewRankInfo; 
	#endregion


	//-------------------------------------------------------------------------------------------------------
	//
	// 프로퍼티
	// 
	//-------------------------------------------------------------------------------------------------------
	#region Property 
	/// <summary>
	/// 기록 보기 정보
	/// </summary>
	public ArenaRankInfo ViewRankInfo
	{
		get{ return m_viewRankInfo; }
		set{ m_viewRankInfo = value; }
	}
	#endregion





	//-------------------------------------------------------------------------------------------------------
	//
	// 이벤트
	// 
	//-------------------------------------------------------------------------------------------------------
	#region Function
	public void Open( )
	{
		if( 	gameObject.activeSelf == false )
		{
			gameObject.SetActive( true );
		}
		m_eArenaTab = EArenaTab.All;

		// Reset caches the scroll view, grid and template and hides the template. Refresh returns
		// early until Reset has run.
		Reset();

		// 기록
		string winsText = TableMgr.Instance().GetString( "text_wins_format" );
		string loseText = TableMgr.Instance().GetString( "text_lose_format" );
		string scoreText = TableMgr.Instance().GetString( "text_score_format" );
		string rankText = TableMgr.Instance().GetString( "text_rank_format" );

		// Each localized format takes one argument, e.g. the wins format is filled with
		// m_recordWin.
		m_labelWin.text = string.Format( winsText, UserInfoManager.Instance().m_recordWin );
		m_labelLose.text = string.Format( loseText, UserInfoManager.Instance().m_recordLose  );
		m_labelScore.text = string.Format( scoreText, UserInfoManager.Instance().m_recordScore );

		// A rank of zero or less means unranked and is shown as "-" inside the rank format.
		if( UserInfoManager.Instance().m_recordRank > 0 )
		{
			m_labelRanking.text = string.Format( rankText, UserInfoManager.Instance().m_recordRank );
		}
		else
		{
			m_labelRanking.text = string.Format( rankText, "-" );
		}

		// 요청
		NetGameServer.Instance().GAME_ARENA_RANKING_LIST_REQ();

	}

	public void Close()
	{
		if( 	gameObject.activeSelf == true )
		{
			gameObject.SetActive( false );
		}

		// Closing sends the lobby back to the main menu unless the current menu is HeroArena,
		// which is left as it is.
		StageLobby stageLobby = StageManager.Instance().CurrentStage as StageLobby;
		if( 	stageLobby != null &&
				stageLobby.EStageMenu != EStageLobbyMenu.HeroArena )
		{
			// 메뉴 상태 초기화
			stageLobby.ChangeMenu( EStageLobbyMenu.Main );
		}
	}

	public void Reset()
	{
		if( m_scrollView == null )
		{
			m_scrollView = transform.Find( "Frame/View/FrameRanking/Scroll View" ).GetComponent<UIScrollView>();
		}
		if( m_grid == null )
		{
			m_grid = transform.Find( "Frame/View/FrameRanking/Scroll View/Grid" ).GetComponent<UIGrid>();
		}
		if( m_gridItemRank == null )
		{
			m_gridItemRank = transform.Find( "Frame/View/FrameRanking/Scroll View/GridItemRank" ).GetComponent<GuiLobbyArena_Rank>();
		}
		// The template stays hidden; each clone is activated on its own.
		m_gridItemRank.gameObject.SetActive( false );
	}

	public void Refresh( EArenaTab eRankType )
	{
		if( m_grid == null )
		{
			return;
		}

		// 그리드에 있는 정보 리스트를 파괴 한다.
		List<Transform> childList = m_grid.GetChildList();
		for( int ii = 0; ii < childList.Count; ++ii )
		{
			// DestroyImmediate removes the old rows within this call, so they are gone before the
			// new rows are added.
			GameObject.DestroyImmediate( childList[ ii ].gameObject );
		}

		// Equal consecutive scores share a rank, and the next different score takes its list
		// position. For example, scores 900, 900, 800 give ranks 1, 1, 3: at index 1 the scores
		// match and rank stays 1, and at index 2 they differ so rank becomes 3.
		int rank = 1;
		List<ArenaRankInfo> rankInfoList = UserInfoManager.Instance().m_arenaRankInfoList;
		for( int ii = 0; ii < rankInfoList.Count; ++ii )
		{
			ArenaRankInfo rankInfo = rankInfoList[ ii ];

			// Clones the hidden template, so each clone starts inactive.
			GameObject gridItemRankObj = GameObject.Instantiate( m_gridItemRank.gameObject ) as GameObject;
			if( gridItemRankObj != null )
			{
				GuiLobbyArena_Rank gridItemRank = gridItemRankObj.GetComponent<GuiLobbyArena_Rank>();
				if( gridItemRank != null )
				{
					if( ii > 0 )
					{
						ArenaRankInfo previous = rankInfoList[ ii - 1 ];
						// A null previous entry leaves the rank unchanged.
						if( 	previous != null &&
								previous.m_score != rankInfo.m_score )
						{
							rank = ii + 1;
						}
					}

					// 보여지는 정보 설정
					gridItemRank.Reset();
					gridItemRank.SetRank( rank, rankInfo );
				}

				// 그리드에 추가
				m_grid.AddChild( gridItemRankObj.transform );
				gridItemRankObj.SetActive( true );
				// Scale is reset to one after the row is added to the grid.
				gridItemRankObj.transform.localScale = Vector3.one;
			}
		}

		// Scrolls back to the start after the rebuild.
		m_scrollView.ResetPosition();
	}


	/// <summary>
	/// 상위 탭 이벤트 
	/// </summary>
	/// <param name="obj">Object.</param>
	public void OnClick_TabRankType( GameObject obj )
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();
		// The toggle's name picks the tab. Only a toggle that is now on triggers a refresh; a
		// toggle turning off is ignored.
		if( toggle.name.Equals( "TabRankingAll" ) )
		{
			if( toggle.value == true )
			{
				// 전체기록
				Refresh( EArenaTab.All );
			}
		}
		else if( toggle.name.Equals( "TabRankingFriend" ) )
		{
			if( toggle.value == true )
			{
				// 친구 기록
				Refresh( EArenaTab.Friend );
			}
		}
	}





	//-------------------------------------------------------------------------------------------------------
	// 하위 메뉴 버튼 이벤트
	//-------------------------------------------------------------------------------------------------------

	/// <summary>
	/// 준비 버튼
	/// </summary>
	public void OnClick_Ready()
	{
		// Opens the ready panel on top; this panel stays open.
		SingletonUi<GuiLobbyArenaReady>.Instance.Open();
	}
	#endregion Function
}
