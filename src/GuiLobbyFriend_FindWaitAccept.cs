/*
 * Lists incoming friend requests still waiting for acceptance. These are the entries in
 * UserInfoManager's friend list whose m_acceptTime is 0, up to Common.FRIEND_ACCEPT_MAX rows.
 * Refresh rebuilds the grid from scratch each time and updates a "count of max" label using a
 * format string from the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiLobbyFriend_FindWaitAccept : MonoBehaviour 
{
	[SerializeField]
	private UIScrollView m_scrollView = null;
	
	[SerializeField]
	private UIGrid m_grid = null;
	
	[SerializeField]
	private GuiLobbyFriend_FindWaitAccept_GridFriend m_gridFriend = null;
	
	[SerializeField]
	private UILabel m_friendWaitAcceptCount = null;
	
	public void Clear()
	{
		m_gridFriend.gameObject.SetActive( false );
	}
	
	public void Refresh()
	{
		// destroy
		{
			List<Transform> list = m_grid.GetChildList();
			for( int i = 0; i < list.Count; i++ )
			{
				GameObject.DestroyImmediate( list[ i ].gameObject );
			}
		}
		
		// One shared list holds both accepted friends and pending requests; m_acceptTime tells
		// them apart.
		List<UserFriendInfo> friendList = UserInfoManager.Instance().m_friendList;
		
		int count = 0;
		for( int i = 0; i < friendList.Count; i++ )
		{
			UserFriendInfo userFriendInfo = friendList[ i ];
			
			if( userFriendInfo.m_acceptTime != 0 )
			{
				// 이미 친구등록
				continue;
			}
			
			// At most 50 rows, the cap the label shows.
			if( count >= Common.FRIEND_ACCEPT_MAX )
			{
				break;
			}
			// The count goes up before the row is created, so the label counts every row allowed
			// in, even if cloning the row fails.
			count++;
			
			GameObject itemObject = GameObject.Instantiate( m_gridFriend.gameObject ) as GameObject;
			if( itemObject != null )
			{
				GuiLobbyFriend_FindWaitAccept_GridFriend gridFriend = itemObject.GetComponent<GuiLobbyFriend_FindWaitAccept_GridFriend>();
				if( gridFriend != null )
				{
					gridFriend.SetInfo( userFriendInfo );
				}

				m_grid.AddChild( itemObject.transform );
				itemObject.SetActive( true );
				itemObject.transform.localScale = Vector3.one;
			}
		}
		
		string text = TableMgr.Instance().GetString( "text_accept_waiting" );
		// The table text is used as a format string, with the row count as {0} and the cap as {1}.
		m_friendWaitAcceptCount.text = string.Format( text, count, Common.FRIEND_ACCEPT_MAX );
		m_scrollView.ResetPosition();
	}
}
