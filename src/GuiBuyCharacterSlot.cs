/*
 * Shows a purchase popup for extra item slots. SetProduct looks up a shop product by type, stores
 * it and calls Refresh, which fills the before and after slot counts, price, name and max-slot
 * text from it. Open activates the object and calls Reset, which finds the labels under the Frame
 * hierarchy and caches them. Refresh writes to those cached labels, so Open or Reset must run
 * before SetProduct fills them. The buy button sends a request carrying only the stored product's
 * index.
 */
using UnityEngine;

public class GuiBuyCharacterSlot : SingletonUi<GuiBuyCharacterSlot>
{
    private UILabel	m_title;
    private UILabel m_curSlotSize;
    private UILabel m_afterSlotSize;
    private UILabel m_price;
    private UILabel m_maxSlot;		// 최대 구매개수
    /// <summary>
    /// Stays null until SetProduct runs; while it is null, Refresh and the buy click return at
    /// once.
    /// </summary>
    private TableShop.Param m_product;

    public void SetProduct(eShopProductType productType)
    {
        m_product = TableMgr.Instance().m_tableShop.FindProduct(productType);
        Refresh();
    }
    
	public void Open()
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        
        Reset();
    }

    public void Close()
    {
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }
    
    public void Reset()
    {
        // Each label is looked up only while its field is still null, so later Opens reuse the
        // cached components.
        if (null == m_title)
			m_title = transform.Find("Frame/Title").GetComponent< UILabel >();
        
        if (null == m_curSlotSize)
			m_curSlotSize = transform.Find("Frame/SlotFrame/Before/Value").GetComponent< UILabel >();
        
        if (null == m_afterSlotSize)
			m_afterSlotSize = transform.Find("Frame/SlotFrame/After/Value").GetComponent< UILabel >();
        
        if (null == m_price)
			m_price = transform.Find("Frame/SlotFrame/PriceFrame/Value").GetComponent< UILabel >();
            
        if (null == m_maxSlot)
            m_maxSlot = transform.Find("Frame/SlotFrame/PriceFrame/MaxSlot").GetComponent<UILabel>();
    }
    

    public void Refresh()
    {
        if (m_product == null)
            return;
        
		int curItemSlotSize = 0;
        
		// Only item-slot products are shown; any other type returns and leaves the labels as they
		// were.
		if (m_product.Type == eShopProductType.ShopProductType_ItemSlot)
		{
			curItemSlotSize = UserInfoManager.Instance().m_equipmentSlotSize;
		}
        else
        {
            return;
        }
        
        // Example: 40 current slots and a product Size of 10 show 40 before and 50 after.
        int afterSlotSize = curItemSlotSize + m_product.Size;        

		m_curSlotSize.text = curItemSlotSize.ToString();
		m_afterSlotSize.text = afterSlotSize.ToString();
		m_price.text = m_product.Price.ToString();
        m_title.text = m_product.Name;
        m_maxSlot.text = string.Format("최대 {0}칸", Common.ITEM_SLOT_MAX);
    }
    
	public void OnClick_BuyCharacterSlotSize()
	{
        if (m_product == null)
            return;
        
        if(m_product.Type == eShopProductType.ShopProductType_ItemSlot)
		{
            // Only the product index goes to the server; the slot counts and price shown here are
            // not sent.
            NetGameServer.Instance().GAME_BUY_ITEM_SLOT_REQ(m_product.Index);
		}
	}
}
