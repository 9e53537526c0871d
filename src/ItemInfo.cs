/*
 * Holds one item's slot numbers, table ID and row, placement, part and growth values; m_level
 * starts at 1.
 */
using UnityEngine;

public class ItemInfo
{
	public ushort						m_characterSlot;
	public ushort						m_itemSlot;
	public int							m_itemID;					// DB ItemTable Idx;
	public eItemEquiptType				m_equipType;
	public eItemPart					m_itemPart;
	public int							m_level = 1;
	public TableItem.Param				m_dbItem;

	public int							m_exp;
	public int							m_enchant;
	public int							m_enchantRate;
}
