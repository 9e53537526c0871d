/*
 * Drives the title screen. On Start it closes any open message box, shows the title image for the
 * saved language, caches the start screen's scale tween and hides the ID/password panel.
 * ChangeState switches between the patch panel and one of two start parts, and showing or hiding
 * the start screen reloads the locally saved ID and password into the inputs. Every login path
 * (typed ID and password, the touch button, Facebook, guest) ends by saving account data through
 * UserInfoManager and then calling Disconnect followed by Connect to the login server address in
 * AppDef.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System;
using System.Collections.Generic;

using Facebook.Unity;

public class GuiTitle : SingletonUiSystem<GuiTitle>
{
    public enum ESubState
    {
        NONE,
        LOGIN,
        JOIN
    }

    public enum eState
    {
        Patch,
        Loading,
        Login,
        Start
    }

    [System.Serializable]
    public class SPatch
    {
        [SerializeField]
        public GameObject m_guiPatch;

        [SerializeField]
        public UILabel m_patchFileName;

        [SerializeField]
        public UISlider m_patchProgress;
    }

    [SerializeField]
    private UILabel m_version;

    [SerializeField]
    private UIInput m_userID;

    [SerializeField]
    private UIInput m_userPW;

    [SerializeField]
    private SPatch m_patch;

    [SerializeField]
    private GameObject m_guiStart;              // 시작시 노출되는 TOUCH 화면
    [SerializeField]
    private GameObject m_uiLocalStart;          // 로그인 버튼 나타나는 부분
    [SerializeField]
    private GameObject m_uiPublicStart;         // 계정 정보 나타나는 부분
    [SerializeField]
    private GameObject m_uiLogin;               // 로그인시 최초 계정 정보 입력
    /// <summary>
    /// Found on m_guiStart in Start; it stays null if that object has no TweenScale, and
    /// SetVisibleStart then skips the tween reset.
    /// </summary>
    private TweenScale m_guiStartTweenScale;

    [SerializeField]
    private GameObject m_titleKor;
    [SerializeField]
    private GameObject m_titleJapan;
    [SerializeField]
    private GameObject m_titleEng;

    /// <summary>
    /// Within this class it is set only by SetVisibleStart, to LOGIN; the public SubState setter
    /// lets other code change it.
    /// </summary>
    private ESubState m_subState = ESubState.NONE;

    public ESubState SubState
    {
        get { return m_subState; }
        set { m_subState = value; }
    }

    public UILabel GetPatchFileName()
    {
        return m_patch.m_patchFileName;
    }

    public UISlider GetPatchProgress()
    {
        return m_patch.m_patchProgress;
    }

    public void Open()
    {
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
    }

    public void Close()
    {
        if (gameObject.activeSelf == true)
        {
            gameObject.SetActive(false);
        }
    }

    //--------------------------------------------------------------------
    public void Start()
	{
		// A message box still open when this screen starts is hidden, and through Close this also
		// resets Time.timeScale to 1.
		SingletonUiSystem<GuiMsgBox>.Instance.Close();

        // 언어에 따른 타이틀 이미지 설정
        m_titleKor.SetActive(false);
        m_titleJapan.SetActive(false);
        m_titleEng.SetActive(false);

        // KOREAN and JAPAN get their own title, and any other language falls through to the
        // English image. All three images are cleared first, so exactly one ends up active.
        if (UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN)
        {
            m_titleKor.SetActive(true);
        }
        else if( UserInfoManager.Instance().m_language == TableString.ELauange.JAPAN)
        {
            m_titleJapan.SetActive(true);
        }
        else 
            m_titleEng.SetActive(true);
		
        if (m_guiStart != null)
        {
            m_guiStartTweenScale = m_guiStart.GetComponent<TweenScale>();
        }

        // The ID/password panel starts hidden; on iPhone, OnButton_Touch shows it when no saved
        // Facebook or guest login can be used.
        m_uiLogin.SetActive(false);
	}


    //--------------------------------------------------------------------
    public void ChangeState(eState state)
    {
        // Both panels are hidden first so each state starts from a blank screen; Loading adds
        // nothing back and leaves both hidden.
        SetVisiblePatch(false);
        SetVisibleStart(false);

        switch (state)
        {
            case eState.Patch:
                SetVisiblePatch(true);
                break;
            case eState.Loading:

                break;
            // Login shows the local part with the login button, and Start shows the account part
            // instead. Because SetVisibleStart(false) runs above on every call, SubState becomes
            // LOGIN on any state change while the current stage is StageTitle.
            case eState.Login:
                SetVisibleStart(true);
                m_uiLocalStart.SetActive(true);
                m_uiPublicStart.SetActive(false);
                break;
            case eState.Start:
                SetVisibleStart(true);
                m_uiLocalStart.SetActive(false);
                m_uiPublicStart.SetActive(true);
                break;
        }
    }

    //--------------------------------------------------------------------
    public void SetVisiblePatch(bool value)
    {
        // The patch group is optional; without it the call does nothing.
        if (m_patch == null || m_patch.m_guiPatch == null)
            return;

        m_patch.m_guiPatch.SetActive(value);
    }

    public void SetVisibleLogin(bool visible)
    {
        m_uiLogin.SetActive(visible);
    }

    //--------------------------------------------------------------------
    public void SetVisibleStart(bool value)
    {
        if (m_guiStart)
        {
            m_guiStart.SetActive(value);
        }

        if (m_guiStartTweenScale)
        {
            // scale = 0 으로 되어 있다가 켜질 때 최초에 한번 켜진 후 이벤트가 동작하지 않으므로 
            // 트윈을 한번 작동시킨 것과 동일한 상태로 만들어줌
            if (value)
            {
                m_guiStartTweenScale.ResetToBeginning();
            }

            m_guiStartTweenScale.gameObject.SetActive(value);
        }

        // This runs for both true and false, so hiding the start screen on the title stage also
        // sets LOGIN.
        StageTitle sTitle = StageManager.Instance().CurrentStage as StageTitle;
        if (sTitle != null)
        {
            SubState = ESubState.LOGIN;
        }

        // The saved ID and password are read back into the inputs on every call, overwriting
        // anything typed; the token and account type read here are not used.
        string token = string.Empty, userIndex = string.Empty, userPw = string.Empty;
        EUserAccountType accountType = EUserAccountType.GOOGLE;
        UserInfoManager.Instance().GetLocalInfo(ref userIndex, ref userPw, ref token, ref accountType);

        m_userID.value = userIndex;
        m_userPW.value = userPw;
    }

    //--------------------------------------------------------------------
    public void SetVersion(string version)
    {
        // For example, "1.0.3" is shown as "v1.0.3".
        m_version.text = string.Format("v{0}", version);
    }

    //--------------------------------------------------------------------
    public void OnClick_Login()
    {
        Login(m_userID.value, m_userPW.value);
    }

    //--------------------------------------------------------------------
    // The sign-up popup checks, saves and connects the same way; false when the input is refused.
    public bool Login(string userID, string userPW)
    {
        // The checks run in order and stop at the first failure: empty ID, empty password, then
        // the TextManager check on the ID and on the password. Each failure opens a message box
        // with the matching table string, and nothing is saved.
        if (string.IsNullOrEmpty(userID))
        {
            GuiMsgBox.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotID"));
            return false;
        }

        if (string.IsNullOrEmpty(userPW))
        {
            GuiMsgBox.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotPW"));
            return false;
        }

        if( !TextManager.Instance().IsEnglishNumber(userID))
        {
            GuiMsgBox.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotHangulID"));
            return false;
        }

        if (!TextManager.Instance().IsEnglishNumber(userPW))
        {
            GuiMsgBox.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotHangulPW"));
            return false;
        }

        // 계정 테이블에 로컬 세이브
        UserInfoManager.Instance().SetLocalInfo(userID, userPW, string.Empty, EUserAccountType.NULL);

        // 로그인 서버로 조인
        NetGameServer.Instance().Disconnect();
        // True means only that the input passed the checks and Connect was called, not that the
        // server accepted the login.
        NetGameServer.Instance().Connect(AppDef.LOGIN_SERVER_IP, AppDef.LOGIN_SERVER_PORT); // Join
        return true;
    }

    //--------------------------------------------------------------------
    public void OnClick_Join()
    {
        // 회원가입 이벤트 오픈
        GuiUserJoin.Instance.Open();
    }

    //--------------------------------------------------------------------
    public void OnButton_Touch()
    {
        // Only iPhone checks the saved account type first; every other platform connects at once
        // with whatever account data is already stored.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string userIndex = string.Empty, userPw = string.Empty, token = string.Empty;
            EUserAccountType accountType = EUserAccountType.GOOGLE;
            UserInfoManager.Instance().GetLocalInfo(ref userIndex, ref userPw, ref token, ref accountType);

            // A Facebook account resumes only when the SDK is initialized, logged in and has a
            // current token; if any of these fails, control drops to the reset below.
            if (accountType == EUserAccountType.FACEBOOK)
            {
                if (Facebook.Unity.FB.IsInitialized)
                {
                    if (Facebook.Unity.FB.IsLoggedIn)
                    {
                        // Access Token을 법을 만들어서 얻어와야한다. Javascript는 자동으로 얻어옴.
                        Facebook.Unity.AccessToken acToken = AccessToken.CurrentAccessToken;
                        if (acToken != null)
                        {
                            // 인덱스와 비밀번호에 페이스북으로부터 받은 UserId를 삽입.
                            UserInfoManager.Instance().SetLocalInfo(acToken.UserId, acToken.UserId, token, accountType);

                            // The saved token read above is kept unchanged alongside the Facebook
                            // UserId.
                            NetGameServer.Instance().Disconnect();
                            NetGameServer.Instance().Connect(AppDef.LOGIN_SERVER_IP, AppDef.LOGIN_SERVER_PORT); // Join
                            return;
                        }
                    }
                }
            }
            else if (accountType == EUserAccountType.GUEST)
            {
                // A guest resumes only with a non-empty saved token; a guest with no token is
                // reset like any other account.
                if (string.IsNullOrEmpty(token) == false)
                {
                    NetGameServer.Instance().Disconnect();
                    NetGameServer.Instance().Connect(AppDef.LOGIN_SERVER_IP, AppDef.LOGIN_SERVER_PORT); // Join

                    return;
                }
            }

            // 로컬 인덱스와 비밀번호 초기화
            UserInfoManager.Instance().SetLocalInfo(string.Empty, string.Empty, string.Empty, EUserAccountType.NULL);

            // 로컬 로그인 서버 로그인 버튼 활성화
            GuiTitle.Instance.SetVisibleLogin(true);
        }
        else
        {
            // 자동 접속
            NetGameServer.Instance().Disconnect();
            NetGameServer.Instance().Connect(AppDef.LOGIN_SERVER_IP, AppDef.LOGIN_SERVER_PORT); // Join
        }
    }

    //--------------------------------------------------------------------
    public void OnButton_FacebookLogin()
    {
        // If the SDK is not initialized, the button does nothing and shows no message.
        if (FB.IsInitialized)
        {

            if (!FB.IsLoggedIn)
            {
                // When not logged in, the connection happens later in AuthCallback, after the SDK
                // login returns.
                var perms = new List<string>() { "public_profile", "email", "user_friends" };
                FB.LogInWithReadPermissions(perms, AuthCallback);
            }
            else
            {
                // Access Token을 법을 만들어서 얻어와야한다. Javascript는 자동으로 얻어옴.
                Facebook.Unity.AccessToken acToken = AccessToken.CurrentAccessToken;
                // With no current token, the press ends silently.
                if (acToken != null)
                {
                    // 인덱스에는 AccessToken환경에서는 페이스북으로 부터 UserId를 받아와서 삽입.
                    UserInfoManager.Instance().SetLocalInfo(acToken.UserId, acToken.UserId, string.Empty, EUserAccountType.FACEBOOK);

                    NetGameServer.Instance().Disconnect();
                    NetGameServer.Instance().Connect(AppDef.LOGIN_SERVER_IP, AppDef.LOGIN_SERVER_PORT); // Join
                }
            }
        }
    }

    //--------------------------------------------------------------------
    public void OnButton_GuestLogin()
    {
        // Keeps the saved index, password and token and changes only the account type to GUEST, so
        // a later touch on iPhone resumes as a guest only if a token was already stored.
        string userIndex = string.Empty, userPw = string.Empty, token = string.Empty;
        EUserAccountType accountType = EUserAccountType.GOOGLE;
        UserInfoManager.Instance().GetLocalInfo(ref userIndex, ref userPw, ref token, ref accountType);

        UserInfoManager.Instance().SetLocalInfo(userIndex, userPw, token, EUserAccountType.GUEST);

        NetGameServer.Instance().Disconnect();
        NetGameServer.Instance().Connect(AppDef.LOGIN_SERVER_IP, AppDef.LOGIN_SERVER_PORT); // Join
    }

    /// <summary>
    /// Receives the outcome of LogInWithReadPermissions but ignores the result object and reads
    /// AccessToken.CurrentAccessToken instead. With no current token it returns without saving or
    /// connecting; otherwise it performs the same save and connect as the logged-in branch of
    /// OnButton_FacebookLogin.
    /// </summary>
    void AuthCallback(Facebook.Unity.ILoginResult result)
    {
        
		// Access Token을 법을 만들어서 얻어와야한다. Javascript는 자동으로 얻어옴.
        Facebook.Unity.AccessToken acToken = AccessToken.CurrentAccessToken;
        if (acToken == null)
            return;

        Debug.Log(acToken.UserId);

        // 인덱스와 비밀번호에 페이스북으로부터 받은 UserId를 삽입.
        UserInfoManager.Instance().SetLocalInfo(acToken.UserId, acToken.UserId, string.Empty, EUserAccountType.FACEBOOK);

        NetGameServer.Instance().Disconnect();
        NetGameServer.Instance().Connect(AppDef.LOGIN_SERVER_IP, AppDef.LOGIN_SERVER_PORT); // Join
    }
}
