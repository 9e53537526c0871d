/*
 * Shows the result of a character purchase and offers to buy the same product again. Open replays
 * the flash effect and, through Reset, finds and caches the price icons, the labels, six star
 * objects and the model spawn point. SetProduct and SetUnitInfo fill these in, so they must be
 * called after Open. OnClick_ReBuy checks the balance and the character slots and then asks for
 * confirmation, and OnBuyProduct stores the product in the shop and sends the buy request.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiShopResultCharacter : SingletonUi<GuiShopResultCharacter> 
{
    /// <summary>
    /// The product offered for rebuying; Close clears it, and after that the rebuy button does
    /// nothing.
    /// </summary>
    TableShop.Param m_dbProduct;

    private GameObject m_iconLuby;
    private GameObject m_iconHeart;
    private GameObject m_iconGold;
    private UILabel m_price;
    private UILabel m_name;

    private TweenAlpha m_effectFlash;
    private List<GameObject> m_starList = new List<GameObject>();

    private GameObject m_rtSpawnPoint;
    private UnitCharacter m_rtCharacter;
    private PlayerInfo m_unitInfo;


    public void SetProduct( TableShop.Param product ) {
        m_dbProduct = product;

        // Only the icon for the product's currency is shown, and cash products show none; the
        // price label always shows the raw Price number.
        if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Luby ) {
            m_iconLuby.SetActive( true );
            m_iconHeart.SetActive( false );
            m_iconGold.SetActive( false );
        }
        else if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Heart ) {
            m_iconLuby.SetActive( false );
            m_iconHeart.SetActive( true );
            m_iconGold.SetActive( false );
        }
        else if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Gold ) {
            m_iconLuby.SetActive( false );
            m_iconHeart.SetActive( false );
            m_iconGold.SetActive( true );
        }
        else if ( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Cash ) {
            m_iconLuby.SetActive( false );
            m_iconHeart.SetActive( false );
            m_iconGold.SetActive( false );
        }
        m_price.text = string.Format( "{0}", m_dbProduct.Price );
    }

    public void SetUnitInfo( PlayerInfo unitInfo ) {
        m_unitInfo = unitInfo;

        // The previous model is destroyed before a new one is taken from the pool, so repeated
        // purchases leave only one model under the spawn point.
        if( m_rtCharacter != null ) {
            m_rtCharacter.Destroy();
            m_rtCharacter = null;
        }
        
        m_rtCharacter =  UnitManager.Instance().GetUnitCharacterFromPool( m_unitInfo.unitID );
        if( m_rtCharacter != null ) {
            m_rtCharacter.transform.parent = m_rtSpawnPoint.transform;
            m_rtCharacter.transform.localPosition = Vector3.zero;
            m_rtCharacter.Spawn( m_rtSpawnPoint.transform, Unit.eUnitDirection.RIGHT );
        } 

        TableCharacter.Param dbChar = TableMgr.Instance().m_tableCharacter.FindUnit( m_unitInfo.unitID );

        SetName( dbChar.Name );
        SetStar( dbChar.Grade );
    }

    public void Open() {
        if( gameObject.activeSelf == false ) {
            gameObject.SetActive( true );
        }

        Reset();
    }

    public void Close() {
        if( gameObject.activeSelf ) {
            gameObject.SetActive( false );
        }

        m_dbProduct = null;
    }

    public void Reset() {
        if( m_iconLuby == null ) {
            m_iconLuby = transform.Find( "Frame/ReBuy/IconLuby" ).gameObject;
        }
        if( m_iconHeart == null ) {
            m_iconHeart = transform.Find( "Frame/ReBuy/IconHeart" ).gameObject;
        }
        if( m_iconGold == null ) {
            m_iconGold = transform.Find( "Frame/ReBuy/IconGold" ).gameObject;
        }
        if( m_price == null ) {
            m_price = transform.Find( "Frame/ReBuy/Price" ).GetComponent<UILabel>();
        }

        if( m_name == null ) {
            m_name = transform.Find( "Frame/Name" ).GetComponent<UILabel>();
        }

        // The six stars, Star1 to Star6, are looked up only on the first Reset; later calls reuse
        // the cached list.
        if( m_starList.Count == 0 ) {
            for( int i = 0; i < 6; ++i ) {
                GameObject starObj = transform.Find( "Frame/StarList/Star" + (i + 1) ).gameObject;

                m_starList.Add( starObj );
            }
        }

        if( m_rtSpawnPoint == null ) {
            m_rtSpawnPoint = transform.Find( "Frame/RTCamera/SpawnPoint" ).gameObject;
        }

        if( m_effectFlash == null ) {
            m_effectFlash = transform.Find( "White" ).GetComponent<TweenAlpha>();
        }
        // Rewinding and re-enabling the tween replays the white flash every time the popup opens.
        m_effectFlash.ResetToBeginning();
        m_effectFlash.enabled = true;

        // Shows the luby icon and no stars until SetProduct and SetUnitInfo fill in the real
        // values.
        m_iconLuby.SetActive( true );
        m_iconHeart.SetActive( false );
        m_iconGold.SetActive( false );

        SetStar( 0 );
    }

    void SetName( string name ) {
        m_name.text = string.Format( "{0}", name );
    }

    /// <summary>
    /// Lights exactly one star, the one at index grade minus one, so grade 3 shows only Star3.
    /// Grade 0, which Reset uses, hides them all, and any grade above 6 also shows none.
    /// </summary>
    void SetStar( int unitGrade ) {
        for( int i = 0; i < m_starList.Count; ++i ) {
            if( (unitGrade - 1) == i ) {
                m_starList[i].SetActive( true );
            }
            else {
                m_starList[i].SetActive( false );
            }
        }
    }

    public void OnClick_Ok() {
        Close();
    }

    public void OnClick_ReBuy() {
        if( m_dbProduct == null ) {
            return;
        }

        // A short balance shows the matching not-enough message and stops here; cash products
        // always pass CheckPrice.
        if( SingletonUi<GuiShop>.Instance.CheckPrice( m_dbProduct ) == false ) {
            if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Luby ) {
                string msg = TableMgr.Instance().GetString( "TEXT_GuiMsgBox_Shop_NotHaveLuby" );
                SingletonUiSystem<GuiMsgBox>.Instance.Open( msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK );
            }
            else if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Heart ) {
                string msg = TableMgr.Instance().GetString( "TEXT_GuiMsgBox_Shop_NotHaveHeart" );
                SingletonUiSystem<GuiMsgBox>.Instance.Open( msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK );
            }
            else if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Gold ) {
                string msg = TableMgr.Instance().GetString( "TEXT_GuiMsgBox_Shop_NotHaveGold" );
                SingletonUiSystem<GuiMsgBox>.Instance.Open( msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK );
            }
			
            return;
        }
        if( TableMgr.Instance().m_tableShop.isCharacter( m_dbProduct ) ) {
            // The slots are full when the slot count is not above the number of owned characters,
            // so with 30 slots and 30 characters the purchase is refused.
            if( UserInfoManager.Instance().m_characterSlotSize <= UnitManager.Instance().GetMyAllCharacaterInfoList().Count ) {
                string msg = TableMgr.Instance().GetString( "TEXT_GuiMsgBox_Shop_FullCharacter" );
                SingletonUiSystem<GuiMsgBox>.Instance.Open( msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK );

                return;
            }
        }

        // The price text is built per currency: cash shows in won for Korean users and in USD from
        // PriceEng otherwise, and gold leaves it empty.
        string price = string.Empty;
        if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Luby ) {
            string luby = TableMgr.Instance().GetString("ui_luby");
            price = string.Format("{0} {1}", luby, m_dbProduct.Price );
        }
        else if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Heart ) {
            string heart = TableMgr.Instance().GetString("ui_friendShip");
            price = string.Format("{0} {1}", heart, m_dbProduct.Price );
        }
        else if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Cash ) {
            if( UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN ) {
                price = string.Format( "￦ {0}", m_dbProduct.Price );
            }
            else {
                price = string.Format( "USD {0}", m_dbProduct.PriceEng );
            }
        }
		
        // The confirmation text fills the text_shop_buy format with the product's Korean name for
        // Korean users and its English name otherwise.
        string strFormat = TableMgr.Instance().GetString( "text_shop_buy" );
        string text = string.Empty;
        if( UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN ) {
            text = string.Format( strFormat, m_dbProduct.Name );
        }
        else {
            text = string.Format( strFormat, m_dbProduct.NameEng );
        }
        // Opens an OK/cancel box that names this object and its OnBuyProduct method as the handler
        // for confirming.
        SingletonUiSystem<GuiMsgBox>.Instance.Open( text,  gameObject, "OnBuyProduct", string.Empty, GuiMsgBox.eType.OK_CANCEL );
    }

    /// <summary>
    /// Records the product in the shop for later lookup, but sends the buy request only for
    /// character products.
    /// </summary>
    void OnBuyProduct() {
        SingletonUi<GuiShop>.Instance.SetBuyProduct( m_dbProduct );

        if( TableMgr.Instance().m_tableShop.isCharacter( m_dbProduct ) ) {
            NetGameServer.Instance().GAME_BUY_PRODUCT_REQ( m_dbProduct.Index );
        }
    }
}
