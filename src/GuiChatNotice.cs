/*
 * Shows the latest chat line in a banner for five seconds. AddMsg opens the panel, shows Root,
 * sets the text and restarts the countdown, so a new line arriving mid-display gets the full five
 * seconds again. Update counts the timer down with Time.deltaTime and hides Root when it reaches
 * zero. Because deltaTime follows Time.timeScale, the countdown stops while the game is paused.
 */
using UnityEngine;

public class GuiChatNotice : SingletonUi< GuiChatNotice >
{
    const float m_msgVisibleSecond = 5.0f;

    UILabel m_msg = null;
    GameObject m_msgObj = null;
    float m_msgVisibleSecondCurrent = 0.0f;

    public void Awake()
    {
        m_msgObj = gameObject.transform.Find("Root").gameObject;
        m_msg = gameObject.transform.Find("Root/Label").GetComponent< UILabel >();

        // The banner stays hidden until the first AddMsg.
        m_msgObj.gameObject.SetActive(false);
    }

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

    public void AddMsg(string msg)
    {
        if (!IsOpen())
        {
            Open();
        }
        
        m_msgVisibleSecondCurrent = m_msgVisibleSecond;
        
        if (m_msg != null)
        {
            m_msgObj.gameObject.SetActive(true);
            m_msg.text = msg;
        }
    }

    public void Update()
    {
        if (m_msgObj != null)
        {
            if (m_msgObj.gameObject.activeSelf)
            {
                // The timer only runs while it is positive. When it reaches zero it is clamped to
                // 0 and stays there until the next AddMsg.
                if (0 < m_msgVisibleSecondCurrent)
                {
                    m_msgVisibleSecondCurrent -= Time.deltaTime;
                    if (m_msgVisibleSecondCurrent <= 0.0f)
                    {
                        m_msgObj.gameObject.SetActive(false);
                        m_msgVisibleSecondCurrent = 0.0f;
                    }
                }
            }
        }
    }
}
