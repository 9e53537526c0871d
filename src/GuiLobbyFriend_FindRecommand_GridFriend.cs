/*
 * One row in the friend search or recommendation list. It shows a user's level, name, time since
 * last login and leader character icon. It sends either a view request or a friend-add request for
 * that user.
 */
using UnityEngine;

public class GuiLobbyFriend_FindRecommand_GridFriend : MonoBehaviour 
{
	[SerializeField]
	private UITexture m_icon = null;
	[SerializeField]
	private UILabel m_level = null;
	[SerializeField]
	private UILabel m_name = null;
	[SerializeField]
	private UILabel m_lastConTime = null;
	
	private UserFriendInfo m_userFriendInfo = null;
	
	public void SetInfo( UserFriendInfo friendInfo )
	{
		m_userFriendInfo = friendInfo;
		SetLevel( friendInfo.m_userLevel );
		SetName( friendInfo.m_userName );
		
		long curTick = TimeManager.Instance().GetCurrentTick();
		// The tick difference is cast to float and rounded to int, which loses precision for very
		// large differences. The time-string helper then formats the elapsed value.
		int elapsedTick = Mathf.RoundToInt( (float)( curTick - friendInfo.m_lastTime ) );
		string strTime = TimeManager.Instance().GetVeryShortKoreanTimeString( elapsedTick );
		m_lastConTime.text = string.Format( "최종 접속 {0} 전", strTime );
		
		// 대표캐릭터
		TableCharacter.Param unitCharacterTable = TableMgr.Instance().m_tableCharacter.FindUnit( friendInfo.m_leaderUnitID );
		// If the leader unit is missing from the table, the icon is left as it was.
		if( unitCharacterTable != null )
		{
			SetIcon( unitCharacterTable.IconPath + unitCharacterTable.Icon );
		}
	}
	
	private void SetIcon( string path )
	{
		Texture texture = AssetBundleManager.Instance().Load( path, typeof( Texture ) ) as Texture;
		m_icon.mainTexture = texture;
	}
	
	private void SetName( string name )
	{
		m_name.text = name;
	}
	
	private void SetLevel( int value )
	{
		m_level.text = string.Format( "Lv{0}", value );
	}
	
	public void OnClick_View()
	{
		// The friend is stored before the view request is sent, so GuiLobbyFriend knows who is
		// being viewed when the reply arrives. GuiLobbyFriendMenu reads this same value when
		// asking for the friend's character list.
		GuiLobbyFriend.Instance.SetViewFriendInfo( m_userFriendInfo );
		
		NetGameServer.Instance().GAME_FRIEND_VIEW_REQ( (uint)m_userFriendInfo.m_userIndex, EGameMode.GameMode_Dungeon );
	}
	
	public void OnClick_Add()
	{
		NetGameServer.Instance().GAME_FRIEND_ADD_REQ( (uint)m_userFriendInfo.m_userIndex );
	}
}
