/*
 * Runs the lobby mailbox. Open resets the state to the Heart tab and turns that tab's toggle on.
 * The tab handler records the chosen tab and calls Refresh, which rebuilds the post list by
 * cloning a hidden row template for each unexpired post of that tab. Only the Heart tab collects
 * posts; the other two tabs show an empty list. The received post is held here between a row's
 * receive click and later reads through GetRecvPost.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuiLobbyPost : SingletonUi<GuiLobbyPost>
{
	private UIScrollView m_scrollView;
	private UIGrid m_grid;
	private GuiLobbyPost_Product m_gridItemProduct;
	[SerializeField] private GameObject m_allRecvBtn;

	/// <summary>
	/// Open indexes this list by eGuiPostGroup value, so the toggles must be listed in the enum's
	/// order.
	/// </summary>
	[SerializeField] private List<UIToggle> m_tabList = new List<UIToggle>();
	[SerializeField] private GameObject m_newDungeonTicket;
	[SerializeField] private GameObject m_newHeart;
	[SerializeField] private GameObject m_newPresent;
	private eGuiPostGroup m_postTab;

	private UserPost m_recvPost;

	public UserPost GetRecvPost()
	{
		return m_recvPost;
	}

	public void SetRecvPost(UserPost post)
	{
		m_recvPost = post;
	}

	public void Open()
	{
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);

		Reset();
		// Reset has just set the tab to Heart, so every open starts on that tab.
		m_tabList[(int)m_postTab].value = true;
	}

	public void Close()
	{
		if (gameObject.activeSelf)
			gameObject.SetActive(false);

		StageLobby lobby = StageManager.Instance().CurrentStage as StageLobby;

		// Only a lobby stage is switched back to its main menu; other stages are left alone.
		if(lobby != null)
			lobby.ChangeMenu(EStageLobbyMenu.Main);
	}

	public void Reset()
	{
		if(m_scrollView == null)
			m_scrollView	= transform.Find("Frame/PostList/Scroll View").GetComponent<UIScrollView>();
		if(m_grid == null)
			m_grid			= transform.Find("Frame/PostList/Scroll View/Grid").GetComponent<UIGrid>();
		// The template sits beside Grid, not under it, so the child sweep in Refresh never
		// destroys it.
		if(m_gridItemProduct == null)
			m_gridItemProduct = transform.Find("Frame/PostList/Scroll View/GridItemProduct").GetComponent<GuiLobbyPost_Product>();
		// The template row stays hidden; only its clones are shown.
		m_gridItemProduct.gameObject.SetActive(false);

		if(m_allRecvBtn == null)
			m_allRecvBtn = transform.Find("Frame/AllRecv").gameObject;

		m_postTab = eGuiPostGroup.Heart; /*초기화*/
	}

	public void Refresh()
	{
		// Returns until Reset has found the grid.
		if(m_grid == null)
			return;

		m_newDungeonTicket.SetActive(false);
		m_newHeart.SetActive(false);
		m_newPresent.SetActive(false);

		// The heart marker lights if any heart post is in the list, including expired ones that
		// the Heart tab hides.
		foreach(var post in UserInfoManager.Instance().m_postList)
		{
			if(post.m_itemType == ePostItemType.PostItemType_Heart && m_newHeart.activeSelf == false)
				m_newHeart.SetActive(true);
		}

		List<Transform> gridList = m_grid.GetChildList();
		
		// Existing rows are destroyed at once, so the grid holds only the new rows after the
		// rebuild.
		for(int i =0; i< gridList.Count; ++i)
			DestroyImmediate(gridList[i].gameObject);

		List<UserPost> targetPostList = new List<UserPost>();
		targetPostList.Clear();


		switch(m_postTab)
		{
		case eGuiPostGroup.DungeonTicket:	
			break;
		case eGuiPostGroup.Heart:			
			foreach(var item in UserInfoManager.Instance().m_postList)
			{
				// Remaining time is the post's end tick minus the current tick: 1000 against 1000
				// gives 0, so that post is skipped.
				int remainTime = Mathf.RoundToInt((float)(item.m_remainTime - TimeManager.Instance().GetCurrentTick()));

				if(remainTime <= 0)
					continue;

				if(item.m_itemType == ePostItemType.PostItemType_Heart)
					targetPostList.Add(item);

			}		
			break;
		case eGuiPostGroup.Present:			
			break;
		}


		foreach(var post in targetPostList)
		{
			// Clones start inactive because the template is inactive; each is activated after
			// being added to the grid.
			GameObject instance = GameObject.Instantiate(m_gridItemProduct.gameObject) as GameObject;

			if(instance)
			{
				GuiLobbyPost_Product product = instance.GetComponent<GuiLobbyPost_Product>();
				
				if(product != null)
				{
					product.Clear();
					product.SetPost(post);
				}
				
				m_grid.AddChild(instance.transform);
				instance.SetActive(true);
				// Scale is forced to one after reparenting.
				instance.transform.localScale = Vector3.one;
			}
		}

		targetPostList.Clear();
		// The scroll view position is reset for the rebuilt list.
		m_scrollView.ResetPosition();

	}


	public void OnClick_TabMenu(GameObject obj)
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();
		// The tab is chosen by the toggle's object name; an unknown name does nothing.
		if(toggle.name.Equals("TabDungeonTicket"))
		{
			// Only a toggle turning on acts, so the tab being left does not trigger a second
			// Refresh.
			if(toggle.value == true)
			{
				m_postTab = eGuiPostGroup.DungeonTicket;
				m_allRecvBtn.SetActive(true);
				Refresh();
			}
		}
		else if(toggle.name.Equals("TabHeart"))
		{
			if(toggle.value == true)
			{
				m_postTab = eGuiPostGroup.Heart;
				m_allRecvBtn.SetActive(true);
				Refresh();
			}
		}
		else if(toggle.name.Equals("TabPresent"))
		{
			if(toggle.value == true)
			{
				m_postTab = eGuiPostGroup.Present;
				m_allRecvBtn.SetActive(true);
				Refresh();
			}
		}
	}
}
