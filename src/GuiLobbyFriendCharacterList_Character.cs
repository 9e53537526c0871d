/*
 * One clickable row in the friend character list. Clear caches the row's child widgets and drops
 * the held unit. SetUnitInfo then fills the icon, grade star, name, level and enchant from the
 * unit and its character table entry. A click hands the held PlayerInfo to the list window's
 * SetUnitInfo, which redraws the detail panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiLobbyFriendCharacterList_Character : MonoBehaviour 
{
	private UITexture m_icon = null;
	private UILabel m_name = null;
	private UILabel m_level = null;
	private UILabel m_enchant = null;
	
	private List<GameObject> m_starList = new List<GameObject>();
	/// <summary>
	/// Set only by SetUnitInfo and passed on by OnClick_Character; Clear sets it back to null.
	/// </summary>
	private PlayerInfo m_unitInfo = null;
	
	public void Clear()
	{
		// Clear must run before SetUnitInfo on a fresh clone, because the setters write to the
		// cached widgets.
		m_unitInfo = null;
		
		if( m_icon == null )
		{
			m_icon = base.transform.Find("Icon").GetComponent<UITexture>();
		}
		
		if( m_starList.Count == 0 )
		{
			for( int i = 0; i < 6; i++ )
			{
				int star = i + 1;
				GameObject starObj = base.transform.Find("StarGroup/Star" + star.ToString()).gameObject;
				m_starList.Add( starObj );
			}
		}
		
		if( m_level == null )
		{
			m_level = base.transform.Find("Level").GetComponent<UILabel>();
		}
		if( m_name == null )
		{
			m_name = base.transform.Find("Name").GetComponent<UILabel>();
		}
		if( m_enchant == null )
		{
			m_enchant = base.transform.Find("Enchant").GetComponent<UILabel>();
		}
	}
	
	public void SetUnitInfo( PlayerInfo unitInfo )
	{
		m_unitInfo = unitInfo;
		TableCharacter.Param unitCharacterTable = TableMgr.Instance().m_tableCharacter.FindUnit( m_unitInfo.unitID );
	
		// The asset path is IconPath and Icon joined with no separator, so IconPath must carry its
		// own trailing separator.
		SetIcon( unitCharacterTable.IconPath + unitCharacterTable.Icon );
		SetStar( unitCharacterTable.Grade );
		SetName( unitCharacterTable.Name );
		SetLevel( unitInfo.level );
		SetEnchant( unitInfo.enchant );
	}
	
	private void SetIcon( string path )
	{
		Texture texture = AssetBundleManager.Instance().Load( path, typeof( Texture ) ) as Texture;
		m_icon.mainTexture = texture;
	}
	
	/// <summary>
	/// Lights only the star at index grade - 1; any grade outside 1 to 6 leaves all six stars off.
	/// </summary>
	private void SetStar( int unitGrade )
	{
		for( int i = 0; i < m_starList.Count; i++ )
		{
			if( unitGrade - 1 == i )
			{
				m_starList[ i ].SetActive( true );
			}
			else
			{
				m_starList[ i ].SetActive( false );
			}
		}
	}
	
	private void SetName( string name )
	{
		m_name.text = name;
	}
	
	private void SetLevel( int value )
	{
		m_level.text = string.Format("Lv{0}", value );
	}
	
	public void SetEnchant( int value )
	{
		// An enchant of 0 shows nothing, while 3 shows "+3".
		if( value == 0 )
		{
			m_enchant.text = string.Empty;
		}
		else
		{
			m_enchant.text = string.Format("+{0}", value );
		}
	}
	
	public void OnClick_Character()
	{
		GuiLobbyFriendCharacterList.Instance.SetUnitInfo( m_unitInfo );
	}
}
