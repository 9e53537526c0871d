/*
 * Shows one item row in the inventory list. Reset finds the child widgets once and blanks them.
 * SetItemInfo fills the icon, grade stars, localized name, level, enchant and an equipped marker,
 * and a click opens the item popup for the stored item. Reset must come before SetItemInfo,
 * because the setters write to the widgets it finds.
 */
using UnityEngine;
using System.Collections.Generic;


public class GuiInventory_Equipment : MonoBehaviour
{
	private UITexture m_icon;
	private UILabel m_name;
	private UILabel m_level;
	private UILabel m_enchant;
	private List<GameObject> m_starList = new List<GameObject>();
	private GameObject m_equip;
	private ItemInfo m_itemInfo;


	private void SetIcon(string path)
	{
		Texture icon = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;

		m_icon.mainTexture = icon;
	}

	/// <summary>
	/// Lights only the star at index grade minus one; grade 0, or any grade above 6, leaves every
	/// star hidden.
	/// </summary>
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

	private void SetName(string value)
	{
		m_name.text = value;
	}

	private void SetLevel(int value)
	{
		m_level.text = string.Format("Lv{0}", value);
	}
	
	private void SetEnchant(int value)
	{
		m_enchant.text = string.Format("+{0}", value);
	}


	public void Reset()
	{
		if(m_icon == null)
			m_icon		= transform.Find("Icon").GetComponent<UITexture>();

		// The six stars are gathered once, in the order Star1 to Star6.
		if(m_starList.Count == 0)
		{
			for(int i = 0; i < 6; ++i)
			{
				int value = i + 1;
				GameObject star = transform.Find(string.Format("StarGroup/Star{0}", value.ToString())).gameObject;
				m_starList.Add(star);
			}
		}
		
		if(m_name == null)
			m_name		= transform.Find("Name").GetComponent<UILabel>();
		if(m_level == null)
			m_level		= transform.Find("Level").GetComponent<UILabel>();
		if(m_enchant == null)
			m_enchant	= transform.Find("Enchant").GetComponent<UILabel>();
		if(m_equip == null)
			m_equip		= transform.Find("Equip").gameObject;

		m_icon.mainTexture = null;
		SetStar(0);
		m_name.text = string.Empty;
		m_level.text = string.Empty;
		m_enchant.text = string.Empty;
		m_equip.SetActive(false);
	}

	public void SetItemInfo( ItemInfo itemInfo )
	{
		m_itemInfo = itemInfo;
		SetIcon(itemInfo.m_dbItem.IconPath + itemInfo.m_dbItem.Icon);
		SetStar(itemInfo.m_dbItem.Grade);
		// The KOREAN language setting picks Name; any other setting picks NameEng.
		if(UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN)
			SetName(itemInfo.m_dbItem.Name);
		else
			SetName(itemInfo.m_dbItem.NameEng);
		SetLevel(itemInfo.m_level);
		SetEnchant(itemInfo.m_enchant);

		// The marker shows for items equipped on a unit and hides for inventory items; any other
		// equip type leaves it as it was.
		if (itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Inven)
			m_equip.SetActive(false);
		else if (itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Unit)
			m_equip.SetActive(true);
	}

	public void OnClick_Equipment()
	{
		SingletonUi<GuiInventory>.Instance.Open_ItemPopup_Item(m_itemInfo);
	}
	
}
