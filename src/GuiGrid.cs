/*
 * Lays out clones of a template object in a grid of fixed-size cells, filling each row left to
 * right before moving down. The clones are destroyed on Reset or when the grid itself is
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiGrid : MonoBehaviour {

	public int m_CellWidth;
	public int m_CellHeight;
	public int m_MaxPerLine;
	public GameObject m_Item;
	List< GameObject > m_ItemList = new List< GameObject >();
	
	public void Reset() {
		for( int i = 0; i < m_ItemList.Count; ++i ) {
			Destroy( m_ItemList[ i ].gameObject );
		}
		m_ItemList.Clear();
	}
	
	public GameObject AddItem() {
		int index = m_ItemList.Count;
		// The template is kept inactive so it never shows; each clone copies that state and is
		// switched on explicitly.
		m_Item.SetActive( false );
		GameObject do_item = Instantiate( m_Item ) as GameObject;
		do_item.SetActive( true );
		do_item.transform.parent = m_Item.transform.parent;
		do_item.transform.localRotation = Quaternion.identity;
		do_item.transform.localScale = Vector3.one;
		Vector3 pos = Vector3.zero;
		// With m_MaxPerLine 3, index 4 falls in column 1, row 1: one cell right of the template
		// and one cell below it.
		pos.x = m_Item.transform.localPosition.x + m_CellWidth * ( index % m_MaxPerLine );
		pos.y = m_Item.transform.localPosition.y - m_CellHeight * ( index / m_MaxPerLine );
		
		do_item.transform.localPosition = pos;
		do_item.SetActive( true );
		m_ItemList.Add( do_item );
		return do_item;
	}
	
	public GameObject GetItem( int index ) {
		if( index >= m_ItemList.Count ) {
			return null;
		}
		return m_ItemList[ index ];
	}
	
	public int GetItemCount() {
		return m_ItemList.Count;
	}
	void OnDestroy() {
		Reset();
	}
}
