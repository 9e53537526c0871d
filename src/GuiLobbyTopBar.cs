using UnityEngine;

/// <summary>
/// Lobby currency bar: gold, luby, hearts and dungeon tickets with the time to the next ticket.
/// Its option button opens the options screen.
/// </summary>
public class GuiLobbyTopBar : SingletonUi<GuiLobbyTopBar>
{
	#region SERIALIZE_PROPERTY
	[SerializeField]
	private UILabel m_gold;
	[SerializeField]
	private UILabel m_cash;
	[SerializeField]
	private UILabel m_heart;
	[SerializeField]
	private UILabel m_ticket;
	[SerializeField]
	private UILabel m_ticketTime;
	#endregion

	#region PUBLIC_FUNC
	public void Open()
	{
		if (!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}

		Refresh();
	}

	public void Close()
	{
		if (this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(false);
		}
	}

	public void Refresh()
	{
		UserInfoManager user = UserInfoManager.Instance();
		m_gold.text = string.Format("{0}", user.m_gold);
		m_cash.text = string.Format("{0}", user.m_cash);
		m_heart.text = string.Format("{0}", user.m_heart);

		RefreshTicket();
	}
	#endregion

	/// <summary>
	/// Tickets regenerate in the background, so the count and the time to the next one are redrawn
	/// every frame; the time shows only below the cap while a regeneration runs.
	/// </summary>
	void RefreshTicket()
	{
		int ticket = UserInfoManager.Instance().m_dungeonTicket;
		int remain = TimeManager.Instance().GetDungeonTicketRemainTime();
		m_ticket.text = string.Format("{0}/{1}", ticket, Common.DUNGEON_TICKET_MAX);
		m_ticketTime.text = (ticket >= Common.DUNGEON_TICKET_MAX || remain <= 0) ? string.Empty : TimeManager.Instance().GetTimeString(remain);
	}

	void Update()
	{
		RefreshTicket();
	}

	#region BUTTON
	public void OnClick_Option()
	{
		SingletonUi<GuiLobbyOption>.Instance.Open();
	}
	#endregion
}
