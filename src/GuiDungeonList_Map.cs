/*
 * Zone button showing a "world-zone" name, an active or locked child object, and stars. Reset
 * caches the Name, Active and Disable children. SetInfo fixes the zone ID once; SetWorld renames
 * the button for another world, keeps the zone ID and makes it active, so the caller applies the
 * real lock state afterwards, as Refersh does. isActive reports the last state for click handling.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiDungeonList_Map : MonoBehaviour
{
	GameObject													m_activeObj				= null;
	GameObject													m_disableObj			= null;

	UILabel														m_name					= null;
	
	bool														m_active				= true;
	
	int															m_zoneID				= 1;

	[SerializeField] List<GameObject>							m_starList				= new List<GameObject>();
	///////////////////////////////////////////////////////////////////////////////////////////////////////

	public int GetZoneID()
	{
		return m_zoneID;
	}

	public bool isActive()
	{
		return m_active;
	}

	/// <summary>
	/// A locked button hides every star whatever starCount says.
	/// </summary>
	public void SetActive(bool active, int starCount = 0)
	{
		m_active = active;
		if( m_active )
		{
			m_activeObj.SetActive(true);
			m_disableObj.SetActive(false);
			
			for( int i = 0; i < m_starList.Count; i++ )
			{
				// The first starCount stars are lit: 2 with three stars lights the first two, and
				// a count above the list lights them all.
				if( i < starCount )
				m_starList[i].SetActive(true);
				else
				m_starList[i].SetActive(false);
			}
		}
		else
		{
			m_activeObj.SetActive(false);
			m_disableObj.SetActive(true);

			for( int i = 0; i < m_starList.Count; i++ )
			m_starList[i].SetActive(false);
		}
	}
	
	public void SetInfo(int worldID, int zoneID)
	{
		Reset();
		SetActive(true);
		
		m_zoneID = zoneID;

		SetName(worldID, zoneID);
	}
	
	public void SetWorld(int worldID)
	{
		Reset();
		SetActive(true);

		SetName(worldID, m_zoneID);
	}
	
	public void Reset()
	{
		if( m_name == null )
		m_name = transform.Find("Name").GetComponent<UILabel>();
		
		if( m_activeObj == null )
		m_activeObj = transform.Find("Active").gameObject;
		
		if( m_disableObj == null )
		m_disableObj = transform.Find("Disable").gameObject;
	}
	
	void SetName(int worldID, int zoneID)
	{
		// World 3, zone 7 is shown as "3-7".
		m_name.text = string.Format("{0}-{1}", worldID, zoneID);
	}
}
