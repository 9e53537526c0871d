using UnityEngine;

/// <summary>
/// Mix frame: shows the target and material heroes and the gold price by target grade, and sends
/// the mix request.
/// </summary>
public class GuiSmithyHero_Mix : MonoBehaviour
{
	private PlayerInfo					m_destItemInfo		= null;
	private GuiSmithyHero_HeroPopup_Hero	m_destItem			= null;
	private GameObject					m_itemEmpty			= null;
	private GuiSmithyHero_Enchant_SrcItem	m_srcItem			= null;
	private GameObject					m_srcItemEmpty		= null;
	private UILabel 					m_labelPrice		= null;

	private int							m_price				= 0;



	public void SetDestItemInfo( PlayerInfo itemInfo )
	{
		m_destItemInfo = itemInfo;

		Refresh();
	}

	void SetPrice( int value )
	{
		m_price = value;
		m_labelPrice.text  = string.Format( "{0}", value );
	}

	/// <summary>
	/// Child references are cached on first call.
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
			m_labelPrice = transform.Find("Mix/LabelPrice").GetComponent<UILabel>();

		Refresh();
	}

	public void Refresh()
	{
		if( m_destItemInfo == null )
		{
			m_destItem.gameObject.SetActive(false);
			m_itemEmpty.SetActive(true);
		}
		else
		{
			m_destItem.gameObject.SetActive(true);
			m_itemEmpty.SetActive(false);

			m_destItem.SetItemInfo( m_destItemInfo );
		}

		// Material hero chosen in the list
		PlayerInfo srcItemInfo		= SingletonUi<GuiSmithyHero>.Instance.SrcItemInfo;

		m_srcItem.Reset();

		if( srcItemInfo == null || m_destItemInfo == null )
		{
			SetPrice(0);
		}
		else
		{
			// Price depends only on the target grade.
			TableCharacter.Param dbItem0  = TableMgr.Instance().m_tableCharacter.FindUnit( m_destItemInfo.unitID );

			if( dbItem0.Grade == 1  ) 		SetPrice(Common.HERO_MIX_PRICE_1);
			else if( dbItem0.Grade == 2  )	SetPrice(Common.HERO_MIX_PRICE_2);
			else if( dbItem0.Grade == 3  )	SetPrice(Common.HERO_MIX_PRICE_3);
			else if( dbItem0.Grade == 4  )	SetPrice(Common.HERO_MIX_PRICE_4);
			else if( dbItem0.Grade == 5  )	SetPrice(Common.HERO_MIX_PRICE_5);
			else							SetPrice(Common.HERO_MIX_PRICE_6);
		}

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


	/// <summary>
	/// Checks run in order: target chosen, material chosen, then gold.
	/// </summary>
	public void OnClick_Mix()
	{
		if( m_destItemInfo == null )	// 대상 카드가 없다.
		{
			string text			= TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotDestSelectHero");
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

		if( m_price > UserInfoManager.Instance().m_gold )
		{
			string text			= TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotEnoughGold");
			SingletonUiSystem<GuiMsgBox>.Instance.Open( text, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null );
			return ;
		}

		// The request carries the price as ushort, so 100000 and above wrap as in the item mix.
		NetGameServer.Instance().GAME_HERO_MIX_REQ( (ushort)m_price, m_destItemInfo.unitSlot, srcItemInfo.unitSlot );
	}
}
