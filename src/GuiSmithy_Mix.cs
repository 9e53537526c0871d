/*
 * Drives a panel for combining items, using one destination item set through SetDestItemInfo and
 * source items read from the GuiSmithy singleton's GetSrcItemInfoList. Reset clears the
 * destination, caches the child views on first use and calls Refresh. Refresh shows each item view
 * or its empty placeholder, displays the first source item and works out the gold price again.
 * OnClick_Mix checks that there is a destination, at least one source and enough gold, and shows a
 * message box and returns if any check fails. Otherwise it sends a mix request with the price and
 * the slots of the destination and the first source.
 */
using UnityEngine;
using System.Collections.Generic;

//장비 합성
public class GuiSmithy_Mix : MonoBehaviour
{
	[SerializeField] UILabel m_labelPrice;
	/// <summary>
	/// This is the last price passed to SetPrice. OnClick_Mix compares it with the user's gold and
	/// sends it, so Refresh must have run after any change to the selection.
	/// </summary>
	int m_price = 0;
	
	ItemInfo m_destItemInfo = null;
    GuiSmithy_ItemPopup_Item m_destItem = null;
    GameObject m_itemEmpty = null;

	GuiSmithy_Mix_SrcItem m_srcItem = null;
	GameObject m_srcItemEmpty = null;

    public ItemInfo GetDestItemInfo()
    {
        return m_destItemInfo;
    }

    public void SetDestItemInfo( ItemInfo itemInfo )
    {
        m_destItemInfo = itemInfo;

		// Refresh reads the source list from GuiSmithy again, so the view and the price follow the
		// current selection.
		Refresh();
    }

    public void Reset()
    {
        m_destItemInfo = null;

        if( m_destItem == null )
            m_destItem = transform.Find( "DestItem" ).GetComponent<GuiSmithy_ItemPopup_Item>();
        // Both item views must be found here before Refresh below uses them.
        m_destItem.Reset();

        if( m_itemEmpty == null )
            m_itemEmpty = transform.Find( "DestItemEmpty" ).gameObject;

		if( m_srcItem == null )
			m_srcItem = transform.Find( "SrcItem" ).GetComponent<GuiSmithy_Mix_SrcItem>();
		m_srcItem.Reset();

		if( m_srcItemEmpty == null )
			m_srcItemEmpty = transform.Find( "SrcItemEmpty" ).gameObject;
			
		Refresh();
    }

    public void Refresh()
    {
        if( m_destItemInfo == null )
        {
            m_destItem.gameObject.SetActive( false );
            m_itemEmpty.SetActive( true );
			SetPrice(0);
        }
        else
        {
            m_destItem.gameObject.SetActive( true );
            m_itemEmpty.SetActive( false );
            m_destItem.SetItemInfo( m_destItemInfo );			
        }
		
		// Only the first source is displayed, but the price below is multiplied by the count of
		// the whole list.
		List<ItemInfo> srcItemInfoList = SingletonUi<GuiSmithy>.Instance.GetSrcItemInfoList();
		if( srcItemInfoList.Count == 0 )
		{
			m_srcItem.gameObject.SetActive( false );
			m_srcItemEmpty.SetActive( true );
			SetPrice(0);
		}
		else
		{
			m_srcItem.gameObject.SetActive( true );
			m_srcItemEmpty.SetActive( false );
			
			ItemInfo srcItemInfo = srcItemInfoList[0];
			m_srcItem.SetItemInfo( srcItemInfo );	
			
			// Price = number of sources × the per-grade constant for the destination's grade. For
			// example, 3 sources with a grade-2 destination give 3 * Common.ITEM_MIX_PRICE_2. Any
			// grade outside 1–6 uses the grade-6 rate.
			if( m_destItemInfo == null )
			{
				SetPrice(0);
			}
			else if( m_destItemInfo.m_dbItem.Grade == 1 )			
			{
				SetPrice( srcItemInfoList.Count * Common.ITEM_MIX_PRICE_1 );
			}
			else if( m_destItemInfo.m_dbItem.Grade == 2 )
			{
				SetPrice( srcItemInfoList.Count * Common.ITEM_MIX_PRICE_2 );
			}
			else if( m_destItemInfo.m_dbItem.Grade == 3 )
			{
				SetPrice( srcItemInfoList.Count * Common.ITEM_MIX_PRICE_3 );
			}
			else if( m_destItemInfo.m_dbItem.Grade == 4 )
			{
				SetPrice( srcItemInfoList.Count * Common.ITEM_MIX_PRICE_4 );
			}
			else if( m_destItemInfo.m_dbItem.Grade == 5 )
			{
				SetPrice( srcItemInfoList.Count * Common.ITEM_MIX_PRICE_5 );
			}
			else if( m_destItemInfo.m_dbItem.Grade == 6 )
			{
				SetPrice( srcItemInfoList.Count * Common.ITEM_MIX_PRICE_6 );
			}
			else
			{
				SetPrice( srcItemInfoList.Count * Common.ITEM_MIX_PRICE_6 );
			}
		}	
    }

	void SetPrice( int value )
	{
		m_price = value;
		m_labelPrice.text = string.Format( "{0}", value );
	}
	
    public void OnClick_Mix()
    {
        if( m_destItemInfo == null )
        {			
            string str = TableMgr.Instance().GetString( "TEXT_GuiMsgBox_Smithy_NotDestSelectEquiptment" );
            SingletonUiSystem<GuiMsgBox>.Instance.Open( str, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null );

            return;
        }
		
		List<ItemInfo> srcItemInfoList = SingletonUi<GuiSmithy>.Instance.GetSrcItemInfoList();
		if( srcItemInfoList.Count == 0 )
		{		
            string str = TableMgr.Instance().GetString( "TEXT_GuiMsgBox_Smithy_NotSelectEquiptment" );
            SingletonUiSystem<GuiMsgBox>.Instance.Open( str, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null );

            return;			
		}
		
		// A price equal to the gold held is allowed; only a higher price is rejected.
		if( m_price > UserInfoManager.Instance().m_gold )
		{			
            string str = TableMgr.Instance().GetString( "TEXT_GuiMsgBox_NotEnoughGold" );
            SingletonUiSystem<GuiMsgBox>.Instance.Open( str, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null );
            return;				
		}
		
		ItemInfo srcItemInfo = srcItemInfoList[0];
        // The price is narrowed to ushort for the request, and only the first source's slot is
        // sent.
        NetGameServer.Instance().GAME_ITEM_MIX_REQ( (ushort)m_price, m_destItemInfo.m_itemSlot, srcItemInfo.m_itemSlot );
    }
}
