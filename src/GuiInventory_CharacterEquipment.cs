/*
 * Drives one equipment slot on the character screen: Reset finds the child widgets once and blanks
 * them, SetIconEmpty sets which part and item group the slot stands for, and SetItemInfo fills the
 * slot with the equipped item. ActiveSelect arms the slot for an item of the matching group. A
 * later click then either sends an equip change request for that item or, when the slot is not
 * armed, opens the character item popup. Reset must run before the other methods, because they
 * write to the widgets it finds, and SetIconEmpty must come after Reset, which clears the empty
 * label.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiInventory_CharacterEquipment : MonoBehaviour
{
	private UITexture m_icon;
	private UILabel m_level;
	private UILabel m_iconEmpty;
	private GameObject m_select;
	/// <summary>
	/// Holds Star1 to Star6 in order and is filled once by Reset; index i is the star for grade i +
	/// 1.
	/// </summary>
	private List<GameObject> m_starList = new List<GameObject>();
	private ItemInfo m_itemInfo;
	private eItemGroup m_itemGroup = eItemGroup.ITEMGROUP_WEAPON;
	private ItemInfo m_activeItemInfo;
	/// <summary>
	/// Part this slot stands for, set by SetIconEmpty and stamped onto items given to SetItemInfo
	/// and ActiveSelect; Reset leaves it and m_itemGroup untouched.
	/// </summary>
	private eItemPart m_itemPart;

	private void SetIcon(string path)
	{
		Texture icon = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;

		m_icon.mainTexture = icon;
	}

	/// <summary>
	/// Shows only the star whose index is grade minus one and hides the rest: grade 3 shows Star3
	/// alone, while 0, as Reset passes, or any grade outside 1 to 6 hides all.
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


	public void SetIconEmpty( int index )
	{
		string text_weapon = TableMgr.Instance().GetString("text_weapon");
		string text_armor = TableMgr.Instance().GetString("text_armor");
		string text_accessory = TableMgr.Instance().GetString("text_accessory");

		// The part is stored even for values no case matches; such values leave the label text and
		// m_itemGroup as they were.
		m_itemPart = (eItemPart)index;

		switch( (eItemPart)index)
		{
		default:		break;
		case eItemPart.ITEMPART_WEAPON1:
			m_iconEmpty.text = text_weapon;
			m_itemGroup = eItemGroup.ITEMGROUP_WEAPON;
			break;
		case eItemPart.ITEMPART_ACCESSORY1:
			m_iconEmpty.text = text_accessory;
			m_itemGroup = eItemGroup.ITEMGROUP_ACCESSORY;
			break;
		case eItemPart.ITEMPART_ACCESSORY2:
			m_iconEmpty.text = text_accessory;
			m_itemGroup = eItemGroup.ITEMGROUP_ACCESSORY;
			break;
		case eItemPart.ITEMPART_ACCESSORY3:
			m_iconEmpty.text = text_accessory;
			m_itemGroup = eItemGroup.ITEMGROUP_ACCESSORY;
			break;
		case eItemPart.ITEMPART_ARMOR1:
			m_iconEmpty.text = text_armor;
			m_itemGroup = eItemGroup.ITEMGROUP_ARMOR;
			break;
		case eItemPart.ITEMPART_ARMOR2:
			m_iconEmpty.text = text_armor;
			m_itemGroup = eItemGroup.ITEMGROUP_ARMOR;
			break;
		case eItemPart.ITEMPART_ARMOR3:
			m_iconEmpty.text = text_armor;
			m_itemGroup = eItemGroup.ITEMGROUP_ARMOR;
			break;
		case eItemPart.ITEMPART_ARMOR4:
			m_iconEmpty.text = text_armor;
			m_itemGroup = eItemGroup.ITEMGROUP_ARMOR;
			break;
		}

	}

	private void SetLevel(int value)
	{
		m_level.text = string.Format("Lv{0}", value);
	}


	public void Reset()
	{
		// Each lookup runs only while its field is still null, so repeated calls reuse the widgets
		// found the first time.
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

		if(m_level == null)
			m_level			= transform.Find("Level").GetComponent<UILabel>();
		if(m_iconEmpty == null)
			m_iconEmpty		= transform.Find("IconEmpty").GetComponent<UILabel>();
		if(m_select == null)
			m_select		= transform.Find("Select").gameObject;

		m_select.SetActive(false);

		m_icon.mainTexture = null;

		SetStar(0);

		m_level.text		= string.Empty;
		m_iconEmpty.text	= string.Empty;

		m_itemInfo = null;
		m_activeItemInfo = null;
	}

	public void SetItemInfo( ItemInfo itemInfo )
	{
		m_itemInfo = itemInfo;
		// Writes this slot's part into the shared item object; the item popup later reads it back
		// when sending an unequip request.
		m_itemInfo.m_itemPart = m_itemPart;
		SetIcon(itemInfo.m_dbItem.IconPath + itemInfo.m_dbItem.Icon);
		SetStar(itemInfo.m_dbItem.Grade);
		SetLevel(itemInfo.m_level);
	}

	public void ActiveSelect( ItemInfo itemInfo )
	{
		// An item of another group leaves the slot unarmed and any earlier selection unchanged.
		if(itemInfo.m_dbItem.Group == m_itemGroup)
		{
			m_select.SetActive(true);

			m_activeItemInfo = itemInfo;
			m_activeItemInfo.m_itemPart = m_itemPart;
		}
	}

	public void OnClick_Slot()
	{
		// The marker is turned on only by ActiveSelect, which also sets m_activeItemInfo, so an
		// armed slot has an item to send.
		if(m_select.activeSelf)
		{
			m_select.SetActive(false);

			PlayerInfo playerInfo = SingletonUi<GuiInventory>.Instance.GetUnitInfo();
			NetGameServer.Instance().GAME_ITEM_EQUIP_CHANGE_REQ(playerInfo.unitSlot, m_activeItemInfo.m_itemSlot, (byte)eItemEquiptType.ItemEquiptType_Unit, (byte)m_itemPart);
		}
		else
		{
			// An empty slot ignores the click.
			if(m_itemInfo == null)
				return;

			SingletonUi<GuiInventory>.Instance.Open_ItemPopup_Character(m_itemInfo);
		}
	}
}
