/*
 * Drives one entry in the shop list. SetProduct fills in the name, description, icon, currency
 * icon and price text from a shop table row, picked by the user's language and the platform, and
 * keeps the row for later clicks. Reset must run first, because it looks up the child widgets that
 * SetProduct and Update write to. Update keeps the countdown text current on ad-priced entries.
 * OnClick_Buy checks slot space and cost, then either plays an ad whose result callback sends the
 * buy request, or opens a confirmation box whose OK calls OnBuyProduct.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class GuiShop_Product : MonoBehaviour
{
    /// <summary>
    /// Child widgets that Reset finds by path. They are not serialized, so they stay null until
    /// Reset runs.
    /// </summary>
    UILabel		        m_name;
    UILabel		        m_desc;
	UITexture			m_icon;
    GameObject		    m_priceIconLuby;
    GameObject		    m_priceIconHeart;
    GameObject		    m_priceIconGold;
    GameObject		    m_priceIconCash;
    GameObject		    m_priceIconAds;
    UILabel		        m_price;
    /// <summary>
    /// Shop table row shown by this entry. SetProduct sets it, and Update and the click handlers
    /// read it; it is null until SetProduct runs.
    /// </summary>
    TableShop.Param     m_dbProduct;

	/// <summary>
	/// Assigned in the inspector, unlike the widgets above, so Reset does not look these up.
	/// </summary>
	[SerializeField]	GameObject	m_objCashKor;
	[SerializeField]	GameObject	m_objCashEng;
	/// <summary>
	/// One ShowOptions kept per entry; OnClick_Buy assigns its result callback again before each
	/// ad.
	/// </summary>
	private ShowOptions m_showOpt		= new ShowOptions();

	/// <summary>
	/// Runs every frame so the countdown on an ad-priced product keeps moving. Other price types
	/// keep the description that SetProduct set.
	/// </summary>
	void Update()
	{
		if( m_dbProduct != null )
		{
			if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Ads )
			{
				int remainTime = UserInfoManager.Instance().ShopAdsRemainTime;
				// A remaining time of zero or below means an ad can be watched now, so the
				// description is cleared instead of showing a countdown.
				if( remainTime > 0 )
				{
					string szRemainTime = TableMgr.Instance().GetString("text_shop_remain_time");
					m_desc.text = szRemainTime + TimeManager.Instance().GetShortKoreanTimeString( remainTime );
				}
				else
				{
					m_desc.text = string.Empty;
				}
			}
		}
	}

    /// <summary>
    /// Rebinds this entry to a row and rewrites every widget, so one entry can be reused for a
    /// different product. Reset must have run first.
    /// </summary>
    public void SetProduct(TableShop.Param product)
    {
        m_dbProduct = product;
        if( UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN )
        {
            m_name.text = m_dbProduct.Name;
        }
        else
        {
            m_name.text = m_dbProduct.NameEng;
        }
			
        // Set from the table first; the ad branch below may overwrite it with the countdown.
        m_desc.text = m_dbProduct.Info;

		// If the bundle returns no texture, the icon is hidden, so a reused entry never shows the
		// last product's icon.
		if( !string.IsNullOrEmpty( m_dbProduct.Icon ) )
		{
			string path         = m_dbProduct.IconPath + m_dbProduct.Icon;
			Texture tex         = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;
			m_icon.gameObject.SetActive(tex != null);
			m_icon.mainTexture  = tex;
		}
		else
		{
			m_icon.gameObject.SetActive( false );
			m_icon.mainTexture  = null;
		}

        // Each branch switches on exactly one currency icon.
        if (m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Luby)
        {
            m_price.gameObject.SetActive(true);
            m_priceIconLuby.SetActive(true);
            m_priceIconHeart.SetActive(false);
            m_priceIconGold.SetActive(false);
            m_priceIconCash.SetActive(false);
            m_priceIconAds.SetActive(false);
        }
        else if (m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Heart)
        {
            m_price.gameObject.SetActive(true);
            m_priceIconLuby.SetActive(false);
            m_priceIconHeart.SetActive(true);
            m_priceIconGold.SetActive(false);
            m_priceIconCash.SetActive(false);
            m_priceIconAds.SetActive(false);
        }
        else if (m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Gold)
        {
            m_price.gameObject.SetActive(true);
            m_priceIconLuby.SetActive(false);
            m_priceIconHeart.SetActive(false);
            m_priceIconGold.SetActive(true);
            m_priceIconCash.SetActive(false);
            m_priceIconAds.SetActive(false);
        }
        else if (m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Cash)
        {
            m_price.gameObject.SetActive(true);
            m_priceIconLuby.SetActive(false);
            m_priceIconHeart.SetActive(false);
            m_priceIconGold.SetActive(false);
            m_priceIconCash.SetActive(true);
            m_priceIconAds.SetActive(false);
			// Both badges are turned off before one is chosen, so a reused entry never keeps the
			// other one on.
			m_objCashKor.SetActive(false);
			m_objCashEng.SetActive(false);

			// Only Android with the Korean language shows the Korean badge; every other case uses
			// the English one.
			if(Application.platform == RuntimePlatform.Android)
			{
				if(UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN)
				{
					m_objCashKor.SetActive(true);
				}
				else
				{
					m_objCashEng.SetActive(true);
				}
			}
			else
			{
				m_objCashEng.SetActive(true);
			}
        }
        else if (m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Ads)
        {
            // Ad products have no price, so the price label is hidden and the ad icon is shown
            // instead.
            m_price.gameObject.SetActive(false);
            m_priceIconLuby.SetActive(false);
            m_priceIconHeart.SetActive(false);
            m_priceIconGold.SetActive(false);
            m_priceIconCash.SetActive(false);
            m_priceIconAds.SetActive(true);

			// The same countdown as Update, done here so the text is right before the first frame.
			int remainTime = UserInfoManager.Instance().ShopAdsRemainTime;
			if( remainTime > 0 )
			{
				string szRemainTime = TableMgr.Instance().GetString("text_shop_remain_time");
				m_desc.text = szRemainTime + TimeManager.Instance().GetShortKoreanTimeString( remainTime );
			}
			else
			{
                m_desc.text = string.Empty;
			}
        }

		// Price text is picked by platform and language apart from the icon branch, so it is
		// written even when the label is hidden. Example: Price 12000 on Android in Korean formats
		// as 12,000.
		if( Application.platform == RuntimePlatform.Android )
		{
			if (UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN)
			{
				m_price.text = string.Format("{0:#,###0}", m_dbProduct.Price);
			}
			else
			{
				m_price.text = string.Format("{0}", m_dbProduct.PriceEng);
			}
		}
		else if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			m_price.text = string.Format ("{0}", m_dbProduct.PriceiOS);
		}
		else
		{
			m_price.text = string.Format ("{0}", m_dbProduct.PriceEng);
		}
    }

    /// <summary>
    /// Looks up each child widget by its path and only fills fields that are still null, so later
    /// calls only reset the icons. It ends in the default state with only the Luby icon visible. A
    /// missing child path throws here.
    /// </summary>
    public void Reset()
    {
        if (m_name == null)
        {
            m_name = transform.Find("Name").GetComponent<UILabel>();
        }

        if (m_desc == null)
        {
            m_desc = transform.Find("Desc").GetComponent<UILabel>();
        }

		if (m_icon == null)
		{
			m_icon = transform.Find("Icon").GetComponent<UITexture>();
		}

        if (m_priceIconLuby == null)
        {
            m_priceIconLuby = transform.Find("Buy/IconLuby").gameObject;
        }

        if (m_priceIconGold == null)
        {
            m_priceIconGold = transform.Find("Buy/IconGold").gameObject;
        }

        if (m_priceIconHeart == null)
        {
            m_priceIconHeart = transform.Find("Buy/IconHeart").gameObject;
        }

        if (m_priceIconCash == null)
        {
            m_priceIconCash = transform.Find("Buy/IconCash").gameObject;
        }

        if (m_priceIconAds == null)
        {
            m_priceIconAds = transform.Find("Buy/IconAds").gameObject;
        }

        if (m_price == null)
        {
            m_price = transform.Find("Buy/Price").GetComponent<UILabel>();
        }

        m_priceIconLuby.SetActive(true);
        m_priceIconHeart.SetActive(false);
        m_priceIconCash.SetActive(false);
        m_priceIconAds.SetActive(false);
        m_priceIconGold.SetActive(false);
    }

	/// <summary>
	/// Receives the ad's outcome. Finished and Skipped both send the buy request, but only for
	/// dungeon ticket products; a failed ad sends nothing.
	/// </summary>
	void	OnAdsShowResultCallBack( ShowResult result )
	{
		if( result == ShowResult.Finished || result == ShowResult.Skipped )
		{
			if( m_dbProduct.Type == eShopProductType.ShopProductType_DungeonTicket )
			{
				NetGameServer.Instance().GAME_BUY_PRODUCT_REQ(m_dbProduct.Index);
			}
		}
	}

    public void OnClick_Buy(GameObject obj)
    {
        // Character and equipment products are refused first when their slots are full, before any
        // price or ad check. Example: slot size 10 with 10 characters owned gives 10 <= 10, so the
        // message opens and the purchase stops.
        if (TableMgr.Instance().m_tableShop.isCharacter(m_dbProduct))
        {
            if (UserInfoManager.Instance().m_characterSlotSize <= UnitManager.Instance().GetMyAllCharacaterInfoList().Count)
            {
                string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_FullCharacter");
                SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
                return;
            }
        }
        else if (TableMgr.Instance().m_tableShop.isEquipment(m_dbProduct))
        {
            int itemCount = ItemManager.Instance().GetItemCount(eItemEquiptType.ItemEquiptType_Inven);
            if (itemCount >= UserInfoManager.Instance().m_equipmentSlotSize)
            {
                string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_FullEquipment");
                SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
                return;
            }
        }

        if( m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Ads )
        {
			// A remaining time above zero means the ad wait is still running, so the player is
			// told and no ad is shown.
			int remainTime = Mathf.RoundToInt((float)UserInfoManager.Instance().ShopAdsRemainTime);
            if(remainTime > 0 )
            {
                string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotEnoughTime");
                SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
                return;
            }
			
			// Ads are only shown on Android and iOS, and only when one is ready; otherwise the
			// click does nothing further.
			if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
			{
				m_showOpt.resultCallback = OnAdsShowResultCallBack;
				if (Advertisement.IsReady())
				{
					Advertisement.Show (null, m_showOpt);
				}
			}
        }
        else
        {
            // When the player cannot pay, a message is picked by price type and the purchase ends.
            // Types without a branch here end with no message.
            if (SingletonUi<GuiShop>.Instance.CheckPrice(m_dbProduct) == false)
            {
                if ((int)m_dbProduct.PriceType == 0)
                {
                    string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotHaveLuby");
                    SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
                }
                else if (m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Heart)
                {
                    string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotHaveHeart");
                    SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
                }
				else if (m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Gold)
				{
					string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotHaveGold");
					SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
				}

                return;
            }
            else
            {
                string szFormat = TableMgr.Instance().GetString("text_shop_buy");
                string sz = string.Format(szFormat, m_name.text);
                // On OK, the confirmation box calls OnBuyProduct on this gameObject by its method
                // name, so renaming that method stops purchases.
                SingletonUiSystem<GuiMsgBox>.Instance.Open(sz, gameObject, "OnBuyProduct", string.Empty, GuiMsgBox.eType.OK_CANCEL, null);
            }
        }
    }

    /// <summary>
    /// Runs after confirmation. The product is handed to GuiShop before any request goes out. Cash
    /// products go to billing by NameID, and all others go to the game server by Index.
    /// </summary>
    void OnBuyProduct()
    {
		SingletonUi<GuiShop>.Instance.SetBuyProduct( m_dbProduct );

		if(m_dbProduct.PriceType == eShopPriceType.ShopPriceType_Cash)
		{
			PluginManager.Instance().BillingReq( m_dbProduct.NameID );
		}
		else
		{
			NetGameServer.Instance().GAME_BUY_PRODUCT_REQ(m_dbProduct.Index);
		}
    }
}
