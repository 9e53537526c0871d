/*
 * Shows the result of an equipment purchase: the item's icon, name, grade stars and up to two stat
 * rows, plus a rebuy button priced in the product's currency. Open replays the flash and, through
 * Reset, caches all the widgets and hides every stat row, so SetProduct and SetItemInfo must be
 * called after it. OnClick_ReBuy checks the balance and the equipment slots before asking for
 * confirmation, and OnBuyProduct passes the product to the shop and sends the buy request.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiShopResultEquipment : SingletonUi<GuiShopResultEquipment> 
{
    /// <summary>
    /// The product offered for rebuying; Close sets it back to null.
    /// </summary>
    TableShop.Param m_dbProduct;

    private UILabel m_name;
    private UITexture m_icon;
    private UIGrid m_gridStat;

    private UIButton m_reBuy;
    private GameObject m_iconLuby;
    private GameObject m_iconHeart;
    private GameObject m_iconGold;
    private UILabel m_price;

    private TweenAlpha m_effectFlash;

    private ItemInfo m_itemInfo;

    private List<GameObject> m_starList = new List<GameObject>();
    private List<GuiShopResultEquipment_Stat> m_statList = new List<GuiShopResultEquipment_Stat>();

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

    public void SetProduct( TableShop.Param product ) {
        m_dbProduct = product;
        // A null product hides the rebuy button and returns before the currency icons or the price
        // label are touched.
        if( product != null )
        {
            m_reBuy.gameObject.SetActive(true);
        }
        else
        {
            m_reBuy.gameObject.SetActive(false);
            return;
        }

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

    public void SetItemInfo( ItemInfo itemInfo ) {
        m_itemInfo = itemInfo;

        // The item's table row supplies the icon, name, grade and stats; the icon path is the
        // row's IconPath with Icon appended.
        TableItem.Param dbItem = TableMgr.Instance().m_tableItem.FindItem( m_itemInfo.m_itemID );

        SetIcon( dbItem.IconPath + dbItem.Icon );
        SetName( dbItem.Name );
        SetStar( dbItem.Grade );
        SetStat( dbItem );
    }

    void SetIcon( string path ) {
        Texture tex = AssetBundleManager.Instance().Load( path, typeof( Texture) ) as Texture;

        m_icon.mainTexture = tex;
    }
    void SetName( string name ) {
        m_name.text = string.Format( "{0}", name );
    }

    /// <summary>
    /// Lights only the star at index grade minus one, so grade 5 shows Star5 alone, while grade 0
    /// or any grade above 6 shows none.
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

    /// <summary>
    /// Fills stat rows in order, attack first and defence second, and skips a stat that is zero or
    /// negative. Atk 12 and Def 4 put attack in row 0 and defence in row 1, and then the loop
    /// stops. Atk 0 and Def 4 put defence in row 0. Rows that are not filled stay hidden as Reset
    /// left them.
    /// </summary>
    void SetStat( TableItem.Param dbItem ) {
        bool isExist_Atk = false;
        bool isExist_Def = false;

        for( int i = 0; i < m_statList.Count; ++i ) {
            if( dbItem.Atk > 0 && isExist_Atk == false ) {
                isExist_Atk = true;

                m_statList[i].gameObject.SetActive( true );
                string attack = TableMgr.Instance().GetString( "text_stat_atk" );

                m_statList[i].SetStat( attack, dbItem.Atk );
            }
            else if( dbItem.Def > 0 && isExist_Def == false ) {
                isExist_Def = true;

                m_statList[i].gameObject.SetActive( true );
                string defence = TableMgr.Instance().GetString( "text_stat_def" );
                
                m_statList[i].SetStat( defence, dbItem.Def );
                // Defence is the last stat, so the loop ends once it is placed.
                break;
            }
        }
    }

    public void Reset() {
        if( m_name == null ) {
            m_name = transform.Find( "Frame/Name" ).GetComponent<UILabel>();
        }

        if( m_starList.Count == 0 ) {
            for( int i = 0; i < 6; ++i ) {
                GameObject starObj = transform.Find( "Frame/StarList/Star" + (i + 1) ).gameObject;

                m_starList.Add( starObj );
            }
        }

        if( m_gridStat == null ) {
            m_gridStat = transform.Find( "Frame/Grid" ).GetComponent<UIGrid>();
        }

        // Stat rows are collected once from the grid's children, skipping any child without the
        // stat component, and each is reset so its labels are cached before SetStat uses them.
        if( m_statList.Count == 0 ) {
            for( int i = 0; i < m_gridStat.GetChildList().Count; ++i )
            {
                GuiShopResultEquipment_Stat stat = m_gridStat.GetChild(i).GetComponent<GuiShopResultEquipment_Stat>();
                if( stat != null ) {
                    stat.Reset();
                    m_statList.Add( stat );
                }
            }
        }

        if( m_icon == null ) {
            m_icon = transform.Find( "Frame/Icon" ).GetComponent<UITexture>();
        }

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

        if( m_reBuy == null ) {
            m_reBuy = transform.Find( "Frame/ReBuy" ).GetComponent<UIButton>();
        }

        if( m_effectFlash == null ) {
            m_effectFlash = transform.Find( "White" ).GetComponent<TweenAlpha>();
        }
        m_effectFlash.ResetToBeginning();
        m_effectFlash.enabled = true;

        // Every stat row starts hidden, and SetStat turns on only the rows it fills.
        for( int i = 0; i < m_statList.Count; ++i ) {
            m_statList[i].gameObject.SetActive( false );
        }
   }

    public void OnClick_Ok() {
        Close();
    }

    public void OnClick_ReBuy() {
        if( m_dbProduct == null ) {
            return;
        }

        // On a short balance the matching message is shown and nothing else happens; cash products
        // always pass.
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

        // 아이템 획득 갯수 체크
        if( TableMgr.Instance().m_tableShop.isEquipment( m_dbProduct ) ) {
            // The slots are full when the slot count is not above the item count ItemManager
            // returns for ITEMGROUP_NULL, so 50 slots and 50 items refuse the purchase.
            if( UserInfoManager.Instance().m_equipmentSlotSize <= ItemManager.Instance().GetItemCount( eItemGroup.ITEMGROUP_NULL ) ) {
                string msg = TableMgr.Instance().GetString( "TEXT_GuiMsgBox_Shop_FullEquipment" );
                SingletonUiSystem<GuiMsgBox>.Instance.Open( msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK );

                return;
            }
        }
        else {
            // Products that are not equipment end here without any confirmation box.
            return;
        }


        // The price text is built per currency: cash shows in won for Korean users and in USD from
        // PriceEng otherwise, and gold leaves it empty.
        string price = string.Empty;
        if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Luby ) {
            string luby = TableMgr.Instance().GetString("ui_luby");
            price = string.Format("{0} {1}", luby, m_dbProduct.Price);
        }
        else if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Heart ) {
            string heart = TableMgr.Instance().GetString("ui_friendShip");
            price = string.Format("{0} {1}", heart, m_dbProduct.Price);
        }
        else if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Cash ) {
            if( UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN ) {
                price = string.Format( "￦ {0}", m_dbProduct.Price );
            }
            else {
                price = string.Format( "USD {0}", m_dbProduct.PriceEng );
            }
        }
		
        // The confirmation text uses the product's Korean name for Korean users and its English
        // name otherwise.
        string strFormat = TableMgr.Instance().GetString( "text_shop_buy" );
        string text = string.Empty;
        if( UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN ) {
            text = string.Format( strFormat, m_dbProduct.Name );
        }
        else {
            text = string.Format( strFormat, m_dbProduct.NameEng );
        }
        // Opens an OK/cancel box that names this object's OnBuyProduct as the confirm handler.
        SingletonUiSystem<GuiMsgBox>.Instance.Open( text,  gameObject, "OnBuyProduct", string.Empty, GuiMsgBox.eType.OK_CANCEL );
    }

    /// <summary>
    /// Stores the product in the shop first, then sends the buy request only for equipment
    /// products.
    /// </summary>
    void OnBuyProduct() {
        SingletonUi<GuiShop>.Instance.SetBuyProduct( m_dbProduct );

        if( TableMgr.Instance().m_tableShop.isEquipment( m_dbProduct ) ) {
            NetGameServer.Instance().GAME_BUY_PRODUCT_REQ( m_dbProduct.Index );
        }
    }
}
