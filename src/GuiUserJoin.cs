using UnityEngine;

/// <summary>
/// Sign-up popup: the title's login checks, saves and connects in the JOIN sub state, so the player
/// key reply asks for a new account.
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
		// The connect answers in a later frame, so the sub state is set in time.
		if (SingletonUiSystem<GuiTitle>.Instance.Login(m_userID.value, m_userPW.value))
			SingletonUiSystem<GuiTitle>.Instance.SubState = GuiTitle.ESubState.JOIN;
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
