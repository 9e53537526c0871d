/*
 * Shows the sell confirmation for one item and sends the sell request on click. Open activates the
 * window and calls Reset, which clears the stored item and finds the widgets once. SetItemInfo
 * must follow Open. It fills the icon, stars and price from the item table entry for the item's
 * ID, not from its m_dbItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiItemSell : SingletonUi<GuiItemSell>
{
	private UITexture m_icon;
	private UILabel m_price;
	private List<GameObject> m_starList = new List<GameObject>();
	private ItemInfo m_itemInfo;


	private void SetIcon(string path)
	{
		Texture icon = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;

		m_icon.mainTexture = icon;
	}

	private void SetStar(int unitGrade)
	{
		for( int i = 0; i < m_starList.Count; ++i)
		{
			if(unitGrade - 1 == i)
			{
				m_starList[i].SetActive(true);
			}
			else
			{
				m_starList[i].SetActive(false);
			}		
		}
	}

	private void SetPrice(int value)
	{
		m_price.text = value.ToString();
	}

	public void Open()
	{
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);

		Reset();
	}

	public void Close()
	{
		if (gameObject.activeSelf)
			gameObject.SetActive(false);
	}

	public void Reset()
	{
		m_itemInfo = null;

		if(m_icon == null)
			m_icon	= transform.Find("Frame/Item/Icon").GetComponent<UITexture>();

		if(m_starList.Count == 0)
		{
			for(int i = 0; i < 6; ++i)
			{
				int value = i + 1;
				// Star paths sit under Frame/Item; the list is filled only once.
				GameObject star = transform.Find(string.Format("Frame/Item/StarGroup/Star{0}", value.ToString())).gameObject;
				m_starList.Add(star);
			}
		}

		if(m_price == null)
			m_price = transform.Find("Frame/Price").GetComponent<UILabel>();
	}

	public void SetItemInfo( ItemInfo itemInfo )
	{
		m_itemInfo = itemInfo;
		TableItem.Param param = TableMgr.Instance().m_tableItem.FindItem(itemInfo.m_itemID);
		SetIcon(param.IconPath + param.Icon);
		SetStar(param.Grade);
		SetPrice(param.SellPrice);
	}

	public void OnClick_Sell()
	{
		// Identifies the item by its inventory slot; m_itemInfo must have been set after the last
		// Open.
		NetGameServer.Instance().GAME_SELL_ITEM_REQ(m_itemInfo.m_itemSlot);
	}
}
