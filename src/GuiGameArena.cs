/*
 * Arena HUD with both players' names, two HP bars and a timer label. SetUnit routes a unit's
 * current and maximum HP to the player's bar or the enemy's bar depending on IsMine. Open resets
 * m_currentTime to ten minutes, while SetTime formats only the value it is given.
 */
using UnityEngine;

public class GuiGameArena : SingletonUi< GuiGameArena >
{
    [SerializeField]
    private UILabel m_labelPlayerName = null;

    [SerializeField]
    private UILabel m_labelEnemyName = null;

    [SerializeField]
    private UISprite m_uiHp = null;

    [SerializeField]
    private UISprite m_uiHpEnemy = null;

    [SerializeField]
    private UILabel m_labelTime = null;
    
    float m_currentTime = 0.0f;
    int m_currentMinute = 0;
    int m_currentSecond = 0;

    bool m_enable = true;

    public void Open()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        m_enable = true;
        // 10 × 60 = 600 seconds.
        m_currentTime = 10.0f * 60.0f;
    }

    public void Close()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetUserName(string name)
    {
        m_labelPlayerName.text = name;
    }

    public void SetEnemyName(string name)
    {
        m_labelEnemyName.text = name;
    }

    public void SetUnit(UnitCharacter unit)
    {
        if (unit.IsMine())
        {
            SetHp(unit.CurHp, unit.GetUnitInfo().hp);
        }
        else
        {
            SetHpEnemy(unit.CurHp, unit.GetUnitInfo().hp);
        }
    }

    void SetHp(float curHp, float maxHp)
    {
        if ( m_uiHp != null )
        {
            // fillAmount is the HP fraction. For example, 350 of 500 gives a 0.7 fill.
            m_uiHp.fillAmount = curHp / maxHp;
        }
    }

    void SetHpEnemy(float curHp, float maxHp)
    {
        if ( m_uiHpEnemy != null )
        {
            m_uiHpEnemy.fillAmount = curHp / maxHp;
        }
    }

    public void SetTime(float time)
    {
        if (m_labelTime != null)
        {
            // For example, 125.7 s gives minute 2 and second 5 (the remainder truncated), which is
            // shown as "02:05".
            m_currentMinute = (int)(time / 60.0f);
            m_currentSecond = (int)(time % 60.0f);

            m_labelTime.text = string.Format("{0:00}:{1:00}", m_currentMinute, m_currentSecond);
        }
    }

    private void Update()
    {
    }
}
