/*
 * One pending friend request row. It shows the requester's level, name, time since last login and
 * leader icon. It has buttons to accept, view or delete the request, and each sends a server
 * request keyed by the user index cast to uint.
 */
using UnityEngine;

public class GuiLobbyFriend_FindWaitAccept_GridFriend : MonoBehaviour 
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
		// Elapsed time is the current tick minus the friend's last login tick, rounded to int
		// after passing through float.
		int elapsedTick = Mathf.RoundToInt( (float)( curTick - friendInfo.m_lastTime ) );
		string strTime = TimeManager.Instance().GetVeryShortKoreanTimeString( elapsedTick );
		m_lastConTime.text = string.Format( "최종 접속 {0} 전", strTime );
		
		// 대표캐릭터
		TableCharacter.Param unitCharacterTable = TableMgr.Instance().m_tableCharacter.FindUnit( friendInfo.m_leaderUnitID );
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
	
	public void OnClick_Accept()
	{
		NetGameServer.Instance().GAME_FRIEND_ACCEPT_ADD_REQ( (uint)m_userFriendInfo.m_userIndex );
	}
	
	public void OnClick_View()
	{
		// The viewed friend is recorded before the request goes out, as the search row does, so
		// later code can read it through GetViewFriendInfo.
		GuiLobbyFriend.Instance.SetViewFriendInfo( m_userFriendInfo );
		
		NetGameServer.Instance().GAME_FRIEND_VIEW_REQ( (uint)m_userFriendInfo.m_userIndex, EGameMode.GameMode_Dungeon );
	}
	
	public void OnClick_Del()
	{
		// Only sends the request; this row stays on screen until the list is refreshed again.
		NetGameServer.Instance().GAME_FRIEND_ACCEPT_DEL_REQ( (uint)m_userFriendInfo.m_userIndex );
	}
}
