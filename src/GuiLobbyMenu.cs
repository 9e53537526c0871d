/*
 * Main lobby menu. Open shows the panel and sets two new markers: the friend marker turns on when
 * any friend entry has a zero accept time, and the post marker turns on when the post list is not
 * empty. Most buttons ask the current stage, when it is a StageLobby, to switch lobby menus. The
 * battle and quest buttons open their panels directly, and the smithy button has no action. The
 * markers are set only in Open.
 */
using UnityEngine;

public class GuiLobbyMenu : SingletonUi<GuiLobbyMenu>
{
    [SerializeField]
    private Transform m_content;
    [SerializeField]
    private Transform m_battle;
    [SerializeField]
    private GameObject m_uiFriendNew;
	[SerializeField]
	private GameObject m_uiPostNew;

    public void Open()
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        
    // new 체크
        m_uiFriendNew.SetActive(false);
        for(int i = 0; i < UserInfoManager.Instance().m_friendList.Count ; ++i)
        {
            UserFriendInfo user = UserInfoManager.Instance().m_friendList[i];
            if(user.m_acceptTime == 0)
            {
                m_uiFriendNew.SetActive(true);
                break;
            }
        }
        
        // Only the list's size is checked, so any post at all turns the marker on.
        if(UserInfoManager.Instance().m_postList.Count > 0)
        {
            m_uiPostNew.SetActive(true);
        }
        else
        {
            m_uiPostNew.SetActive(false);
        }
    }
    
    public void Close()
    {
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }

// Btn-Fun
	public void OnClick_Dungeon()
    {
        // The as-cast yields null on any other stage, so this button and the other stage-switching
        // buttons do nothing outside the lobby stage.
        StageLobby stage = StageManager.Instance().CurrentStage as StageLobby;
        if(stage != null)
        {
            stage.ChangeMenu(EStageLobbyMenu.Dungeon);
        }
    }
    
    public void OnClick_Arena()
    {
        StageLobby stage = StageManager.Instance().CurrentStage as StageLobby;
        if(stage != null)
        {
            stage.ChangeMenu(EStageLobbyMenu.Arena);
        }
    }
    
    public void OnClick_Battle()
	{
		// Opens the battle list panel directly instead of going through the stage.
		GuiLobbyBattleList.Instance.Open();
	}
	
	public void OnClick_MyCharacterList()
    {
        StageLobby stage = StageManager.Instance().CurrentStage as StageLobby;
        if(stage != null)
        {
            stage.ChangeMenu(EStageLobbyMenu.Hero);
        }
    }
    
    public void OnClick_AllList()
    {
        StageLobby stage = StageManager.Instance().CurrentStage as StageLobby;
        if(stage != null)
        {
            stage.ChangeMenu(EStageLobbyMenu.Collection);
        }
    }
    
	public void OnClick_Inventory()
    {
        StageLobby stage = StageManager.Instance().CurrentStage as StageLobby;
        if(stage != null)
        {
            stage.ChangeMenu(EStageLobbyMenu.Inven);
        }
    }
    
	public void OnClick_Shop()
    {
        StageLobby stage = StageManager.Instance().CurrentStage as StageLobby;
        if(stage != null)
        {
            stage.ChangeMenu(EStageLobbyMenu.Shop);
        }
    }
    
    public void OnClick_Smithy()
    {

    }

	public void OnClick_Friend()
    {
        StageLobby stage = StageManager.Instance().CurrentStage as StageLobby;
        if(stage != null)
        {
            stage.ChangeMenu(EStageLobbyMenu.Friend);
        }
    }
    
    public void OnClick_Quest()
    {
        GuiLobbyQuest.Instance.Open();
    }
    
    public void OnButton_Post()
    {
        StageLobby stage = StageManager.Instance().CurrentStage as StageLobby;
        if(stage != null)
        {
            stage.ChangeMenu(EStageLobbyMenu.Post);
        }
    }
}
