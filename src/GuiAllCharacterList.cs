/*
 * Shows every item-table entry of one item group (weapon, armor or accessory) as a scrolling grid
 * of cells, and switches groups from tab toggles. Open makes the object visible, calls Reset to
 * cache the child widgets and hide the template cell, then calls Refresh_Item. Refresh_Item
 * destroys the current grid children, clones the template once per matching item, fills each clone
 * through GuiAllCharacterList_Character, and writes the count label. Reset must run before
 * Refresh_Item because the refresh uses the cached grid, template and label.
 */
using System;
using UnityEngine;

public class GuiAllCharacterList : SingletonUi<GuiAllCharacterList>
{	
	/// <summary>
	/// Template cell. Reset deactivates it and Refresh_Item clones it per item, so the template
	/// itself never shows.
	/// </summary>
	GuiAllCharacterList_Character				m_gridItemCharacter		= null;
	UIGrid										m_grid					= null;
	UIScrollView								m_gridView				= null;

	UILabel										m_itemCount 			= null;

	/// <summary>
	/// Last shown group, starting at weapon; Open rebuilds with whatever group was shown before.
	/// </summary>
	eItemGroup									m_itemGroup				= eItemGroup.ITEMGROUP_WEAPON;
	
	public void Open()
	{
		if( gameObject.activeSelf == false )
		gameObject.SetActive(true);

		// On the first Open every cached reference is null, so Reset has to fill them before
		// Refresh_Item reads them.
		Reset();
		Refresh_Item(m_itemGroup);
	}
	
	public void Close()
	{
		if( gameObject.activeSelf == true )
		gameObject.SetActive(false);

		// Only a StageLobby stage gets switched back to its main menu; otherwise closing just
		// hides the object.
		var curStage = StageManager.Instance().CurrentStage as StageLobby;
		if( curStage != null )
		curStage.ChangeMenu(EStageLobbyMenu.Main);
	}
	
	public void Reset()
	{
		// item count
		if( m_itemCount == null )
		m_itemCount = transform.Find("FrameItem/ItemCount/Count").GetComponent<UILabel>();
		///////////////////////////////////////////////////////////////////////////////////////////////////////
		
		// item grid
		if( m_gridItemCharacter == null )
		m_gridItemCharacter = transform.Find("Frame/Scroll View/GridItemCharacter").GetComponent<GuiAllCharacterList_Character>();
		
		// Clones copy this inactive state, which is why each clone is activated after it is added
		// to the grid.
		m_gridItemCharacter.gameObject.SetActive(false);

		if( m_grid == null )
		m_grid = transform.Find("Frame/Scroll View/Grid").GetComponent<UIGrid>();
		
		if( m_gridView == null )
		m_gridView = transform.Find("Frame/Scroll View").GetComponent<UIScrollView>();
		///////////////////////////////////////////////////////////////////////////////////////////////////////
	}
	
	void Refresh_Item(eItemGroup itemGroup)
	{
		m_itemGroup = itemGroup;
		///////////////////////////////////////////////////////////////////////////////////////////////////////

		// item clear
		var childList = m_grid.GetChildList();
		// DestroyImmediate removes the children at once, so the child count checked right after is
		// zero and the grid is rebuilt in the same call.
		for( int i = 0; i < childList.Count; i++ )
		GameObject.DestroyImmediate(childList[i].gameObject);
		///////////////////////////////////////////////////////////////////////////////////////////////////////

		// item refresh
		if( m_grid.GetChildList().Count == 0 )
		{
			var list = TableMgr.Instance().m_tableItem.m_list;
			
			int listCount = 0;
			// Every table entry is scanned and only the selected group is kept; with 3 weapons
			// among 10 entries the label reads "3/3".
			for( int i = 0; i < list.Count; i++ )
			{
				var param = list[i];
				if( param.Group != itemGroup )
				continue;
				
				// Counted before cloning, so the label reflects the matching entries even if a
				// clone comes back null.
				listCount++;

				GameObject obj = GameObject.Instantiate(m_gridItemCharacter.gameObject) as GameObject;
				if( obj != null )
				{
					var guiItemCharacter = obj.GetComponent<GuiAllCharacterList_Character>();
					if( guiItemCharacter != null )
					{
						// Reset caches the icon and star objects that SetItemInfo writes to, so it
						// must come first.
						guiItemCharacter.Reset();
						guiItemCharacter.SetItemInfo(param);
					}
					
					m_grid.AddChild(obj.transform);
					obj.SetActive(true);
				// Forces unit local scale on each cell after it is parented into the grid.
				obj.transform.localScale = Vector3.one;
				}
			}
			///////////////////////////////////////////////////////////////////////////////////////////////////
			
			SetItemCount(listCount, listCount);
		}
		
		// Scrolls back to the start after the contents change.
		m_gridView.ResetPosition();
		///////////////////////////////////////////////////////////////////////////////////////////////////////
	}
	
	public void SetItemCount(int haveItem, int maxItem)
	{
		m_itemCount.text = string.Format("{0}/{1}", haveItem, maxItem);
	}

	/// <summary>
	/// Toggle callbacks fire for both the tab being unchecked and the one being checked; only the
	/// checked tab (value true) rebuilds, so a switch rebuilds once. Any other name is ignored.
	/// </summary>
	public void OnClick_TabItemType(GameObject obj)
	{
		var checkComponent = obj.GetComponent<UIToggle>();
		if( checkComponent.name.Equals("TabWeapon") )
		{
			if( checkComponent.value == false )
			return;
			
			Refresh_Item(eItemGroup.ITEMGROUP_WEAPON);
		}
		else if( checkComponent.name.Equals("TabArmor") )
		{
			if( checkComponent.value == false )
			return;
			
			Refresh_Item(eItemGroup.ITEMGROUP_ARMOR);
		}
		else if( checkComponent.name.Equals("TabAccessory") )
		{
			if( checkComponent.value == false )
			return;
			
			Refresh_Item(eItemGroup.ITEMGROUP_ACCESSORY);
		}
	}
}
