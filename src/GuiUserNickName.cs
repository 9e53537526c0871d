using UnityEngine;

/// <summary>
/// Nickname popup opened when the login reply has none. The title keeps the entered name once the
/// server accepts it.
/// </summary>
public class GuiUserNickName : SingletonUi<GuiUserNickName>
{
	#region SERIALIZE_PROPERTY
	[SerializeField]
	private UIInput m_nickName;
	#endregion

	public string NickName { get { return m_nickName.value; } }

	#region PUBLIC_FUNC
	public void Open()
	{
		if (!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}

		m_nickName.value = string.Empty;
	}

	public void Close()
	{
		if (this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(false);
		}
	}
	#endregion

	#region BUTTON
	public void OnClick_Ok()
	{
		if (string.IsNullOrEmpty(m_nickName.value))
		{
			return;
		}

		NetGameServer.Instance().GAME_USERNICKNAME_REQ(UserInfoManager.Instance().m_userIndex, m_nickName.value);
	}
	#endregion
}
