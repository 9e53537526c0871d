/*
 * Fills a hero card with an icon, name, level, one grade star and enchant text from a PlayerInfo.
 * Reset must run before SetUnitInfo: on first use it finds and caches the child widgets by path,
 * and it clears the star and enchant display, so the setters can write into those cached widgets.
 * SetUnitInfo looks the unit up in the character table by its ID to get the icon path, name and
 * grade, and it takes the level and enchant from the PlayerInfo itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiEnchatResultHero_Hero : MonoBehaviour {
	UITexture m_icon = null;
	UILabel m_name = null;
	UILabel m_level = null;
	UILabel m_enchant = null;
	
	PlayerInfo m_unitInfo = null;
	List<GameObject> m_starList = new List<GameObject>();
	
	public void Reset()
	{
		m_unitInfo = null;
		
		if( m_icon == null ) m_icon = transform.Find( "Icon" ).GetComponent<UITexture>();
		// Stars are found only once, as children Star1 to Star6 under StarGroup, so list index i
		// holds Star(i+1).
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
		if( m_level == null ) m_level = transform.Find( "Level" ).GetComponent<UILabel>();
		if( m_name == null ) m_name = transform.Find( "Name" ).GetComponent<UILabel>();
		if( m_enchant == null ) m_enchant = transform.Find( "Enchant" ).GetComponent<UILabel>();
		
		SetStar( 0 );
		SetEnchant( 0 );
	}
	
	public void SetUnitInfo( PlayerInfo unitInfo )
	{
		m_unitInfo = unitInfo;
		TableCharacter.Param unitParam = TableMgr.Instance().m_tableCharacter.FindUnit( m_unitInfo.unitID );
		
		SetIcon( unitParam.IconPath + unitParam.Icon );
		
		// The Korean language setting uses the table's Name; any other language uses NameEng.
		if( UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN )
		{
			SetName( unitParam.Name );
		}
		else
		{
			SetName( unitParam.NameEng );
		}

		SetLevel( unitInfo.level );
		SetStar( unitParam.Grade );
		SetEnchant( unitInfo.enchant );
	}
	
	void SetIcon( string path )
	{
		Texture icon = AssetBundleManager.Instance().Load( path, typeof( Texture ) ) as Texture;
		m_icon.mainTexture = icon;
	}
	
	/// <summary>
	/// Shows only the star at index grade-1 and hides the rest: grade 3 shows Star3 alone, and
	/// grade 0 or any grade above 6 shows none.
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
	
	void SetName( string name )
	{
		m_name.text = name;
	}
	
	void SetLevel( int value )
	{
		m_level.text = string.Format( "Lv{0}", value );
	}
	
	public void SetEnchant( int value ) 
	{
		// Values at or above Common.UNIT_ENCHANT_MAX read "+MAX"; lower values read like "+4".
		if( value >= Common.UNIT_ENCHANT_MAX ) 
		{
			m_enchant.text = "+MAX";
		}
		else 
		{
			m_enchant.text = string.Format( "+{0}", value );
		}
	}
}
