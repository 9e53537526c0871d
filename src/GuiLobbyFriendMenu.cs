/*
 * Controls the menu shown while viewing a friend's lobby. It handles back navigation between lobby
 * states, opens chat, and opens the friend's character list. Opening the menu empties
 * UnitManager's friend character list. After that, the first character-list click finds it empty
 * and sends a server request for the viewed friend; a later click opens the list window once the
 * list has entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiLobbyFriendMenu : SingletonUi<GuiLobbyFriendMenu> 
{
	public void Open()
	{
		if( gameObject.activeSelf == false )
		{
			gameObject.SetActive( true );
		}
		
		// Clears the cached character list so that a previously viewed friend's characters are not
		// shown for this one.
		UnitManager.Instance().GetFriendAllCharacaterInfoList().Clear();
	}
	
	public void Close()
	{
		if( gameObject.activeSelf == true )
		{
			gameObject.SetActive( false );
		}
	}
	
	public void OnClick_Back()
	{
		StageLobby stageLobby = StageManager.Instance().CurrentStage as StageLobby;
		if( stageLobby != null )
		{
			// In the Friend state, Back returns to My; in any other state it goes to MyArena. The
			// menu closes even if the current stage is not a StageLobby.
			if( stageLobby.eState == eStageLobbyState.Friend )
			{
				stageLobby.ChangeState( eStageLobbyState.My );
			}
			else
			{
				stageLobby.ChangeState( eStageLobbyState.MyArena );
			}
		}
		
		Close();
	}
	
	public void OnClick_Chat()
	{
		GuiChat.Instance.Open();
	}
	
	public void OnClick_CharacterList()
	{	
		List<PlayerInfo> unitList = UnitManager.Instance().GetFriendAllCharacaterInfoList();
		if( unitList.Count > 0 )
		{
			GuiLobbyFriendCharacterList.Instance.Open();
		}
		else
		{
			// With nothing cached, the list window is not opened. Only a request is sent, and
			// nothing is sent if no friend is being viewed.
			UserFriendInfo userFriendInfo = GuiLobbyFriend.Instance.GetViewFriendInfo();
			if( userFriendInfo != null )
			{
				NetGameServer.Instance().GAME_FRIEND_CHARACTER_LIST_REQ( (uint)userFriendInfo.m_userIndex );
			}
		}
	}
}
