/*
 * Builds the scrolling list of accepted friends and runs a send-hearts-to-everyone pass over it.
 * Refresh destroys the grid's rows, copies and sorts the user's friend list by name or by last
 * connection time, and clones a hidden template row for each listed friend up to the list maximum.
 * After the player confirms, Update walks the grid rows from m_allHeartSendCount and sends a heart
 * to the next row whose send button is active. It then waits one second and also until
 * HeartSendingComplete clears the in-flight flag. The run ends when every row has been visited or
 * when the player cancels.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiLobbyFriend_List : MonoBehaviour
{
#region SERIALIZE_PROPERTY
	/// <summary>
	/// Found by path in Reset and cached; m_gridItemFriend is the hidden template row that Refresh
	/// clones.
	/// </summary>
	private UIScrollView m_scrollView; 
	private UIGrid m_grid;
	private GuiLobbyFriend_List_Friend m_gridItemFriend;
    [SerializeField]
    private UILabel m_friendCount;
#endregion
    
    // 친구의 하트를 모두 보내기 위한.
	private bool m_enableAllHeartSend = false;
	/// <summary>
	/// True from a heart request until HeartSendingComplete is called; Update sends nothing while
	/// it is set.
	/// </summary>
	private bool m_allHeartSending = false;
	/// <summary>
	/// Index of the next grid row Update examines; it moves past skipped rows as well as rows that
	/// received a heart.
	/// </summary>
	private int m_allHeartSendCount = 0;
	/// <summary>
	/// Seconds left before Update may send again; it is set to 1 after each request.
	/// </summary>
	private float m_allHeartSendWaitTime = 0.0f;
	
	
	/// <summary>
	/// Selects the comparer Refresh uses: name first when true, connection time first when false.
	/// </summary>
	private bool m_sortName = true;
    #region PUBLIC_FUNC
    public bool IsAllHeartSend()
	{
		return m_enableAllHeartSend;
	}
	
	public void HeartSendingComplete()
	{
		m_allHeartSending = false;
	}
    #endregion
    
#region PRIVATE_FUNC
	public void Reset()
	{
		if(null == m_scrollView)
			m_scrollView = transform.Find("Scroll View").GetComponent<UIScrollView>();
		
		if(null == m_grid)
			m_grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
		
		if(null == m_gridItemFriend)
			m_gridItemFriend = transform.Find("Scroll View/GridItemFriend").GetComponent<GuiLobbyFriend_List_Friend>();
		
		// The template is kept hidden so it never shows as a row; Refresh activates each clone.
		m_gridItemFriend.gameObject.SetActive(false);
		
		m_enableAllHeartSend = false;
		m_allHeartSendCount = 0;
	}

    public void Refresh()
    {
        if(null == m_grid)
            return;
        
    // 리스트 제거.
        List<Transform> childList = m_grid.GetChildList();
        for(int i = 0; i < childList.Count; ++i)
        {
            GameObject.DestroyImmediate(childList[i].gameObject);
        }

        
        int total_friend_count = 0;
        
        List<UserFriendInfo> friendList = new List<UserFriendInfo>();
        // Sorting a copy leaves the order of UserInfoManager's list unchanged.
        friendList.AddRange(UserInfoManager.Instance().m_friendList);
        
        if(m_sortName)
            friendList.Sort(SortByName);
        else
            friendList.Sort(SortByConnectTime);
        
        for(int i = 0; i < friendList.Count ; ++i)
        {
            UserFriendInfo user = friendList[i];
            
            // Entries with an accept time of zero are neither listed nor counted; GuiLobbyMenu
            // uses the same test for its new-friend marker.
            if(user.m_acceptTime == 0)
                continue;
            
            // At most 50 rows, the limit the label shows.
            if(total_friend_count >= Common.FRIEND_LIST_MAX)
                break;
            
            total_friend_count++;
            
        // 오브젝트 생성해준다.
            GameObject itemObject = GameObject.Instantiate(m_gridItemFriend.gameObject) as GameObject;
            if(itemObject != null)
            {
                GuiLobbyFriend_List_Friend script = itemObject.GetComponent<GuiLobbyFriend_List_Friend>();
                if(script != null)
                    script.SetFriendInfo(user);
                
                m_grid.AddChild(itemObject.transform);
                itemObject.SetActive(true);
                itemObject.transform.localScale = Vector3.one;
            }
        }
    
        string text = TableMgr.Instance().GetString("text_friend_list");
        // The string-table text receives the listed count as {0} and the maximum as {1}.
        m_friendCount.text = string.Format(text, total_friend_count, Common.FRIEND_LIST_MAX);
        
        m_scrollView.ResetPosition();
    }
#endregion
    
    
#region BUTTON
    public void OnClick_HeartAllSend()
    {
        string text = TableMgr.Instance().GetString("TEXT_GuiMsgBox_1");
        // The OK button's callback is passed by name as HeartAllSend on this object.
        SingletonUiSystem<GuiMsgBox>.Instance.Open(text, this.gameObject, "HeartAllSend", string.Empty, GuiMsgBox.eType.OK_CANCEL);
    }
    
    private void HeartAllSend()
    {
		SingletonUiSystem<GuiLoadingNetwork>.Instance.Open();
		
		// Sets up a new run: no request in flight, no wait, and scanning from the first row.
		m_enableAllHeartSend = true;
		m_allHeartSending = false;
		m_allHeartSendWaitTime = 0.0f;
		m_allHeartSendCount = 0;
	}
	
	private void HeartAllSendStop()
	{
		m_enableAllHeartSend = false;
		SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();
	}
    
    // 전체 하트보내기 중이면.
    public void Update()
    { 
        if(m_enableAllHeartSend)
        {
            // The countdown uses frame time, so each request goes out at least one second after
            // the previous one.
            if(m_allHeartSendWaitTime > 0.0f)
            {
                m_allHeartSendWaitTime -= Time.deltaTime;
                return;
            }
            
            // Also waits for HeartSendingComplete, so a slow reply delays the next request past
            // the second.
            if(m_allHeartSending)
                return;
            
			SingletonUiSystem<GuiLoadingNetwork>.Instance.Open();
            
            List<Transform> list = m_grid.GetChildList();
            
            // Every row has been visited, so the run ends and both popups close; with an empty
            // grid this happens on the first update.
            if(m_allHeartSendCount >= list.Count)
            {
                m_enableAllHeartSend = false;
				SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();
				SingletonUiSystem<GuiMsgBox>.Instance.Close();
                return;
            }

            // Rows with a hidden send button or no friend info only advance the index. The loop
            // breaks after the first request, so each pass sends at most one heart. If the loop
            // reaches the end, the next update ends the run.
            for(int i = m_allHeartSendCount; i < list.Count; ++i)
			{
				GuiLobbyFriend_List_Friend script = m_grid.GetChild(i).GetComponent<GuiLobbyFriend_List_Friend>();
				
				if(script.IsActiveHeartSend())
				{
					UserFriendInfo friendInfo = script.GetFriendInfo();
					if(friendInfo != null)
					{
						m_allHeartSendCount++;
						m_allHeartSending = true;
						
						// Example: with rows A (ready), B (waiting) and C (ready), the first pass
						// sends to A and stops at index 1. After the wait and
						// HeartSendingComplete, the next pass skips B, sends to C and leaves the
						// index at 3.
						NetGameServer.Instance().GAME_FRIEND_HEART_SEND_REQ((uint)friendInfo.m_userIndex);
						
						m_allHeartSendWaitTime = 1.0f;
						
						string text = string.Format("{0} 님에게 우정을 선물하고 있습니다.", friendInfo.m_userName);
						// The progress box offers only Cancel, which calls HeartAllSendStop to end
						// the run.
						SingletonUiSystem<GuiMsgBox>.Instance.Open(text, this.gameObject, string.Empty, "HeartAllSendStop", GuiMsgBox.eType.CANCEL);
						
						
						break;
					}
					else
					{
						m_allHeartSendCount++;
					}
				}
				else
				{
					m_allHeartSendCount++;
				}
			}
        }
    }
    
    public void OnClick_TabSort(GameObject obj)
    {
        UIToggle toggle = obj.GetComponent<UIToggle>();
        // Only a tab whose toggle is now on changes the sort and rebuilds the list, so the
        // callback from the tab being switched off does nothing.
        if(obj.name.Equals("TabSortName"))
        {
            if(toggle.value == true)
            {
                m_sortName = true;
                Refresh();
            }
        }
        else if(obj.name.Equals("TabSortConnectTime"))
        {
            if(toggle.value == true)
            {
                m_sortName = false;
                Refresh();
            }
        }
    }
    
    // 1 : a1 > a2
    // 0 : a1 == a2
    // -1 : a1 < a2
    public static int SortByName(UserFriendInfo a1, UserFriendInfo a2)
	{
		// Names are ordered ascending by string.Compare, and equal names put the more recent
		// last-connection time first; it returns 0 only when both values match.
		if(string.Compare(a1.m_userName, a2.m_userName) < 0)
            return -1;
        else if(string.Compare(a1.m_userName, a2.m_userName) > 0)
            return 1;
        else
        {
            if(a1.m_lastTime > a2.m_lastTime)
                return -1;
            else if(a1.m_lastTime < a2.m_lastTime)
                return 1;
        }
        return 0;
	}
    
    // 시간 - 이름
    public static int SortByConnectTime(UserFriendInfo a1, UserFriendInfo a2)
	{
        // The newest last-connection time comes first, and names in ascending order break ties.
        if(a1.m_lastTime > a2.m_lastTime)
            return -1;
        else if(a1.m_lastTime < a2.m_lastTime)
            return 1;
        else
        {
            if(string.Compare(a1.m_userName, a2.m_userName) < 0)
                return -1;
            else if(string.Compare(a1.m_userName, a2.m_userName) > 0)
                return 1;
        }
        return 0;
	}

#endregion
}
