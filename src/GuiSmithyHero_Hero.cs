/*
 * One selectable slot in the smithy grid. GuiSmithyHero clones it and calls Reset and SetItemInfo.
 * The slot's highlight follows whether its hero is the shared SrcItemInfo. A click toggles that
 * shared choice and then asks the screen to redraw the target frame and every slot, so at most one
 * slot stays highlighted.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiSmithyHero_Hero : MonoBehaviour 
{
	private UITexture				m_icon			= null;
	private UILabel					m_name			= null;
	private UILabel					m_level			= null;
	private UILabel					m_enchant		= null;
	private GameObject				m_equip			= null;
	private GameObject				m_selectObj		= null;

	private List<GameObject>		m_starList		= new List<GameObject>();
	
	
	/// <summary>
	/// Mirrors whether this slot's hero is the current material; Refresh resets it from
	/// SrcItemInfo.
	/// </summary>
	private bool					m_select		= false;
	private PlayerInfo				m_itemInfo		= null;


	void SetIcon( string path )
	{
		var tex = AssetBundleManager.Instance().Load( path, typeof(Texture) ) as Texture;
		m_icon.mainTexture = tex;
	}
	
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
		if( value >= Common.UNIT_ENCHANT_MAX )
			m_enchant.text			= string.Format( "+MAX" );
		else
			m_enchant.text			= string.Format( "+{0}", value );
	}

	/// <summary>
	/// On a fresh clone m_itemInfo is null, so the closing Refresh does nothing until SetItemInfo
	/// is called.
	/// </summary>
	public void Reset()
	{
		if( m_icon == null )
			m_icon = transform.Find("Icon").GetComponent<UITexture>();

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
		if( m_selectObj == null )
			m_selectObj = transform.Find("Select").gameObject;

		m_icon.mainTexture			= null;
		SetStar( 0 );
		m_name.text					= string.Empty;
		m_level.text				= string.Empty;
		m_enchant.text				= string.Empty;
		m_equip.SetActive( false );
		m_selectObj.SetActive( false );

		Refresh();
	}
	
	public void Refresh()
	{
		if( m_itemInfo == null ) 
			return ;

		PlayerInfo srcItemInfo		= SingletonUi<GuiSmithyHero>.Instance.SrcItemInfo;

		// Compared by reference, which matches how OnClick_Equipment stores m_itemInfo.
		if( srcItemInfo == m_itemInfo )
			m_select				= true;
		else
			m_select				= false;

		if( m_select )
		{
			m_selectObj.SetActive(true);
		}
		else
		{
			m_selectObj.SetActive(false);
		}
	}
	
	public void SetItemInfo( PlayerInfo itemInfo )
	{
		m_itemInfo						= itemInfo;

		TableCharacter.Param dbItem		= TableMgr.Instance().m_tableCharacter.FindUnit( itemInfo.unitID );


		// 아이콘
		string iconPath		= dbItem.IconPath + dbItem.Icon;
		SetIcon( iconPath );
		SetStar( dbItem.Grade );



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
		if( itemInfo.team == 0 ) m_equip.SetActive(false);
		else					 m_equip.SetActive(true);

		// select 체크...
		Refresh();
	}

	
	public void OnClick_Equipment()
	{
		PlayerInfo destItemInfo = SingletonUi<GuiSmithyHero>.Instance.GetDestItemInfo();

		// Clicks do nothing until a target hero is chosen.
		if( destItemInfo == null )
		{
			return ;
		}

		if( m_itemInfo == null )
		{
			return ;
		}

		if( SingletonUi<GuiSmithyHero>.Instance.GetMenu() == eSmithyHeroTabMenu.Enchant )
		{
			// Flipping the flag either selects this hero as the material or clears the choice.
			// Clicking a different slot while one is selected makes that slot's hero the new
			// material, since its own flag was false.
			m_select = !m_select;
			if( m_select )
			{
				SingletonUi<GuiSmithyHero>.Instance.SrcItemInfo = m_itemInfo;
			}
			else
			{
				SingletonUi<GuiSmithyHero>.Instance.SrcItemInfo = null;
			}
		}
		else
		{
			m_select = !m_select;
			if( m_select )
			{
				SingletonUi<GuiSmithyHero>.Instance.SrcItemInfo = m_itemInfo;
			}
			else
			{
				SingletonUi<GuiSmithyHero>.Instance.SrcItemInfo = null;
			}
		}

		Refresh();
		// The target frame redraws its price and rate for the new material, and Refresh_ItemOnly
		// clears the previous slot's highlight.
		SingletonUi<GuiSmithyHero>.Instance.Refresh_DestFrame(SingletonUi<GuiSmithyHero>.Instance.GetMenu());
		SingletonUi<GuiSmithyHero>.Instance.Refresh_ItemOnly();
	}
}
