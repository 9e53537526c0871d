/*
 * Shows or hides the m_active object to follow the state of the "Auto" toggle tab.
 */
using UnityEngine;
using System;

public class GuiGameAuto : SingletonUi< GuiGameAuto >
{
    [SerializeField]
    private GameObject m_active = null;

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

    /// true 값이 오면 해당 패널을 활성화 시킨다. 무조건 Toggle만 들어와야 한다.
    public void OnClick_Tab(GameObject obj)
    {
        UIToggle toggle = obj.GetComponent<UIToggle>();

        // Only a toggle named "Auto" is acted on. Any other tab name leaves m_active unchanged.
        if (toggle.name.Equals("Auto"))
        {
            // 자동전투 활성화
            if (toggle.value)
            {
                m_active.SetActive(true);
            }
            else // 비활성화
            {
                m_active.SetActive(false);
            }
        }
    }
}
