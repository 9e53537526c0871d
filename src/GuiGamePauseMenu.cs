/*
 * Pauses the game through Time.timeScale. Opening sets it to 0, and closing, continuing or
 * quitting set it back to 1. Quit unpauses before switching to the lobby, so the next stage does
 * not start frozen.
 */
using UnityEngine;

public class GuiGamePauseMenu : SingletonUi< GuiGamePauseMenu >
{
    public void Open()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // 게임 시간을 정지...
        Time.timeScale = 0.0f;
    }

    public void Close()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }

        // Close restores the time scale even when the panel was already hidden.
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// 실행을 멈춘 게임을 계속 실행한다.
    /// </summary>
    public void OnClick_Continue()
    {
        Time.timeScale = 1.0f;

        Close();
    }

	public void OnClick_Quit()
	{
		Time.timeScale = 1.0f;

        Close();

        // 게임을 종료하고 Lobby Stage로 나가자.
        StageManager.Instance().ChangeStage(eStage.Lobby, false);
	}

    public void OnButton_Setting()
    {
        SingletonUi<GuiLobbyOption>.Instance.Open();
    }
}
