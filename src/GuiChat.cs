/*
 * Keeps a scrolling chat log of at most 50 lines and sends what the player types. Awake finds the
 * input, scroll view, grid and hidden template label by child path, so it must run before AddMsg
 * or OnClick_ChatSend. OnClick_ChatSend puts the player's nickname in front of the text, shows the
 * line locally through AddMsg and sends the same string to the server as world chat. AddMsg also
 * passes every line to GuiChatNotice for the top banner. Once the grid holds 50 lines, the oldest
 * label is reused instead of a new one being cloned.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;

public class GuiChat : SingletonUi< GuiChat >
{
    private UIInput m_input = null;

    private GameObject m_msgListObj = null;
    private UIScrollView m_msgListView = null;
    private UIGrid m_msgGrid = null;
	private UILabel m_msgGridItem = null;

    private UIInput m_channelInput = null;

    /// <summary>
    /// Limit on the number of grid children. Below it AddMsg clones the template; at it AddMsg
    /// recycles the oldest line.
    /// </summary>
    int m_maxLine = 50;

    public void Awake()
    {
        m_msgListObj = gameObject.transform.Find("MsgList").gameObject;

        m_input = gameObject.transform.Find("MsgList/Input").GetComponent< UIInput >();
        m_msgListView = gameObject.transform.Find("MsgList/Scroll View").GetComponent< UIScrollView >();
        m_msgGrid = m_msgListView.transform.Find("Grid").GetComponent< UIGrid >();
        // The template label sits beside the grid, not inside it, so it never counts toward the
        // grid's childCount. It is hidden below and cloned once for each new line.
        m_msgGridItem = m_msgListView.transform.Find("Item").GetComponent< UILabel >();

        // Keeps the message input to a single line.
        m_input.label.maxLineCount = 1;

        m_msgGridItem.gameObject.SetActive( false );

        // The channel input is looked up here and its submit event is hooked to OnSubmit_Channel.
        if (m_channelInput == null)
            m_channelInput = base.transform.Find("MsgList/ChannelNormal").GetComponent< UIInput >();

        EventDelegate.Add(m_channelInput.onSubmit, OnSubmit_Channel);
    }

    public void Update()
    {
    }

    public void Open()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // Sets the vertical scrollbar to 1.0 each time the panel opens.
        MsgListFirst();
    }

    public void Close()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    public void AddMsg( string msg )
    {
        // 상단 공지에 메세지를 넘긴다.
        SingletonUi<GuiChatNotice>.Instance.AddMsg(msg);


        // For example, with 49 lines present the 50th is still cloned. The next message goes to
        // the recycling branch.
        if (m_msgGrid.transform.childCount < m_maxLine)
        {
            GameObject newItem = GameObject.Instantiate(m_msgGridItem.gameObject) as GameObject;
            if (newItem != null)
            {
                m_msgGrid.AddChild(newItem.transform);
                newItem.SetActive(true);
                // Scale is reset after reparenting so the clone keeps its intended size under the
                // grid.
                newItem.transform.localScale = Vector3.one;

                UILabel itemLabel = newItem.GetComponent<UILabel>();
                if (itemLabel != null)
                {
                    itemLabel.text = msg;
                }
            }
        }
        else
        {
            // At the cap the first grid child is taken as the oldest, given the new text and
            // moved to the end, so no objects are created or destroyed once 50 lines exist.
            List< Transform > childList = m_msgGrid.GetChildList();
            Transform oldItem = childList[0];
            if (oldItem != null)
            {
                childList.RemoveAt(0);

                UILabel itemLabel = oldItem.GetComponent<UILabel>();
                if (itemLabel != null)
                {
                    itemLabel.text = msg;
                }

                // Moving the reused label to the last sibling and adding it back to the grid
                // places the newest text at the end of the grid order.
                oldItem.SetAsLastSibling();
                m_msgGrid.AddChild(oldItem.transform);
            }
        }
    }

    void MsgListFirst()
    {
        if (m_msgListView == null)
            return;

        UIProgressBar scrollBar = m_msgListView.verticalScrollBar;
        if (scrollBar != null)
            scrollBar.value = 1.0f;
    }

	public void OnClick_ChatSend()
    {
        if (m_input == null)
            return;
		
        string msg = m_input.value;
        // Empty input sends nothing and leaves the input as it is.
        if (0 < msg.Length)
        {
            string userName = UserInfoManager.Instance().GetUserNickName();
            string sMsg = string.Format( "{0}: {1}", userName, msg );
            AddMsg(sMsg);
            // The server receives the formatted "name: text" string, nickname included, exactly as
            // it is shown locally.
            NetMsgServer.Instance().MSG_CHAT_REQ(SocketLibrary.CHATTING_TYPE.WORLD, sMsg);

            // Closes the GuiLoadingNetwork panel, then empties and deselects the input for the
            // next message.
            SingletonUiSystem< GuiLoadingNetwork > .Instance.Close();
            m_input.value = string.Empty;
            m_input.isSelected = false;
            
        }
    }

    /// <summary>
    /// Handles submit on the channel input that Awake wired up. It logs the call, then empties and
    /// deselects that input.
    /// </summary>
    public void OnSubmit_Channel()
    {
        CLog.Log( "OnSubmit_Channel" );

        string msg = m_channelInput.value;

        


        m_channelInput.value = string.Empty;
        m_channelInput.isSelected = false;
    }
}
