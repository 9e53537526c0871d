/*
 * Options panel. Open activates it, then calls Reset and Refresh in that order. Reset shows or
 * hides the coupon and Facebook buttons by platform. Refresh writes the version text, sets the
 * BGM, sound-effect and vibration toggles from the current settings, and on iPhone sets the
 * Facebook label from the SDK's login state. The tab handlers work the other way, writing a
 * setting when the toggle named On or Off turns on. Logout runs only after the confirmation box
 * calls it.
 */
using UnityEngine;

public class GuiLobbyOption : SingletonUi<GuiLobbyOption>
{
    #region SERIALIZE_PROPERTY
	[SerializeField]
    private UILabel m_version;
    [SerializeField]
    private UIToggle m_bgmOn;
    [SerializeField]
    private UIToggle m_bgmOff;
    [SerializeField]
    private UIToggle m_sfxOn;
    [SerializeField]
    private UIToggle m_sfxOff;
    
// 진동추가
    [SerializeField]
    private UIToggle m_vibrationOn;
    [SerializeField]
    private UIToggle m_vibrationOff;
    
// 설정
    [SerializeField]
    private UIButton m_btnCoupon;
    [SerializeField]
    private UIButton m_btnFacebookConnect;
    [SerializeField]
    private UILabel m_labelFacebook;
    #endregion
	
#region INFO
	private void SetVersion(string version)
	{
		string appVersion = TableMgr.Instance().GetString("ui_gameVersion");
		// Joins the localized label and the version as "label: version".
		m_version.text = string.Format("{0}: {1}", appVersion, version);
	}

	private void SetAccount(string id)
	{
	}
#endregion
    
#region PUBLIC_FUNC
    public void Open()
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        
        Reset();
        Refresh();
    }

    public void Close()
    {
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }
    
    public void Reset()
    {
        // On Android and in the Windows editor the coupon button shows; on iPhone it is hidden. On
        // any other platform both buttons keep their scene state, and the Facebook button is
        // hidden in both handled cases.
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            m_btnCoupon.gameObject.SetActive(true);
            m_btnFacebookConnect.gameObject.SetActive(false);
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_btnCoupon.gameObject.SetActive(false);
            m_btnFacebookConnect.gameObject.SetActive(false);
        }
    }
    
    public void Refresh()
    {
        SetVersion(UserInfoManager.Instance().m_appVersion);

        // Mute state is read as an int where 1 means muted; any other value selects the On toggle.
        if (SoundManager.Instance().IsBgmMute() == 1)
		{
            m_bgmOff.value = true;
		}
		else
		{
            m_bgmOn.value = true;
		}

		if (SoundManager.Instance().IsSfxMute() == 1)
		{
            m_sfxOff.value = true;
		}
		else
		{
            m_sfxOn.value = true;
		}
        
        if(UserInfoManager.Instance().m_optionVibration)
        {
            m_vibrationOn.value = true;
        }
        else
        {
            m_vibrationOff.value = true;
        }
        
        // Facebook 텍스트 변경.
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The connected text needs both the SDK's initialized flag and its logged-in flag to
            // be true.
            if(Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn)
            {
                m_labelFacebook.text = TableMgr.Instance().GetString("text_connected");
            }
            else
            {
                m_labelFacebook.text = TableMgr.Instance().GetString("text_disconnected");
            }
        }
    }
    #endregion
    
    #region BUTTON
    public void OnClick_FacebookConnect()
    {
        if(Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn)
        {
        }
    }
    
    private void Logout()
	{
		// Reached only through the confirmation box opened by OnClick_Logout, which passes this
		// method by name.
		Close();
		
        StageManager.Instance().Logout();
	}
	
	public void OnClick_Policy()
	{
	}
    
    public void OnClick_ServiceCenter()
    {
    }
    
	public void OnButton_Coupon()
    {
        GuiCoupon.Instance.Open();
    }
    
	public void OnClick_Logout()
	{
		string text = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Logout");
		SingletonUiSystem<GuiMsgBox>.Instance.Open(text, this.gameObject, "Logout", string.Empty, GuiMsgBox.eType.OK_CANCEL);
	}
	
	public void OnClick_AccountDelete()
    {
    }
#endregion
    
#region TAB_BTN
    public void OnClick_TabBgm(GameObject obj)
    {
        UIToggle uiToggle = obj.GetComponent<UIToggle>();
        // The On and Off toggles both call this, and the GameObject name tells them apart. Only a
        // toggle that is now on writes the setting, so the callback from the toggle turning off is
        // ignored.
        if(obj.name.Equals("On"))
        {            
            if(uiToggle.value == true)
            {
                SoundManager.Instance().SetBgmMute(false);
            }
        }
        else if(obj.name.Equals("Off"))
        {
            
            if(uiToggle.value == true)
            {
                SoundManager.Instance().SetBgmMute(true);
            }
        }
    }

	public void OnClick_TabSfx(GameObject obj)
    {
        // Same name-and-value rule as the BGM tab, applied to the sound-effect mute.
        UIToggle uiToggle = obj.GetComponent<UIToggle>();
        if(obj.name.Equals("On"))
        {            
            if(uiToggle.value == true)
            {
                SoundManager.Instance().SetSfxMute(false);
            }
        }
        else if(obj.name.Equals("Off"))
        {
            if(uiToggle.value == true)
            {
                SoundManager.Instance().SetSfxMute(true);
            }
        }
    }
    
	public void OnClick_TabVibration(GameObject obj)
    {
        // Same name-and-value rule as the BGM tab, writing the vibration option through
        // UserInfoManager.
        UIToggle uiToggle = obj.GetComponent<UIToggle>();
        if(obj.name.Equals("On"))
        {            
            if(uiToggle.value == true)
            {
                UserInfoManager.Instance().SetVibration(true);
            }
        }
        else if(obj.name.Equals("Off"))
        {
            if(uiToggle.value == true)
            {
                UserInfoManager.Instance().SetVibration(false);
            }
        }
    }
#endregion
}
