/*
 * Fills one mailbox row from a post and sends the receive request when clicked. SetPost writes the
 * sender line, a description built from the item name and count, and the remaining time, which
 * stays blank once the post has expired.
 */
using UnityEngine;

public class GuiLobbyPost_Product : MonoBehaviour
{
	[SerializeField] private UILabel m_from;
	[SerializeField] private UILabel m_desc;
	[SerializeField] private UILabel m_remainTime;

	private UserPost m_userPost;

	public void Clear()
	{
		m_userPost = null;
	}

	public void SetPost(UserPost post)
	{
		m_userPost = post;

		string text_from = TableMgr.Instance().GetString("text_post_from");
		m_from.text = string.Format(text_from, m_userPost.m_friendName);

		string itemName = string.Empty;
		// Only heart posts get an item name; other types are formatted with an empty one.
		if(m_userPost.m_itemType == ePostItemType.PostItemType_Heart)
			itemName = TableMgr.Instance().GetString("ui_friendShip");		
		
		string text_friendShip = TableMgr.Instance().GetString("text_post_friendShip");

		m_desc.text = string.Format(text_friendShip, itemName, m_userPost.m_itemCount);



		int remain = Mathf.RoundToInt((float)(m_userPost.m_remainTime - TimeManager.Instance().GetCurrentTick()));
		if(remain > 0)
		{
			m_remainTime.text = TimeManager.Instance().GetShortKoreanTimeString(remain);
		}
		else
		{
			m_remainTime.text = string.Empty;
		}

	}

	public void OnClick_Recv()
	{
		// The post is stored on the mailbox before the request, so it can be read back through
		// GetRecvPost.
		SingletonUi<GuiLobbyPost>.Instance.SetRecvPost(m_userPost);
		NetGameServer.Instance().GAME_POST_RECV_REQ(m_userPost);
	}




}
