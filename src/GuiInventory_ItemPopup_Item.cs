/*
 * Shows the item card inside the item popup. Reset finds the icon, name, level, enchant and six
 * star widgets once and blanks them, SetItemInfo stores the item and calls Refresh, and Refresh
 * redraws from the stored item. The popup calls Refresh again from its own Refresh, so an item
 * must be set before the first call.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiInventory_ItemPopup_Item : MonoBehaviour
{
	private UITexture m_icon;
	private UILabel m_name;
	private UILabel m_level;
	private UILabel m_enchant;
	private List<GameObject> m_starList = new List<GameObject>();
	private ItemInfo m_itemInfo;


	private void SetIcon(string path)
	{
		Texture icon = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;

		m_icon.mainTexture = icon;
	}

	private void SetStar(int unitGrade)
	{
		// Only the star at index grade minus one stays active; grade 0 hides them all.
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
		// An enchant of 3 reads "+3"; 0 still shows "+0".
		m_enchant.text = string.Format("+{0}", value);
	}

	public void Reset()
	{
		if(m_icon == null)
			m_icon			= transform.Find("Icon").GetComponent<UITexture>();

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
			m_name			= transform.Find("Name").GetComponent<UILabel>();
		if(m_level == null)
			m_level			= transform.Find("Level").GetComponent<UILabel>();
		if(m_enchant == null)
			m_enchant		= transform.Find("Enchant").GetComponent<UILabel>();

		m_icon.mainTexture = null;
		SetStar(0);
		m_name.text = string.Empty;
		m_level.text = string.Empty;
		m_enchant.text = string.Empty;
	}

	public void Refresh()
	{
		SetIcon(m_itemInfo.m_dbItem.IconPath + m_itemInfo.m_dbItem.Icon);
		SetStar(m_itemInfo.m_dbItem.Grade);
		// The KOREAN setting picks Name; any other setting picks NameEng.
		if(UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN)
			SetName(m_itemInfo.m_dbItem.Name);
		else
			SetName(m_itemInfo.m_dbItem.NameEng);
		SetLevel(m_itemInfo.m_level);
		SetEnchant(m_itemInfo.m_enchant);
	}

	public void SetItemInfo( ItemInfo itemInfo )
	{
		m_itemInfo = itemInfo;
		Refresh();
	}
}
