/*
 * One grid cell with an icon texture and a row of six star objects. Reset caches the Icon child
 * and Star1 to Star6 once, and must run before SetItemInfo or SetUnitInfo. These load the icon
 * through AssetBundleManager from IconPath plus Icon; only SetItemInfo also shows the item's grade
 * star.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiAllCharacterList_Character : MonoBehaviour
{
	UITexture						m_icon			= null;
	TableCharacter.Param			m_dbUnit		= null;
	TableItem.Param					m_dbItem		= null;
	List<GameObject>				m_starList		= new List<GameObject>();
	///////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public void Reset()
	{
		// init UI
		if( m_icon == null )
		m_icon = transform.Find("Icon").GetComponent<UITexture>();
		
		if( m_starList.Count == 0 )
		{
			for( int i = 0; i < 6; i++ )
			{
				int index = i + 1;
				
				GameObject obj = transform.Find("StarGroup/Star" + index).gameObject;
				m_starList.Add(obj);
			}
		}
		///////////////////////////////////////////////////////////////////////////////////////////////////
	}
	
	public void SetUnitInfo(TableCharacter.Param dbUnit)
	{
		m_dbUnit = dbUnit;

		// Unit info sets only the icon and leaves the stars as they are.
		SetIcon(dbUnit.IconPath + dbUnit.Icon);
	}

	public void SetItemInfo(TableItem.Param dbItem)
	{
		m_dbItem = dbItem;
		
		SetIcon(m_dbItem.IconPath + m_dbItem.Icon);
		SetStar(m_dbItem.Grade);
	}
	
	void SetIcon(string path)
	{
		Texture icon = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;

		m_icon.mainTexture = icon;
	}
	
	void SetStar(int unitGrade)
	{
		for( int i = 0; i < m_starList.Count; i++ )
		{
			// Exactly one star is lit, the one at index grade minus one: grade 3 lights Star3
			// alone, and grade 0 or above 6 lights none.
			if( (unitGrade - 1) == i )
			m_starList[i].SetActive(true);
			else
			m_starList[i].SetActive(false);
		}
	}
}
