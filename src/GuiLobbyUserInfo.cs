using UnityEngine;

/// <summary>
/// Lobby user panel: nickname, level, experience bar and the leader hero's icon.
/// </summary>
public class GuiLobbyUserInfo : SingletonUi<GuiLobbyUserInfo>
{
	#region SERIALIZE_PROPERTY
	[SerializeField]
	private UILabel m_userName;
	[SerializeField]
	private UILabel m_userLevel;
	[SerializeField]
	private UISlider m_userExp;
	[SerializeField]
	private UITexture m_leaderIcon;
	#endregion

	#region PUBLIC_FUNC
	public void Open()
	{
		if (!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
	}

	public void Close()
	{
		if (this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(false);
		}
	}

	public void SetUserNickName(string name)
	{
		m_userName.text = name;
	}

	public void SetUserLevel(int level)
	{
		m_userLevel.text = string.Format("Lv{0}", level);
	}

	public void SetExp(float ratio)
	{
		m_userExp.value = ratio;
	}

	/// <summary>
	/// A null path clears the icon.
	/// </summary>
	public void SetLeaderIcon(string path)
	{
		if (path == null)
		{
			m_leaderIcon.mainTexture = null;
			return;
		}

		m_leaderIcon.mainTexture = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;
	}
	#endregion
}
