/*
 * Displays the target hero in the enchant frame with its icon, grade star, localized name, level,
 * enchant level and an equip mark if the hero is on a team. Reset locates the widgets and blanks
 * them, so it must run before SetItemInfo; GuiSmithyHero_Enchant.Reset calls it before any
 * Refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiSmithyHero_HeroPopup_Hero : MonoBehaviour 
{
	private UITexture				m_icon			= null;
	private UILabel					m_name			= null;
	private UILabel					m_level			= null;
	private UILabel					m_enchant		= null;
	private GameObject				m_equip			= null;
	
	private List<GameObject>		m_starList		= new List<GameObject>();
	
	private PlayerInfo				m_itemInfo;

	
	
	void SetIcon( string path )
	{
		var tex = AssetBundleManager.Instance().Load( path, typeof(Texture) ) as Texture;
		m_icon.mainTexture = tex;
	}
	
	/// <summary>
	/// Lights only the star matching the grade; for example, grade 2 shows Star2. Reset passes 0 to
	/// hide all six.
	/// </summary>
	void SetStar( int unitGrade )
	{
		for( int i=0; i<m_starList.Count; i++ )
		{
			if( unitGrade-1 == i )
				m_starList[i].SetActive(true);
			else
				m_starList[i].SetActive(false);
		}
	}
	void SetName( string value )
	{
		m_name.text = value;
	}
	
	void SetLevel( int value )
	{
		m_level.text			= string.Format( "Lv{0}", value );
	}
	
	void SetEnchant( int value )
	{
		// An enchant at or above the cap shows +MAX.
		if( value >= Common.UNIT_ENCHANT_MAX )
			m_enchant.text			= string.Format( "+MAX" );
		else
			m_enchant.text			= string.Format( "+{0}", value );
	}
	
	
	public void Reset()
	{
		if( m_icon == null )
			m_icon = transform.Find("Icon").GetComponent<UITexture>();
		
		// Stars are found once and kept across resets.
		if( m_starList.Count == 0 )
		{
			for( int i=0; i<6; i++ )
			{
				int n			= i+1;
				GameObject star	= transform.Find("StarGroup/Star" + n).gameObject;
				
				m_starList.Add( star );
			}
		}
		
		if( m_name == null )
			m_name = transform.Find("Name").GetComponent<UILabel>();
		if( m_level == null )
			m_level = transform.Find("Level").GetComponent<UILabel>();
		if( m_enchant == null )
			m_enchant = transform.Find("Enchant").GetComponent<UILabel>();
		if( m_equip == null )
			m_equip = transform.Find("Equip").gameObject;
		
		m_icon.mainTexture			= null;
		SetStar( 0 );
		m_name.text					= string.Empty;
		m_level.text				= string.Empty;
		m_enchant.text				= string.Empty;
		m_equip.SetActive( false );
	}
	
	public void SetItemInfo( PlayerInfo itemInfo )
	{
		// There is no null check on the hero here; GuiSmithyHero_Enchant.Refresh calls this only
		// when a target is set.
		m_itemInfo						= itemInfo;
		
		TableCharacter.Param dbItem		= TableMgr.Instance().m_tableCharacter.FindUnit( itemInfo.unitID );
		
		
		// 아이콘
		string iconPath		= dbItem.IconPath + dbItem.Icon;
		SetIcon( iconPath );
		SetStar( dbItem.Grade );
		
		
		
		// Korean uses Name; other languages use NameEng.
		if( UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN )
		{
			SetName(dbItem.Name);
		}
		else
		{
			SetName(dbItem.NameEng);
		}
		SetLevel( itemInfo.level );
		SetEnchant( itemInfo.enchant );
		
		if( itemInfo.team > 0 ) m_equip.SetActive(true);
		else					m_equip.SetActive(false);
	}
}
