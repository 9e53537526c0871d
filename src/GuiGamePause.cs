/*
 * In-game bar with buttons that open the pause menu and the chat, plus an auto-start checkbox.
 * Awake loads the checkbox from the saved auto-start setting. Open shows the checkbox only in
 * arena mode. OnButton_AutoStart writes the checkbox value back to the user settings.
 */
using UnityEngine;

public class GuiGamePause : SingletonUi< GuiGamePause >
{
    [SerializeField]
    private UIToggle m_checkAuto = null;

    public void Open()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Open re-evaluates this on every opening, so visibility follows the current game mode.
        if (UserInfoManager.Instance().m_eGameMode == EGameMode.GameMode_Arena)
        {
            m_checkAuto.gameObject.SetActive(true);
        }
        else
        {
            m_checkAuto.gameObject.SetActive(false);
        }
    }

    public void Close()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    private void Awake()
    {
        bool autoStart = UserInfoManager.Instance().GetAutoStartDungeon();
        m_checkAuto.value = autoStart;
    }

    private void Start()
    {

    }

    public void OnClick_GamePause()
    {
        SingletonUi< GuiGamePauseMenu >.Instance.Open();
    }

    public void OnClick_Chat()
    {
        SingletonUi< GuiChat >.Instance.Open();
    }

    public void OnButton_AutoStart()
    {
        UserInfoManager.Instance().SetAutoStartDungeon(m_checkAuto.value);
    }
}
