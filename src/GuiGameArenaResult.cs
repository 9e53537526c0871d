/*
 * Shows either the win or the lose panel at the end of an arena match. OnButton_Quit closes it and
 * returns to the lobby.
 */
using UnityEngine;

public class GuiGameArenaResult : SingletonUi< GuiGameArenaResult >
{
    [SerializeField]
    private GameObject m_uiWin = null;

    [SerializeField]
    private GameObject m_uiLose = null;

    public void Open()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void Close()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetResult(bool win)
    {
        // Both panels are hidden first, so exactly one is visible afterward.
        m_uiWin.SetActive(false);
        m_uiLose.SetActive(false);

        if (win)
        {
            m_uiWin.SetActive(true);
        }
        else
        {
            m_uiLose.SetActive(true);
        }
    }

    public void OnButton_Quit()
    {
        Close();
        StageManager.Instance().ChangeStage(eStage.Lobby, false);
    }
}
