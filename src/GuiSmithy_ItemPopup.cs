/*
 * Shows a popup with one item's card, its level out of Common.ITEM_LEVEL_MAX and an experience
 * bar. Open activates the object and calls Reset, which caches the widgets that SetItemInfo writes
 * to, so SetItemInfo should follow Open.
 */
using UnityEngine;

public class GuiSmithy_ItemPopup : MonoBehaviour
{
	ItemInfo					m_itemInfo;
	GuiSmithy_ItemPopup_Item	m_item;
	UILabel						m_level;
	UISlider						m_exp;
	GameObject					m_equipIn;
	GameObject					m_equipOut;
	
	public void Open()
	{
		if (gameObject.activeSelf == false)
		{
			gameObject.SetActive(true);
        }

		Reset();
	}
	
	public void Close()
	{
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
        }
	}
	
	public bool IsOpen()
	{
		return	gameObject.activeSelf;
	}
	
	/// <summary>
	/// Each lookup under Frame runs once, and the embedded item card is blanked on every call.
	/// </summary>
	public void Reset()
	{
		if (m_item == null)
		{
			m_item	= transform.Find("Frame/Item").GetComponent<GuiSmithy_ItemPopup_Item>();
		}
		m_item.Reset();
		
		if (m_level == null)
		{
			m_level	= transform.Find("Frame/Level").GetComponent<UILabel>();
		}
		
		if (m_exp == null)
		{
			m_exp	= transform.Find("Frame/Exp").GetComponent<UISlider>();
		}
		
		if (m_equipIn == null)
		{
			m_equipIn	= transform.Find("Frame/EquipIn").gameObject;
		}
		
		if (m_equipOut == null)
		{
			m_equipOut	= transform.Find("Frame/EquipOut").gameObject;
		}
	}
	
	void SetLevel(int value, int max)
	{
		m_level.text	= string.Format("Lv {0}/{1}", value, max);
	}
	
	void SetExp(float ratio)
	{
		m_exp.value	= ratio;
	}
	
	
	public void SetItemInfo(ItemInfo itemInfo)
	{
		m_itemInfo	= itemInfo;
		
		m_item.SetItemInfo(itemInfo);
		
		SetLevel(itemInfo.m_level, Common.ITEM_LEVEL_MAX);
		// At or above the level cap the bar is full. Below it, the level table turns the item's
		// exp and grade into a fill ratio.
		if (itemInfo.m_level >= Common.ITEM_LEVEL_MAX)
		{
			SetExp(1.0f);
		}
		else
		{
			float	ratio	= TableMgr.Instance().m_tableItemLevel.GetRatioExp(m_itemInfo.m_exp, m_itemInfo.m_dbItem.Grade);
			SetExp(ratio);
		}
	}
}
