/*
 * Shows the gold amount on the label at Frame/Value. Awake shows "0". SetGold stores the value and
 * updates the label; if the label was not found, the value is still stored but not shown.
 */
using UnityEngine;

public class GuiGameGold : SingletonUi< GuiGameGold >
{ 
    private UILabel m_goldLabel = null;

    int m_gold = 0;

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

    public void SetGold(int value)
    {
        m_gold = value;

        if (m_goldLabel != null)
        {
            m_goldLabel.text = m_gold.ToString();
        }
    }

    public void Awake()
    {
        Transform t = gameObject.transform.Find("Frame/Value");
        if (t != null)
        {
            m_goldLabel = t.GetComponent< UILabel >();
			if (m_goldLabel != null)
			{
				m_goldLabel.text = "0";
			}
        }
    }
}
