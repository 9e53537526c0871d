/*
 * Lists every row of the character table as a text line in a scrolling grid. Awake finds the
 * scroll view, its grid and a hidden row template. Create then clones that template once for each
 * table row through AddUnit.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiToolMyUnitList : SingletonUi<GuiToolMyUnitList>
{
	UIScrollView m_listView;
	UIGrid m_grid;
	GameObject m_gridItem;
	
	// Use this for initialization
	public void Awake () 
	{
		m_listView = this.transform.Find("Frame/Scroll View").GetComponent<UIScrollView>();
		m_grid = m_listView.transform.Find("Grid").GetComponent<UIGrid>();
		m_gridItem = m_listView.transform.Find("Item").gameObject;
		// The template stays hidden so that only its clones appear in the list.
		m_gridItem.SetActive(false);
	}
	
	public bool Create ()
	{
		List<TableCharacter.Param> list = TableMgr.Instance().m_tableCharacter.m_list;
		for (int i = 0; i < list.Count; i++)
		{
			TableCharacter.Param param = list[i];
			
			AddUnit(param.Index, param.Name);
		}
		
		return true;
	}
	
	public void AddUnit(int id, string unitName)
	{
		GameObject item = (GameObject)GameObject.Instantiate(m_gridItem);
		if (item != null)
		{
			m_grid.AddChild(item.transform);
			item.SetActive(true);
			item.transform.localScale = Vector3.one;
			
			UILabel name = item.transform.Find("Name").GetComponent<UILabel>();
			// A row with Index 3 and Name Knight shows as "3,Knight".
			name.text = string.Format("{0},{1}", id, unitName);
		}
	}
}
