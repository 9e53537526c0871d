/*
 * One row of the friend list. SetFriendInfo fills it with a friend's level, name, time since last
 * connection, leader-unit icon and heart-send state. The row keeps the friend info it was given,
 * and its heart, view and delete buttons send that info's user index to the server. The list's
 * all-heart run reads IsActiveHeartSend and GetFriendInfo to choose whom to send to.
 */
using UnityEngine;
using System.Text;

public class GuiLobbyFriend_List_Friend : MonoBehaviour
{
 #region SERIALIZE_PROPERTY 
    [SerializeField]
    private UITexture m_icon;
    [SerializeField]
    private UILabel m_level;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_lastConTime;
    
    [SerializeField]
    private GameObject m_heartSend;
    [SerializeField]
    private GameObject m_heartSendRemain;
    [SerializeField]
    private UILabel m_heartSendRemainLabel;
    
    private UserFriendInfo m_userFriendInfo;
#endregion

#region PUBLIC_FUNC
    public bool IsActiveHeartSend()
    {
        // True while the send button is shown, which SetFriendInfo decides from the remaining
        // heart time.
        return m_heartSend.activeSelf;
    }
    
    public UserFriendInfo GetFriendInfo()
    {
        return m_userFriendInfo;
    }
    
    public void SetFriendInfo(UserFriendInfo friendInfo)
    {
        m_userFriendInfo = friendInfo;
        
    // 하트보내기, 남은 시간
        if(m_userFriendInfo.m_heartRemainTime == 0)     // 보내기.
        {
           m_heartSend.SetActive(true);
           m_heartSendRemain.SetActive(false);
        }
        else
        {
            // The remaining time is the stored tick minus the current tick, rounded. Example: a
            // stored 5000 and a current 4700 give 300, so the send button hides and the label
            // shows 300; a stored 4000 gives -700, so the button shows.
            int delta_time = Mathf.RoundToInt(m_userFriendInfo.m_heartRemainTime - TimeManager.Instance().GetCurrentTick());
            if(delta_time <= 0)       // 보내기
            {
                m_heartSend.SetActive(true);
                m_heartSendRemain.SetActive(false);
            }
            else
            {
                m_heartSend.SetActive(false);
                m_heartSendRemain.SetActive(true);
                m_heartSendRemainLabel.text = TimeManager.Instance().GetVeryShortKoreanTimeString(delta_time);
            }
        } 
    
        SetLevel(friendInfo.m_userLevel);
        SetName(friendInfo.m_userName);
    
        long cur_tick = TimeManager.Instance().GetCurrentTick();
        // The elapsed time is the current tick minus the friend's last tick, formatted the same
        // way as the heart countdown.
        int delta = Mathf.RoundToInt(cur_tick - friendInfo.m_lastTime);
        
        string lastTimeTxt = TimeManager.Instance().GetVeryShortKoreanTimeString(delta);
        
        m_lastConTime.text = string.Format("최종 접속 {0} 전",lastTimeTxt);
        
    // 캐릭터의 아이콘 등록.
        TableCharacter.Param leaderUnitTable = TableMgr.Instance().m_tableCharacter.FindUnit(friendInfo.m_leaderUnitID);  // 리더 유닛
        // When the leader unit is not in the table, the icon keeps whatever texture it already
        // had.
        if(leaderUnitTable != null)
        {
            SetIcon(leaderUnitTable.IconPath + leaderUnitTable.Icon);
        }
    }

    private void SetIcon(string path)
    {
        // The texture is loaded from the asset bundle by the table's icon path plus icon name; if
        // the load fails, the as-cast leaves the texture null.
        Texture newTexture = (AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture);
        m_icon.mainTexture = newTexture;
    }
    
    private void SetName(string name)
    {
        m_name.text = name;
    }
    
    private void SetLevel(int value)
    {
        m_level.text = string.Format("Lv{0}", value);
    }
#endregion

#region BTN_EVENT
	/// <summary>
	/// 하트보내기 클릭.
	/// </summary>
    public void OnClick_HeartSend()
    {
        NetGameServer.Instance().GAME_FRIEND_HEART_SEND_REQ((uint)m_userFriendInfo.m_userIndex);
    }
    
    /// <summary>
    /// 정보보기 클릭.
    /// </summary>
    public void OnClick_View()
    {
        // The friend panel is given this friend's info first, and then the server is asked for the
        // friend's details in dungeon mode.
        SingletonUi<GuiLobbyFriend>.Instance.SetViewFriendInfo(m_userFriendInfo);
        
		NetGameServer.Instance().GAME_FRIEND_VIEW_REQ((uint)m_userFriendInfo.m_userIndex, EGameMode.GameMode_Dungeon);
    }
    
    /// <summary>
    /// 친구 삭제 클릭.
    /// </summary>
    public void OnClick_Del()
    {
		string text = TableMgr.Instance().GetString("text_popup_delete_friend");
		string message = string.Format(text, m_userFriendInfo.m_userName);
		
		// Deletion needs confirmation; OK calls FriendDelete by name on this row.
		SingletonUiSystem<GuiMsgBox>.Instance.Open(message, this.gameObject, "FriendDelete", string.Empty, GuiMsgBox.eType.OK_CANCEL);
	}
	
	private void FriendDelete()
	{
		NetGameServer.Instance().GAME_FRIEND_DEL_REQ((uint)m_userFriendInfo.m_userIndex);
	}
#endregion
}
