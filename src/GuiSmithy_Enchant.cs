/*
 * Runs the smithy's enchant panel, which shows a target item, its enchant level out of its
 * maximum, a progress bar, a price and a grid of chosen material items. The materials are held in
 * GuiSmithy's shared list, so Refresh reads that list again on every call instead of keeping its
 * own copy. Reset must run first because it finds and caches the child widgets that Refresh and
 * the setters use. OnClick_Enchant checks the target and the materials before it sends the enchant
 * request.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiSmithy_Enchant : MonoBehaviour
{
	ItemInfo					m_destItemInfo;
	GuiSmithy_ItemPopup_Item	m_destItem;
	GameObject					m_itemEmpty;
	UILabel						m_level;
	UISlider					m_exp;
	UILabel						m_price;
	
	
	UIGrid						m_gridSrcItem;
	
	
	/////////////////////////////////////////////////////////////////////
	// Info
	/////////////////////////////////////////////////////////////////////
	public ItemInfo GetDestItemInfo()
	{
		return	m_destItemInfo;
	}
	public void SetDestItemInfo(ItemInfo itemInfo)
	{
		m_destItemInfo	= itemInfo;
		
		Refresh();
	}
	
	
	/// <summary>
	/// Writes the label as "+value/max", so enchant 2 of 5 shows "+2/5".
	/// </summary>
	void SetLevel(int value, int max)
	{
		m_level.text	= string.Format("+{0}/{1}", value, max);
	}
	
	void SetExp(float ratio)
	{
		m_exp.value	= ratio;
	}
	
	void SetPrice(int value)
	{
		m_price.text	= string.Format("{0}", value);
	}
	
	
	
	/////////////////////////////////////////////////////////////////////
	// UI Contorl
	/////////////////////////////////////////////////////////////////////
	public void Reset()
	{
		// Each child lookup runs only while its field is null, so later calls reuse the cached
		// widgets. The target is cleared and every grid slot is blanked before the redraw.
		m_destItemInfo	= null;
		
		if (m_destItem == null)
		{
			m_destItem	= transform.Find("Item").GetComponent<GuiSmithy_ItemPopup_Item>();
		}
		m_destItem.Reset();

		if (m_itemEmpty == null)
		{
			m_itemEmpty	= transform.Find("ItemEmpty").gameObject;
		}
		
		
		if (m_level == null)
		{
			m_level	= transform.Find("Level").GetComponent<UILabel>();
		}
		
		if (m_exp == null)
		{
			m_exp	= transform.Find("Exp").GetComponent<UISlider>();
		}
		
		
		if (m_price == null)
		{
			m_price	= transform.Find("Enchant/Price").GetComponent<UILabel>();
		}
		
		
		
		if (m_gridSrcItem == null)
		{
			m_gridSrcItem	= transform.Find("MaterialList/Grid").GetComponent<UIGrid>();
		}
		for (int i = 0; i < m_gridSrcItem.GetChildList().Count; i++)
		{
			GuiSmithy_Enchant_SrcItem item	= m_gridSrcItem.GetChild(i).GetComponent<GuiSmithy_Enchant_SrcItem>();
			item.Reset();
		}
		
		
		
		Refresh();
		
		SetLevel(0, 5);
		SetExp(0.0f);
	}
	
	public void Refresh()
	{
		if (m_destItemInfo == null)
		{
			m_destItem.gameObject.SetActive(false);
			m_itemEmpty.SetActive(true);
			
			SetPrice(0);
			
			SetLevel(0, 5);
			SetExp(0.0f);
		}
		else
		{
			m_destItem.gameObject.SetActive(true);
			m_itemEmpty.SetActive(false);
			
			m_destItem.SetItemInfo(m_destItemInfo);
			
			SetLevel(m_destItemInfo.m_enchant, m_destItemInfo.m_dbItem.EnchantMax);
			
			// The bar has no partial progress. It is full only at or above the item's EnchantMax
			// and empty otherwise.
			if (m_destItemInfo.m_enchant >= m_destItemInfo.m_dbItem.EnchantMax)
			{
				SetExp(1.0f);
			}
			else
			{
				SetExp(0.0f);
			}
		}
		
		List<ItemInfo>	srcItemInfoList	= SingletonUi<GuiSmithy>.Instance.GetSrcItemInfoList();
		
		if (srcItemInfoList.Count == 0)
		{
			SetPrice(0);
		}
		else
		{
			// Each material costs a flat 1000, so three materials show 3000.
			SetPrice(srcItemInfoList.Count * 1000);
		}
		
		// Every slot is blanked before refilling so slots from a longer earlier list do not stay
		// filled. The grid needs at least as many children as there are materials.
		for (int i = 0; i < m_gridSrcItem.GetChildList().Count; i++)
		{
			GuiSmithy_Enchant_SrcItem item	= m_gridSrcItem.GetChild(i).GetComponent<GuiSmithy_Enchant_SrcItem>();
			item.Reset();
		}
		for (int i = 0; i < srcItemInfoList.Count; i++)
		{
			GuiSmithy_Enchant_SrcItem item	= m_gridSrcItem.GetChild(i).GetComponent<GuiSmithy_Enchant_SrcItem>();
			item.SetItemInfo(srcItemInfoList[i]);
		}
	}
	
	
	
	/// <summary>
	/// The checks run in order: no target, target already at EnchantMax, then no materials. A
	/// failed check shows an OK message box and stops. The request is sent with the target's slot
	/// and the material list only when all three pass.
	/// </summary>
	public void OnClick_Enchant()
	{
		if (m_destItemInfo == null)
		{
			string	msg	= TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotDestSelectEquiptment");
			
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
			
			return;
		}
		
		if (m_destItemInfo.m_enchant >= m_destItemInfo.m_dbItem.EnchantMax)
		{
			string	msg	= TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_AlreadyMaxLevelEquiptment");
			
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
			
			return;
		}
		
		List<ItemInfo>	srcItemInfoList	= SingletonUi<GuiSmithy>.Instance.GetSrcItemInfoList();
		
		if (srcItemInfoList.Count == 0)
		{
			string	msg	= TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotSelectEquiptment");
			
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
			
			return;
		}
		
		
		NetGameServer.Instance().GAME_ITEM_ENCHANTUP_REQ(m_destItemInfo.m_itemSlot, srcItemInfoList);
	}
}
