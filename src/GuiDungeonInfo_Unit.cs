/*
 * Monster cell in the dungeon info grid. SetUnitInfo keeps the table row, loads the icon through
 * AssetBundleManager from IconPath plus Icon, and writes the level label. Its icon and label come
 * from serialized fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiDungeonInfo_Unit : MonoBehaviour
{
	[SerializeField] UITexture					m_icon					= null;
	[SerializeField] UILabel					m_labelLevel			= null;
	
	TableMonster.Param							m_dbUnit				= null;
	List<GameObject>							m_starList				= new List<GameObject>();
	///////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public void Reset()
	{
	}
	
	public void SetUnitInfo(TableMonster.Param dbUnit)
	{
		m_dbUnit = dbUnit;
		
		SetIcon(dbUnit.IconPath + dbUnit.Icon);
		
		// A level of 12 is shown as "Lv12".
		m_labelLevel.text = string.Format("Lv{0}", dbUnit.Level);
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
			if( (unitGrade - 1) == i )
			m_starList[i].SetActive(true);
			else
			m_starList[i].SetActive(false);
		}
	}
}
