/*
 * Runs the shop window. Open caches the grid, the scroll view and the hidden product template,
 * ticks the tab for the requested group, and fills the grid with one cloned entry per shop-table
 * row in that group. Tab clicks rebuild the list for the newly selected group. CheckPrice compares
 * a price with the user's balance in the matching currency, and the result popups call it before
 * offering a rebuy. The product confirmed for purchase is stored here through SetBuyProduct and
 * read back with GetBuyProduct.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiShop : SingletonUi<GuiShop> 
{
    [SerializeField]
    private List<UIToggle> m_tabList = new List<UIToggle>();

    private GuiShop_Product m_gridItemProduct;
    private UIGrid m_grid;
    private UIScrollView m_scrollView;

    /// <summary>
    /// Holds the product last confirmed for buying, set by the OnBuyProduct of the product entry or
    /// of a result popup's rebuy.
    /// </summary>
    TableShop.Param m_curBuyProduct = null;

    private eShopProductGroup m_curTab;
    public eShopProductGroup CurTab {
        get {
            return m_curTab;
        }
    }
    public TableShop.Param GetBuyProduct() {
        return m_curBuyProduct;
    }
    public void SetBuyProduct( TableShop.Param value) {
        m_curBuyProduct = value;
    }

    private void Start() {
     }

    public void Open( eShopProductGroup tab = default( eShopProductGroup ) ) {
        if( gameObject.activeSelf == false ) {
            gameObject.SetActive( true );
        }

        Reset();
        m_curTab = tab;
        m_tabList[(int)tab].value = true;
        Refresh( tab );
    }

    public void Close() {
        if( gameObject.activeSelf ) {
            gameObject.SetActive( false );
        }

        // Closing also returns the lobby to its main menu when the current stage is a lobby; on
        // any other stage the cast gives null and nothing more happens.
        StageLobby stage = StageManager.Instance().CurrentStage as StageLobby;
        if( stage != null ) {
            stage.ChangeMenu( EStageLobbyMenu.Main );
        }
    }

    public void Reset() {
        if( m_grid == null ) {
            m_grid = transform.Find( "Frame/ViewProject/Scroll View/Grid" ).GetComponent<UIGrid>();   
        }

        if( m_gridItemProduct == null ) {
            m_gridItemProduct = transform.Find( "Frame/ViewProject/Scroll View/GridItemProduct" ).GetComponent<GuiShop_Product>();   
        }
        // The template is only ever cloned and is never shown itself.
        m_gridItemProduct.gameObject.SetActive( false );

        if( m_scrollView == null ) {
            m_scrollView = transform.Find( "Frame/ViewProject/Scroll View" ).GetComponent<UIScrollView>();   
        }
    }

    public void Refresh( eShopProductGroup group ) {
        List<Transform> children = m_grid.GetChildList();
        for( int i = 0; i < children.Count; ++i ) {
            // DestroyImmediate empties the grid now rather than at frame end, so the old rows are
            // gone before the new ones are added and positioned.
            DestroyImmediate( children[i].gameObject );
        }

        for( int i = 0; i < TableMgr.Instance().m_tableShop.m_list.Count; ++i ) {
            TableShop.Param dbProduct = TableMgr.Instance().m_tableShop.m_list[i];
            if( dbProduct.Category == group ) {
                // Each matching table row gets a clone of the inactive template, and the clone is
                // reset and filled before it is activated.
                GameObject obj = GameObject.Instantiate( m_gridItemProduct.gameObject ) as GameObject;
                if( obj != null ) {
                    GuiShop_Product gui = obj.GetComponent<GuiShop_Product>();
                    if( gui != null ) {
                        gui.Reset();
                        gui.SetProduct( dbProduct ); // 상품정보 셋팅
                    }

                    m_grid.AddChild( obj.transform );
                    obj.SetActive( true );
                    // Forces unit local scale once the clone is parented under the grid.
                    obj.transform.localScale = Vector3.one;
                }
            }
         }

        m_scrollView.ResetPosition();
    }

    public void OnClick_Tab( GameObject obj ) {
        UIToggle tab = obj.GetComponent<UIToggle>();
        if( tab.name.Equals( "TabDungeonTicket" ) ) {
            // Only the toggle turning on triggers a rebuild, so a tab switch refreshes once.
            if( tab.value ) {
                Refresh( eShopProductGroup.DungeonTicket );
            }
        }
        else if( tab.name.Equals( "TabHero" ) ) {
            if( tab.value ) {
                Refresh( eShopProductGroup.Hero );
            }
        }
        else if( tab.name.Equals( "TabEquipment" ) ) {
            if( tab.value ) {
                Refresh( eShopProductGroup.Equipment );
            }
        }
        else if( tab.name.Equals( "TabLuby" ) ) {
            if( tab.value ) {
                Refresh( eShopProductGroup.Luby );
            }
        }
        else if( tab.name.Equals( "TabGold" ) ) {
            if( tab.value ) {
                Refresh( eShopProductGroup.Gold );
            }
        }
    }

    /// <summary>
    /// Returns false only when the balance in the product's currency is strictly below the price.
    /// With 100 gold, a 100-gold product passes and a 101-gold one fails. Cash products, and any
    /// other price type, always pass.
    /// </summary>
    public bool CheckPrice( TableShop.Param product ) {
        if( product.PriceType == eShopPriceType.ShopPriceType_Luby ) {
            if( UserInfoManager.Instance().m_cash < product.Price ) {
                return false;
            }
        }
        else if( product.PriceType == eShopPriceType.ShopPriceType_Heart ) {
            if( UserInfoManager.Instance().m_heart < product.Price ) {
                return false;
            }
        }
        else if( product.PriceType == eShopPriceType.ShopPriceType_Gold ) {
            if( UserInfoManager.Instance().m_gold < product.Price ) {
                return false;
            }
        }
        else if( product.PriceType == eShopPriceType.ShopPriceType_Cash ) {
        }

        return true;
    }
}
