#region Header
/**
 *
 * 名称 : 아레나 랭킹 스크롤 뷰
 * 설명 : 클래스
 *
 */
#endregion Header

#region Header
using UnityEngine;
#endregion Header


/// <summary>
/// One ranking row. It shows rank, nickname and score, and its visit button requests that user's
/// info.
/// </summary>
public class GuiLobbyArena_Rank : MonoBehaviour
{
	//-------------------------------------------------------------------------------------------------------
	//
	// 필드
	//
	//-------------------------------------------------------------------------------------------------------
	#region Field
	[SerializeField]
	UILabel				m_labelRank;
	[SerializeField]
	UILabel				m_labelName;
	[SerializeField]
	UILabel				m_labelPoint;
	/// <summary>
	/// Null after Reset and set by SetRank. OnButton_Visit does nothing while it is null.
	/// </summary>
	ArenaRankInfo		m_rankInfo;
	#endregion





	//-------------------------------------------------------------------------------------------------------
	//
	// 이벤트
	// 
	//-------------------------------------------------------------------------------------------------------
	#region Function
	public void Reset()
	{
		m_rankInfo = null;

		string winsText = TableMgr.Instance().GetString( "text_wins_format" );
		string loseText = TableMgr.Instance().GetString( "text_lose_format" );
		string scoreText = TableMgr.Instance().GetString( "text_score_format" );
		string rankText = TableMgr.Instance().GetString( "text_rank_format" );

		// A placeholder row shows rank 0, a blank name and score 0 through the localized formats.
		m_labelRank.text = string.Format( rankText, 0 );
		m_labelName.text = string.Empty;
		m_labelPoint.text = string.Format( scoreText, 0 );
	}

	public void SetRank( int rank, ArenaRankInfo rankInfo )
	{
		m_rankInfo = rankInfo;

		string winsText = TableMgr.Instance().GetString( "text_wins_format" );
		string loseText = TableMgr.Instance().GetString( "text_lose_format" );
		string scoreText = TableMgr.Instance().GetString( "text_score_format" );
		string rankText = TableMgr.Instance().GetString( "text_rank_format" );

		// For example, rank 3 with score 1500 fills the rank and score formats with 3 and 1500.
		m_labelRank.text = string.Format( rankText, rank );
		m_labelName.text = rankInfo.m_userNickName;
		m_labelPoint.text = string.Format( scoreText, rankInfo.m_score );
	}
	#endregion Function





	//-------------------------------------------------------------------------------------------------------
	//
	// 버튼
	// 
	//-------------------------------------------------------------------------------------------------------
	#region Function
	public void OnButton_Visit()
	{
		if( m_rankInfo == null )
		{
			return;
		}

		// 기록보기
		GuiLobbyArena.Instance.ViewRankInfo = m_rankInfo;

		// 타유저 정보 요청
		NetGameServer.Instance().GAME_FRIEND_VIEW_REQ( (uint)m_rankInfo.m_userIndex, EGameMode.GameMode_Arena );
	}
	#endregion Function
}
