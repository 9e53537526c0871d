/*
 * Lobby friend screen coordinating a friend list panel, a recommendation panel and a
 * pending-accept panel. It keeps its own list of recommended users, which AddRecommand and
 * DelRecommand edit and Reset empties; RefreshRecommand redraws the recommendation panel from that
 * list. Choosing the find tab redraws from the current list and then sends a recommendation
 * request to the server. Close hides the screen and returns a lobby stage to its main menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiLobbyFriend : SingletonUi<GuiLobbyFriend>
{
	[SerializeField] GuiLobbyFriend_List							m_guiFriendList;
	[SerializeField] GuiLobbyFriend_FindRecommand					m_findRecommand;
	[SerializeField] GuiLobbyFriend_FindWaitAccept					m_findWaitAccept;
	
	UserFriendInfo													m_viewUserFriendInfo = null;
	List<UserFriendInfo>											m_recommandList		 = new List<UserFriendInfo>();

	public GuiLobbyFriend_List GetGuiFrienList() { return m_guiFriendList; }
	public UserFriendInfo GetViewFriendInfo() { return m_viewUserFriendInfo; }
	public void SetViewFriendInfo(UserFriendInfo userInfo) { m_viewUserFriendInfo = userInfo; }
	public void AddRecommand(UserFriendInfo friendInfo) { m_recommandList.Add(friendInfo); }
	
	///////////////////////////////////////////////////////////////////////////////////////////////////////

	public void Open()
	{
		if( gameObject.activeSelf == false )
		gameObject.SetActive(true);

		Reset();
	}

	public void Close()
	{
		if( gameObject.activeSelf == true )
		gameObject.SetActive(false);

		var curStage = StageManager.Instance().CurrentStage as StageLobby;
		if( curStage != null )
		curStage.ChangeMenu(EStageLobbyMenu.Main);
	}
	
	public void Reset()
	{
		if( m_guiFriendList == null )
		m_guiFriendList = transform.Find("Frame/ViewFriendList").GetComponent<GuiLobbyFriend_List>();
		
		// Reset also empties the recommendation list, so each Open starts with no recommendations.
		m_guiFriendList.Reset();
		
		// 추천 리스트 초기화
		ClearRecommand();
	}
	
	public void ClearRecommand()
	{
		m_recommandList.Clear();
	}

	public void DelRecommand(int userIndex)
	{
		// Only the first entry with a matching index is removed; the loop breaks right away
		// because changing the list would invalidate the foreach.
		foreach( UserFriendInfo info in m_recommandList )
		{
			if( info.m_userIndex == userIndex )
			{
				m_recommandList.Remove(info);
				break;
			}
		}
	}
	
	public void RefreshRecommand()
	{
		m_findRecommand.Refresh(m_recommandList);
	}
	
	public void RefreshAcceptList()
	{
		m_findWaitAccept.Refresh();
	}
	
	public void RefreshFriendList()
	{
		m_guiFriendList.Refresh();
	}
	
	/// <summary>
	/// Only the tab being checked acts; the uncheck callback of the other tab returns early.
	/// </summary>
	public void OnClick_TabMenu(GameObject obj)
	{
		var checkComponent = obj.GetComponent<UIToggle>();
		if( checkComponent.name.Equals("TabFriendList") )
		{
			if( checkComponent.value == false )
			return;
			
			m_guiFriendList.Refresh();
		}
		else if( checkComponent.name.Equals("TabFriendFind") )
		{
			if( checkComponent.value == false )
			return;
			
			// The panel first shows the current list (empty right after Open) and the server
			// request follows; the pending-accept panel is then cleared and redrawn.
			m_findRecommand.Clear();
			m_findRecommand.Refresh(m_recommandList);
			NetGameServer.Instance().GAME_FRIEND_RECOMMAND_REQ();
			
			m_findWaitAccept.Clear();
			m_findWaitAccept.Refresh();
		}
	}
}
