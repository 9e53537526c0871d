/*
 * Panel for finding new friends. It fills a grid with search or recommendation results, leaving
 * out users already in UserInfoManager's friend list. It sends nickname searches and
 * recommendation requests to the server. The results come back through Refresh, which rebuilds
 * every row from the list it is given.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiLobbyFriend_FindRecommand : MonoBehaviour 
{
	[SerializeField]
	private UIInput m_input = null;
	
	[SerializeField]
	private UIScrollView m_scrollView = null;
	
	[SerializeField]
	private UIGrid m_grid = null;
	[SerializeField]
	private GuiLobbyFriend_FindRecommand_GridFriend m_gridFriend = null;
	
	/// <summary>
	/// Seconds left before another recommendation request is allowed; Update counts it down while
	/// the component is active.
	/// </summary>
	private float m_refreshCoolTime = 0f;
	
	public void Clear()
	{
		m_gridFriend.gameObject.SetActive( false );
	}
	
	public void Refresh( List<UserFriendInfo> friendList )
	{
		// destroy
		{
			List<Transform> list = m_grid.GetChildList();
			for( int i = 0; i < list.Count; i++ )
			{
				GameObject.DestroyImmediate( list[ i ].gameObject );
			}
		}
		
		// make list
		for( int i = 0; i < friendList.Count; i++ )
		{
			UserFriendInfo userFriendInfo = friendList[ i ];
			
			bool bNoAdd = false;
			// A user is skipped if any entry in m_friendList has the same m_userIndex. This
			// includes entries with m_acceptTime of 0, which the wait-accept panel treats as
			// pending.
			foreach( UserFriendInfo friendInfo in UserInfoManager.Instance().m_friendList )
			{
				if( userFriendInfo.m_userIndex == friendInfo.m_userIndex )
				{
					bNoAdd = true;
					break;
				}
			}
			if( bNoAdd == true )
			{
				continue;
			}
			
			GameObject itemObject = GameObject.Instantiate( m_gridFriend.gameObject ) as GameObject;
			if( itemObject != null )
			{
				GuiLobbyFriend_FindRecommand_GridFriend gridFriend = itemObject.GetComponent<GuiLobbyFriend_FindRecommand_GridFriend>();
				if( gridFriend != null )
				{
					gridFriend.SetInfo( userFriendInfo );
				}

				m_grid.AddChild( itemObject.transform );
				itemObject.SetActive( true );
				itemObject.transform.localScale = Vector3.one;
			}
		}
		// Scrolls back to the start after the rows are rebuilt.
		m_scrollView.ResetPosition();
	}
	
	public void Update()
	{
		if( m_refreshCoolTime > 0f )
		{
			m_refreshCoolTime -= Time.deltaTime;
		}
	}
	
	public void OnClick_Serarch()
	{
		// 닉네임 찾기
		string name = m_input.value;
		// The input is emptied before validation, so even an empty or rejected search clears the
		// field.
		m_input.value = string.Empty;
		
		if( string.IsNullOrEmpty( name ) == true )
		{
			string message = TableMgr.Instance().GetString( "TEXT_GuiMsgBox_Error_1" );
			SingletonUiSystem<GuiMsgBox>.Instance.Open( message, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null );
			return;
		}
		
		NetGameServer.Instance().GAME_FRIEND_SEARCH_REQ( name );
	}
	
	public void OnClick_Refresh()
	{
		// Requests are limited to one every 3 seconds; clicks during the cooldown are ignored
		// without any message.
		if( m_refreshCoolTime <= 0f )
		{
			NetGameServer.Instance().GAME_FRIEND_RECOMMAND_REQ();
			m_refreshCoolTime = 3f;
		}
	}
}
