/*
 * Displays one source item slot: icon, name, level, enchant, a single grade star and an equip
 * marker. Reset finds the child widgets by path on first use and blanks every field. It must run
 * before SetItemInfo, which fills the widgets from the item's table record and from its own level,
 * enchant and equip type.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiSmithy_Mix_SrcItem : MonoBehaviour
{
	UITexture m_icon = null;
	UILabel m_name = null;
	UILabel m_level = null;
	UILabel m_enchant = null;
	GameObject m_equip = null;
	
	ItemInfo m_itemInfo = null;	
	List<GameObject> m_starList = new List<GameObject>();
	
	void SetIcon( string path )
	{
		Texture icon = AssetBundleManager.Instance().Load( path, typeof( Texture ) ) as Texture;
		m_icon.mainTexture = icon;
	}
	
	/// <summary>
	/// Only the star at index grade-1 is shown; for example, grade 5 shows Star5 alone, and grade 0
	/// hides all of them.
	/// </summary>
	void SetStar( int unitGrade )
	{
		for( int i = 0; i < m_starList.Count; ++i )
		{
			if( (unitGrade-1) == i )
			{
				m_starList[i].SetActive( true );
			}
			else
			{
				m_starList[i].SetActive( false );
			}
		}
	}
	
	void SetName( string value )
	{
		m_name.text = value;
	}
	
	void SetLevel( int value )
	{
		m_level.text = string.Format( "Lv{0}", value );
	}
	
	void SetEnchant( int value )
	{
		// The value is shown with a plus sign, so 7 becomes "+7".
		m_enchant.text = string.Format( "+{0}", value );
	}
	
	public void Reset()
	{
		if( m_icon == null )
			m_icon = transform.Find( "Icon" ).GetComponent<UITexture>();
		
		// Stars are found once, as Star1 to Star6 under StarGroup, so list index i holds
		// Star(i+1).
		if( m_starList.Count == 0 )
		{
			const int MAX_STAR = 6;
			for( int i = 0; i < MAX_STAR; ++i )
			{
				int starIndex = ( i + 1 );
				GameObject star = transform.Find( "StarGroup/Star" + starIndex ).gameObject;
				m_starList.Add( star );
			}
		}
		
		if( m_name == null )
			m_name = transform.Find( "Name" ).GetComponent<UILabel>();
		if( m_level == null )
			m_level = transform.Find( "Level" ).GetComponent<UILabel>();
		if( m_enchant == null )
			m_enchant = transform.Find( "Enchant" ).GetComponent<UILabel>();
		if( m_equip == null )
			m_equip = transform.Find( "Equip" ).gameObject;
		
		// Clearing the texture and the texts leaves the slot blank until SetItemInfo fills it.
		m_icon.mainTexture = null;
		
		SetStar( 0 );
		m_name.text = string.Empty;
		m_level.text = string.Empty;
		m_enchant.text = string.Empty;
		m_equip.SetActive( false );
	}
	
	public void SetItemInfo( ItemInfo itemInfo )
	{
		m_itemInfo = itemInfo;
		
		string path = itemInfo.m_dbItem.IconPath + itemInfo.m_dbItem.Icon;
		SetIcon( path );
		
		SetStar( itemInfo.m_dbItem.Grade );
		
		// The Korean language setting shows the table's Name; every other language shows NameEng.
		if( UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN )
		{
			SetName( itemInfo.m_dbItem.Name );
		}
		else
		{
			SetName( itemInfo.m_dbItem.NameEng );
		}

		SetLevel( itemInfo.m_level );
		SetEnchant( itemInfo.m_enchant );
		
		// The equip marker is shown only when the item's equip type is ItemEquiptType_Unit.
		if( itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Unit )
		{
			m_equip.SetActive( true );	
		}
		else
		{
			m_equip.SetActive( false );
		}
	}
	
	public void OnClick_Item()
	{
		
	}
}
