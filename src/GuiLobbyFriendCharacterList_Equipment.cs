using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One equipment slot in the character detail panel. SetIconEmpty gives the slot its part number
/// and a weapon, armor or accessory label. Clear caches the child widgets and wipes what is shown,
/// but keeps the part. SetItemInfo fills in the icon, grade star and level, and stamps the slot's
/// part onto the ItemInfo. The list window calls Clear then SetIconEmpty once when building the
/// slots. After that, Refresh_Unit calls Clear followed by either SetItemInfo or SetIconEmpty.
/// </summary>
public class GuiLobbyFriendCharacterList_Equipment : MonoBehaviour 
{
	private UITexture m_icon = null;
	private UILabel m_level = null;
	private List<GameObject> m_starList = new List<GameObject>();
	private eItemGroup m_itemGroup = eItemGroup.ITEMGROUP_WEAPON;
	private UILabel m_iconEmpty = null;
	private ItemInfo m_itemInfo = null;
	/// <summary>
	/// The part number given by the last SetIconEmpty call. Clear leaves it as it is, so it carries
	/// over to later SetItemInfo calls.
	/// </summary>
	private eItemPart m_itemPart;
	
	private void SetIcon( string path )
	{
		Texture texture = AssetBundleManager.Instance().Load( path, typeof( Texture ) ) as Texture;
		m_icon.mainTexture = texture;
	}
	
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
	
	/// <summary>
	/// The index is cast straight to eItemPart. Any index that matches none of the eight cases
	/// still sets m_itemPart, but leaves the label and group as they were. m_iconEmpty must already
	/// be cached by Clear.
	/// </summary>
	public void SetIconEmpty( int index )
	{
		string weaponText = TableMgr.Instance().GetString( "text_weapon" );
		string armorText = TableMgr.Instance().GetString( "text_armor" );
		string accessoryText = TableMgr.Instance().GetString( "text_accessory" );
		
		m_itemPart = (eItemPart)index;
		switch( (eItemPart)index )
		{
		case eItemPart.ITEMPART_WEAPON1: m_iconEmpty.text = weaponText; m_itemGroup = eItemGroup.ITEMGROUP_WEAPON;	break;
		case eItemPart.ITEMPART_ACCESSORY1: m_iconEmpty.text = accessoryText; m_itemGroup = eItemGroup.ITEMGROUP_ACCESSORY;	break;
		case eItemPart.ITEMPART_ACCESSORY2: m_iconEmpty.text = accessoryText; m_itemGroup = eItemGroup.ITEMGROUP_ACCESSORY;	break;
		case eItemPart.ITEMPART_ACCESSORY3: m_iconEmpty.text = accessoryText; m_itemGroup = eItemGroup.ITEMGROUP_ACCESSORY;	break;
		case eItemPart.ITEMPART_ARMOR1: m_iconEmpty.text = armorText; m_itemGroup = eItemGroup.ITEMGROUP_ARMOR;	break;
		case eItemPart.ITEMPART_ARMOR2: m_iconEmpty.text = armorText; m_itemGroup = eItemGroup.ITEMGROUP_ARMOR;	break;
		case eItemPart.ITEMPART_ARMOR3: m_iconEmpty.text = armorText; m_itemGroup = eItemGroup.ITEMGROUP_ARMOR;	break;
		case eItemPart.ITEMPART_ARMOR4: m_iconEmpty.text = armorText; m_itemGroup = eItemGroup.ITEMGROUP_ARMOR;	break;
		}
	}
	
	private void SetLevel( int value )
	{
		m_level.text = string.Format("Lv{0}", value );
	}
	
	public void Clear()
	{
		if( m_icon == null )
		{
			m_icon = base.transform.Find("Icon").GetComponent<UITexture>();
		}
		
		// The six star objects are looked up only once per slot, because the list is filled only
		// while it is empty.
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
		
		if( m_iconEmpty == null )
		{
			m_iconEmpty = base.transform.Find("IconEmpty").GetComponent<UILabel>();
		}
		
		m_icon.mainTexture = null;
		// Grade 0 matches no index, so every star goes off.
		SetStar( 0 );
		m_level.text = string.Empty;
		m_iconEmpty.text = string.Empty;
		
		m_itemInfo = null;
	}
	
	public void SetItemInfo( ItemInfo itemInfo )
	{
		m_itemInfo = itemInfo;
		// This writes the slot's part onto the ItemInfo object passed in, so the caller's object
		// now carries this slot's part.
		m_itemInfo.m_itemPart = m_itemPart;
		
		SetIcon( itemInfo.m_dbItem.IconPath + itemInfo.m_dbItem.Icon );
		SetStar( itemInfo.m_dbItem.Grade );
		SetLevel( itemInfo.m_level );
	}
	
	public void OnClick_Slot()
	{
		if( m_itemInfo == null ) 
		{
			return;
		}
	}
}
