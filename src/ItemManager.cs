/*
 * Keeps one shared, in-memory list of ItemInfo records with add, remove, slot lookup and counts by
 * group or by placement.
 */
using System.Collections.Generic;

public class ItemManager
{
	private List<ItemInfo> m_itemInfoList = new List<ItemInfo>();
	
	private static ItemManager m_instance = null;

	/// <summary>
	/// Returns the list itself, so changes made by callers show up here.
	/// </summary>
	public List<ItemInfo> GetItemInfoList() { return m_itemInfoList; }
	
	public int GetItemCount(eItemGroup group)
	{
		int count = 0;
		for (int i = 0; i < m_itemInfoList.Count; i++)
		{
			var itemInfo = m_itemInfoList[i];

			// ITEMGROUP_NULL counts every group; otherwise m_dbItem must be set. For example, with
			// two inventory items of group A and one equipped item of group A, GetItemCount(A) is
			// 2.
			if (group != eItemGroup.ITEMGROUP_NULL)
			{
				if (itemInfo.m_dbItem.Group != group)
						continue;
			}

			if (itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Inven)
				++count;
		}

		return count;
	}
	
	public static ItemManager Instance()
	{
		if (m_instance == null)
			m_instance = new ItemManager();
		return m_instance;
	}

	public void Clear()
	{
		m_itemInfoList.Clear();
	}
	
	public void AddItemInfo(ItemInfo itemInfo)
	{
		if (itemInfo == null)
			return;

		m_itemInfoList.Add(itemInfo);
	}
	
	public void DelItemInfo(ItemInfo itemInfo)
	{
		if (itemInfo == null)
			return;

		m_itemInfoList.Remove(itemInfo);
	}
	
	public ItemInfo FindItemInfo(int itemSlot)
	{
		for (int i = 0; i < m_itemInfoList.Count; i++)
		{
			var item = m_itemInfoList[i];
			// Returns the first item in list order with that slot, or null if none matches.
			if (item.m_itemSlot == itemSlot)
				return item;
		}

		return null;
	}
	
	public int GetItemCount(eItemEquiptType equipType)
	{
		int count = 0;
		
		for (int i = 0; i < m_itemInfoList.Count; i++)
		{
			var itemInfo = m_itemInfoList[i];
			if (itemInfo.m_equipType == equipType)
				++count;
		}

		return count;
	}
}
