/*
 * Shows the enchant step for a target hero and a material hero, works out the price from the
 * target's grade and a success rate from the grade gap, and sends the enchant request. The target
 * comes from SetDestItemInfo. The material is read from GuiSmithyHero.SrcItemInfo on each Refresh,
 * so GuiSmithyHero calls Refresh whenever either one changes.
 */
using UnityEngine;

public class GuiSmithyHero_Enchant : MonoBehaviour 
{
	private PlayerInfo					m_destItemInfo		= null;
	private GuiSmithyHero_HeroPopup_Hero	m_destItem			= null;
	private GameObject					m_itemEmpty			= null;
	private GuiSmithyHero_Enchant_SrcItem	m_srcItem			= null;
	private GameObject					m_srcItemEmpty		= null;

	/// <summary>
	/// Assigned in the inspector; the other widgets are found by path in Reset.
	/// </summary>
	[SerializeField] private UILabel	m_desc				= null;
	private UILabel 					m_labelPrice		= null;

	private int							m_price				= 0;



	public PlayerInfo GetDestItemInfo()
	{
		return m_destItemInfo;
	}
	
	public void SetDestItemInfo( PlayerInfo itemInfo )
	{
		m_destItemInfo = itemInfo;

		Refresh();
	}


	void SetLevel( int value, int max )
	{
	}
	
	void SetExp( float ratio )
	{
	}

	void SetDesc( int rate )
	{
		string desc			= TableMgr.Instance().GetString("text_enchant_rate");
		m_desc.text			= string.Format(desc, rate);
	}

	void SetPrice( int value )
	{
		// m_price is the value OnClick_Enchant later sends.
		m_price = value;
		m_labelPrice.text  = string.Format( "{0}", value );
	}

	/// <summary>
	/// Finds the child widgets once, then clears both displays. Reset must run before Refresh or
	/// SetDestItemInfo.
	/// </summary>
	public void Reset()
	{
		m_destItemInfo = null;

		if( m_destItem == null )
			m_destItem = transform.Find("Item").GetComponent<GuiSmithyHero_HeroPopup_Hero>();
		m_destItem.Reset();
		if( m_itemEmpty == null )
			m_itemEmpty = transform.Find("ItemEmpty").gameObject;
		if( m_srcItem == null )
			m_srcItem = transform.Find("SrcItem").GetComponent<GuiSmithyHero_Enchant_SrcItem>();
		m_srcItem.Reset();
		if( m_srcItemEmpty == null )
			m_srcItemEmpty = transform.Find("SrcItemEmpty").gameObject;
		if( m_labelPrice == null )
			m_labelPrice = transform.Find("Enchant/LabelPrice").GetComponent<UILabel>();

		m_price			= 0;


		Refresh();
	
		SetLevel( 0, Common.UNIT_ENCHANT_MAX );
		SetExp(0.0f);
		SetDesc( 0 );
	}

	public void Refresh()
	{
		// 강환할 수 있는 아이템 
		if( m_destItemInfo == null )
		{
			m_destItem.gameObject.SetActive(false);
			m_itemEmpty.SetActive(true);

			SetPrice(0);
			SetLevel( 0, Common.UNIT_ENCHANT_MAX );
			SetExp(0.0f);
			SetDesc( 0 );
		}
		else
		{
			m_destItem.gameObject.SetActive(true);
			m_itemEmpty.SetActive(false);

			m_destItem.SetItemInfo( m_destItemInfo );
		}


		// 강환할 재료 아이템 
		PlayerInfo srcItemInfo		= SingletonUi<GuiSmithyHero>.Instance.SrcItemInfo;
		if( srcItemInfo == null )
		{
			SetPrice(0);
			SetDesc( 0 );
		}
		else
		{
			// Reads the target's unit, so this branch relies on a target being set whenever a
			// material is. GuiSmithyHero.Clear clears the material before it resets this frame.
			TableCharacter.Param dbItem0  = TableMgr.Instance().m_tableCharacter.FindUnit( m_destItemInfo.unitID );

			// Grades above 6 use the grade 6 price.
			if( dbItem0.Grade == 1  ) 		SetPrice(Common.HERO_EHCHANT_PRICE_1);
			else if( dbItem0.Grade == 2  )	SetPrice(Common.HERO_EHCHANT_PRICE_2);
			else if( dbItem0.Grade == 3  )	SetPrice(Common.HERO_EHCHANT_PRICE_3);
			else if( dbItem0.Grade == 4  )	SetPrice(Common.HERO_EHCHANT_PRICE_4);
			else if( dbItem0.Grade == 5  )	SetPrice(Common.HERO_EHCHANT_PRICE_5);
			else if( dbItem0.Grade == 6  )	SetPrice(Common.HERO_EHCHANT_PRICE_6);
			else							SetPrice(Common.HERO_EHCHANT_PRICE_6);

			TableCharacter.Param dbItem1  = TableMgr.Instance().m_tableCharacter.FindUnit( srcItemInfo.unitID );
			// A material of equal or higher grade gives a rate of 100. Each grade the material
			// sits below the target costs 25, clamped at 0. For example, target 5 and material 3
			// give a gap of 2 and a rate of 50; target 6 and material 1 give a gap of 5 and a rate
			// of -25, shown as 0.
			if( dbItem0.Grade <= dbItem1.Grade )
				SetDesc(100);
			else
			{
				int gradeGap	= dbItem0.Grade - dbItem1.Grade;
				int rate		= 100 - ( gradeGap * 25 );
				if( rate < 0 )	rate = 0;
				SetDesc( rate );
			}
		}



		// Cleared before refilling, so a removed material leaves no old icon behind.
		m_srcItem.Reset();

		if( srcItemInfo != null )
		{
			m_srcItem.gameObject.SetActive(true);
			m_srcItemEmpty.SetActive(false);
			
			m_srcItem.SetItemInfo( srcItemInfo );
		}
		else
		{
			m_srcItem.gameObject.SetActive(false);
			m_srcItemEmpty.SetActive(true);
		}
	}
	

	public void OnClick_Enchant()
	{
		if( m_destItemInfo == null )	// 대상 카드가 없다.
		{
			string text			= TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotDestSelectHero");
			SingletonUiSystem<GuiMsgBox>.Instance.Open( text, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null );
			return ;
		}

		// Checks run in the order target, enchant cap, material; the first one that fails shows
		// its message and stops.
		if( m_destItemInfo.enchant >= Common.UNIT_ENCHANT_MAX ) // 최대 강화 수치
		{
			string text			= TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_AlreadyMaxLevelEquiptment");
			SingletonUiSystem<GuiMsgBox>.Instance.Open( text, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null );
			return ;
		}


		PlayerInfo srcItemInfo		= SingletonUi<GuiSmithyHero>.Instance.SrcItemInfo;

		if( srcItemInfo == null ) 	// 재료 카드가 없다.
		{
			string text			= TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotSelectHero");
			SingletonUiSystem<GuiMsgBox>.Instance.Open( text, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null );
			return ;
		}
		
		// Sends the price as a ushort along with the two heroes' slot numbers.
		NetGameServer.Instance().GAME_HERO_ENCHANTUP_REQ( (ushort)m_price, m_destItemInfo.unitSlot, srcItemInfo.unitSlot );
	}
}
