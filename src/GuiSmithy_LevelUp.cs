/*
 * Runs the smithy's level-up panel, which shows the target item, its level and experience bar, the
 * gold price and the grid of chosen materials from GuiSmithy's shared list. Refresh adds the
 * material experience to the target's experience as a preview and passes the old and new totals to
 * SetItemExp(prev, cur). Update then moves m_prevExp toward m_curExp each frame and redraws the
 * level and bar, so the bar animates toward the preview. SetPrice keeps the price that
 * OnClick_LevelUp compares with the player's gold. Reset caches the widgets and must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiSmithy_LevelUp : MonoBehaviour
{
	ItemInfo					m_destItemInfo;
	GuiSmithy_ItemPopup_Item	m_destItem;
	GameObject					m_itemEmpty;
	UILabel						m_level;
	UISlider					m_exp;
	UILabel						m_price;
	
	
	UIGrid						m_gridSrcItem;
	
	/// <summary>
	/// Holds the last price shown, so OnClick_LevelUp can compare it with gold and send it.
	/// </summary>
	int				m_priceLevelUp	= 0;
	
	/// <summary>
	/// Holds the preview experience of the target plus materials, and Refresh starts each animation
	/// from its previous value.
	/// </summary>
	int		m_postExp	= 0;
	int		m_postLv	= 1;
	
	/// <summary>
	/// m_prevExp is the value currently drawn, and m_curExp is the goal it moves toward.
	/// </summary>
	float		m_prevExp;
	float		m_curExp;
	
    TableItem.Param	m_prevItemInfo;
    TableItem.Param	m_curItemInfo;
	
	/// <summary>
	/// Sets the easing speed: each frame closes one tenth of the remaining gap.
	/// </summary>
	float	m_addRate	= 10.0f;
	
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
	
	
	void SetLevel(int value, int max)
	{
		m_level.text	= string.Format("Lv {0}/{1}", value, max);
	}
	
	void SetExp(float ratio)
	{
		m_exp.value	= ratio;
	}
	
	void SetPrice(int value)
	{
		m_priceLevelUp	= value;
		
		m_price.text	= string.Format("{0}", value);
	}
	
    public void SetItemExp(float prevExp, float curExp)
    {
        m_prevExp = prevExp;
        m_curExp = curExp;
    }
    /// <summary>
    /// Draws the level and bar from m_prevExp. The level comes from the level table, and the bar
    /// shows how far that value has moved from the level's threshold toward the next level's
    /// threshold. With thresholds of 100 and 200, a drawn value of 150 fills half the bar.
    /// </summary>
    void SetItemExp()
    {
        if (m_destItemInfo == null)
        {
            SetLevel(1, Common.ITEM_LEVEL_MAX);
            SetExp(0);
            return;
        }

		// 경험치에 의한 레벨 계산
		int	level	= TableMgr.Instance().m_tableItemLevel.GetExp2Level((int)m_prevExp, m_destItemInfo.m_dbItem.Grade);
		
        // 레벨에 의한 경험치 계산
		int beforeMaxExp	= (int)m_prevExp;
		if (level < Common.ITEM_LEVEL_MAX)
		{
			beforeMaxExp	= TableMgr.Instance().m_tableItemLevel.GetLevelExp(level + 1, m_destItemInfo.m_dbItem.Grade);
		}
		else
		{
			// At the cap, the span runs from 0 to the cap level's own threshold, so the bar shows
			// total exp over that threshold.
			beforeMaxExp	= TableMgr.Instance().m_tableItemLevel.GetLevelExp(level, m_destItemInfo.m_dbItem.Grade);
		}
		int beforeMinExp	= 0;
		if (level < Common.ITEM_LEVEL_MAX)
		{
			beforeMinExp	= TableMgr.Instance().m_tableItemLevel.GetLevelExp(level, m_destItemInfo.m_dbItem.Grade);
		}
		
		SetLevel(level, Common.ITEM_LEVEL_MAX);
		
		float	ratio	= (m_prevExp - beforeMinExp) / (beforeMaxExp - beforeMinExp);
		SetExp(ratio);
    }
	
	
	
	/////////////////////////////////////////////////////////////////////
	// UI Contorl
	/////////////////////////////////////////////////////////////////////
	public void Reset()
	{
		// Clears the target, caches the widgets once and blanks every grid slot. It then sets the
		// preview back to level 1 with no experience.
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
			m_price	= transform.Find("LevelUp/Price").GetComponent<UILabel>();
		}
		
		
		
		if (m_gridSrcItem == null)
		{
			m_gridSrcItem	= transform.Find("MaterialList/Grid").GetComponent<UIGrid>();
		}
		for (int i = 0; i < m_gridSrcItem.GetChildList().Count; i++)
		{
			GuiSmithy_LevelUp_SrcItem item	= m_gridSrcItem.GetChild(i).GetComponent<GuiSmithy_LevelUp_SrcItem>();
			item.Reset();
		}
		
		
		
		Refresh();
		
		SetLevel(1, Common.ITEM_LEVEL_MAX);
		SetExp(0.0f);

        m_postExp   = 0;
        m_postLv    = 1;
	}
	
	public void Refresh()
	{
		if (m_destItemInfo == null)
		{
			m_destItem.gameObject.SetActive(false);
			m_itemEmpty.SetActive(true);
			
			SetPrice(0);
			
			SetLevel(1, Common.ITEM_LEVEL_MAX);
			SetExp(0.0f);
		}
		else
		{
			m_destItem.gameObject.SetActive(true);
			m_itemEmpty.SetActive(false);
			
			m_destItem.SetItemInfo(m_destItemInfo);
			
			SetLevel(m_destItemInfo.m_level, Common.ITEM_LEVEL_MAX);
			
			if (m_destItemInfo.m_level >= Common.ITEM_LEVEL_MAX)
			{
				SetExp(1.0f);
			}
			else
			{
				float	ratio	= TableMgr.Instance().m_tableItemLevel.GetRatioExp(m_destItemInfo.m_exp, m_destItemInfo.m_dbItem.Grade);
				SetExp(ratio);
			}
		}
		
		
		List<ItemInfo>	srcItemInfoList	= SingletonUi<GuiSmithy>.Instance.GetSrcItemInfoList();
		
		if (srcItemInfoList.Count == 0)
		{
			SetPrice(0);
		}
		else
		{
            // The price is the material count times a per-grade constant. Three materials on a
            // grade 2 target cost 3 × ITEM_LEVEL_UP_PRICE_2, and grades outside 1 to 6 use the
            // grade 6 rate.
            if (m_destItemInfo.m_dbItem.Grade == 1)
            {
                SetPrice(srcItemInfoList.Count * Common.ITEM_LEVEL_UP_PRICE_1);
            }
            else if (m_destItemInfo.m_dbItem.Grade == 2)
            {
                SetPrice(srcItemInfoList.Count * Common.ITEM_LEVEL_UP_PRICE_2);
            }
            else if (m_destItemInfo.m_dbItem.Grade == 3)
            {
                SetPrice(srcItemInfoList.Count * Common.ITEM_LEVEL_UP_PRICE_3);
            }
            else if (m_destItemInfo.m_dbItem.Grade == 4)
            {
                SetPrice(srcItemInfoList.Count * Common.ITEM_LEVEL_UP_PRICE_4);
            }
            else if (m_destItemInfo.m_dbItem.Grade == 5)
            {
                SetPrice(srcItemInfoList.Count * Common.ITEM_LEVEL_UP_PRICE_5);
            }
            else if (m_destItemInfo.m_dbItem.Grade == 6)
            {
                SetPrice(srcItemInfoList.Count * Common.ITEM_LEVEL_UP_PRICE_6);
            }
            else
            {
                SetPrice(srcItemInfoList.Count * Common.ITEM_LEVEL_UP_PRICE_6);
            }
		}
		
		// Every slot is blanked before refilling so leftover slots are cleared. The grid needs one
		// child for each selected material.
		for (int i = 0; i < m_gridSrcItem.GetChildList().Count; i++)
		{
			GuiSmithy_LevelUp_SrcItem item	= m_gridSrcItem.GetChild(i).GetComponent<GuiSmithy_LevelUp_SrcItem>();
			item.Reset();
		}
		for (int i = 0; i < srcItemInfoList.Count; i++)
		{
			GuiSmithy_LevelUp_SrcItem item	= m_gridSrcItem.GetChild(i).GetComponent<GuiSmithy_LevelUp_SrcItem>();
			item.SetItemInfo(srcItemInfoList[i]);
		}


        // The old preview total is saved before the new one is computed, so the animation starts
        // where the last preview ended.
        float prevExp   = m_postExp;
        if (m_destItemInfo != null)
        {
            m_postExp = m_destItemInfo.m_exp;
        }

        for (int i = 0; i < srcItemInfoList.Count; i++)
        {   // 경험치에 의한 레벨 계산
            ItemInfo srcItemInfo = srcItemInfoList[i];
            // Each material adds 300 per grade point. Target exp 50 with materials of grade 2 and
            // 3 gives 50 + 600 + 900 = 1550.
            m_postExp += srcItemInfo.m_dbItem.Grade * 300;      // 경험치
            float ratioLevel = TableMgr.Instance().m_tableItemLevel.GetRatioExp(m_postExp, m_destItemInfo.m_dbItem.Grade);
            SetExp(ratioLevel);
        }

        // With no materials, the preview falls back to the target's stored exp and level. The last
        // SetLevel shows the stored level in place of the one worked out from exp.
        if (srcItemInfoList.Count == 0)
        {
            if (m_destItemInfo != null)
            {
                m_postExp = m_destItemInfo.m_exp;
                m_postLv = m_destItemInfo.m_level;
            }

            SetItemExp(prevExp, m_postExp);
            SetItemExp();
            SetLevel(m_postLv, Common.ITEM_LEVEL_MAX);
        }
        else
        {
            SetItemExp(prevExp, m_postExp);
            SetItemExp();
        }
	}
	
    void Update()
    {
        UpdateExp();
    }
	
	/// <summary>
	/// Each frame moves m_prevExp up or down by a tenth of the remaining gap to m_curExp, and sets
	/// it equal to m_curExp once the gap is 1 or less. Going from 0 toward 100, it takes the values
	/// 10, 19, 27.1 and so on.
	/// </summary>
	void UpdateExp()
	{
        if (m_destItemInfo == null)
        {
            return;
        }

		if (m_prevExp != m_curExp)
		{
			 if (m_prevExp < m_curExp)
			 {
				 float	increase	= m_curExp - m_prevExp;
				 float	sliderIncrease	= increase / m_addRate;
                 if (increase > 1.0f)
                 {
                     m_prevExp += sliderIncrease;
                 }
                 else
                 {
                     m_prevExp  = m_curExp;
                 }
			 }
			 else
			 {
				 float	increase	= Mathf.Abs(m_curExp - m_prevExp);
				 float	sliderIncrease	= increase / m_addRate;
                 if (increase > 1.0f)
                 {
                     m_prevExp -= sliderIncrease;
                 }
                 else
                 {
                     m_prevExp = m_curExp;
                 }
			 }


            SetItemExp();
		}
	}
	
	/// <summary>
	/// The checks run in order: no target, target at ITEM_LEVEL_MAX, no materials, then a price
	/// above the player's gold. A failed check shows an OK message box and stops. The request is
	/// sent with the price, target slot and materials only when all four pass.
	/// </summary>
	public void OnClick_LevelUp()
	{
		if (m_destItemInfo == null)
		{
			string	msg	= TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotDestSelectEquiptment");
			
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
			
			return;
		}
		
		if (m_destItemInfo.m_level >= Common.ITEM_LEVEL_MAX)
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
        if (m_priceLevelUp > UserInfoManager.Instance().m_gold)
        {
            string  msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotEnoughGold");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
            return;
        }
		
		
		NetGameServer.Instance().GAME_ITEM_LEVELUP_REQ((ushort)m_priceLevelUp, m_destItemInfo.m_itemSlot, srcItemInfoList);
	}
}
