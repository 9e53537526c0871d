/*
 * Popup that shows an item's icon, its level against the item level cap, and an experience bar.
 * Open activates the popup and finds its child widgets in Reset, so Open must come before
 * SetItemInfo, as it does in GuiSmithyHero.Open_ItemPopup_Item.
 */
using UnityEngine;

public class GuiSmithyHero_HeroPopup : MonoBehaviour 
{
	private ItemInfo					m_itemInfo;
	private GuiSmithy_ItemPopup_Item	m_item;
	private UILabel						m_level;
	private UISlider					m_exp;
	private GameObject					m_equipIn;
	private GameObject					m_equipOut;
	
	
	public void Open()
	{
		if( gameObject.activeSelf == false )
			gameObject.SetActive(true);

		Reset();
	}
	
	public void Close()
	{
		if( gameObject.activeSelf == true )
			gameObject.SetActive(false);
	}
	
	public bool IsOpen()
	{
		return gameObject.activeSelf;
	}

	public void Reset()
	{
		if( m_item == null )
			m_item = transform.Find("Frame/Item").GetComponent<GuiSmithy_ItemPopup_Item>();
		m_item.Reset();

		if( m_level == null )
			m_level = transform.Find("Frame/Level").GetComponent<UILabel>();
		if( m_exp == null )
			m_exp = transform.Find("Frame/Exp").GetComponent<UISlider>();
		
		if( m_equipIn == null )
			m_equipIn = transform.Find("Frame/EquipIn").gameObject;
		if( m_equipOut == null )
			m_equipOut = transform.Find("Frame/EquipOut").gameObject;
	}
	
	void SetLevel( int value, int max)
	{
		m_level.text			= string.Format( "Lv {0}/{1}", value, max );
	}
	
	void SetExp( float ratio )
	{
		m_exp.value = ratio;
	}
	
	public void SetItemInfo( ItemInfo itemInfo )
	{
		m_itemInfo = itemInfo;
		m_item.SetItemInfo( itemInfo );

		SetLevel(itemInfo.m_level, Common.ITEM_LEVEL_MAX);
		
		// At or above the cap the bar is full. Below it, the level table turns the current exp and
		// the item's grade into the bar's ratio.
		if( itemInfo.m_level >= Common.ITEM_LEVEL_MAX )
		{
			SetExp( 1.0f );
		}
		else
		{
			float ratio	= TableMgr.Instance().m_tableItemLevel.GetRatioExp( m_itemInfo.m_exp, m_itemInfo.m_dbItem.Grade );
			SetExp( ratio );
		}
	}
}
