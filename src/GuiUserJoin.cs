using UnityEngine;

/// <summary>
/// Sign-up popup: the ID and password are checked and saved as the title's login does, then the
/// connect goes out in the JOIN sub state, so the player key reply asks for a new account.
/// </summary>
public class GuiUserJoin : SingletonUi<GuiUserJoin>
{
	#region SERIALIZE_PROPERTY
	[SerializeField]
	private UIInput m_userID;
	[SerializeField]
	private UIInput m_userPW;
	#endregion

	#region PUBLIC_FUNC
	public void Open()
	{
		if (!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}

		m_userID.value = string.Empty;
		m_userPW.value = string.Empty;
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
	public void OnClick_Join()
	{
		if (string.IsNullOrEmpty(m_userID.value))
		{
			GuiMsgBox.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotID"));
			return;
		}

		if (string.IsNullOrEmpty(m_userPW.value))
		{
			GuiMsgBox.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotPW"));
			return;
		}

		if (!TextManager.Instance().IsEnglishNumber(m_userID.value))
		{
			GuiMsgBox.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotHangulID"));
			return;
		}

		if (!TextManager.Instance().IsEnglishNumber(m_userPW.value))
		{
			GuiMsgBox.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotHangulPW"));
			return;
		}

		UserInfoManager.Instance().SetLocalInfo(m_userID.value, m_userPW.value, string.Empty, EUserAccountType.NULL);
		SingletonUiSystem<GuiTitle>.Instance.SubState = GuiTitle.ESubState.JOIN;

		NetGameServer.Instance().Disconnect();
		NetGameServer.Instance().Connect(AppDef.LOGIN_SERVER_IP, AppDef.LOGIN_SERVER_PORT);
	}

	/// <summary>
	/// Leaving the popup puts the title back to plain login.
	/// </summary>
	public void OnClick_Close()
	{
		SingletonUiSystem<GuiTitle>.Instance.SubState = GuiTitle.ESubState.LOGIN;
		Close();
	}
	#endregion
}
