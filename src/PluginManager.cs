using UnityEngine;

/// <summary>
/// Bridge to the native store plug-in: version name, market version, web pages, sleep mode and
/// billing. The plug-in answers by messages sent to this object.
/// </summary>
public class PluginManager : MonoBehaviour
{
	private static PluginManager m_instance = null;
	public static PluginManager Instance()
	{
		if (m_instance == null)
		{
			m_instance = FindObjectOfType<PluginManager>();
			if (m_instance == null)
			{
				GameObject obj = new GameObject("PluginManager");
				m_instance = obj.AddComponent<PluginManager>();
				DontDestroyOnLoad(obj);
			}
		}
		return m_instance;
	}

	private bool m_isBilling = false;
	private string m_billingProductID = string.Empty;

	public bool Create()
	{
		StorePlugin.Init(gameObject);
		return true;
	}

	public void Destroy()
	{
		if (m_instance)
		{
			DestroyImmediate(m_instance.gameObject);
			m_instance = null;
		}
	}

	public void SleepMode(bool enable)
	{
		StorePlugin.SleepMode(enable);
	}

	public void VersionNameReq()
	{
		StorePlugin.VersionName();
	}

	public void MarketVersionReq()
	{
		StorePlugin.MarketVersion();
	}

	public void WebPage(string url)
	{
		StorePlugin.WebPage(url);
	}

	/// <summary>
	/// True from the purchase request until the store answers; the sockets stay up meanwhile.
	/// </summary>
	public bool isBilling()
	{
		return m_isBilling;
	}

	public void BillingReq(string productID)
	{
		m_isBilling = true;
		m_billingProductID = productID;
		StorePlugin.Purchase(productID);
	}

	#region PLUGIN_MESSAGE
	void OnVersionName(string version)
	{
		UserInfoManager.Instance().m_appVersion = version;
	}

	void OnMarketVersion(string version)
	{
		StageTitle stage = StageManager.Instance().CurrentStage as StageTitle;
		if (stage != null)
			stage.MarketVersionAck(new System.Version(version) > new System.Version(UserInfoManager.Instance().m_appVersion));
	}

	/// <summary>
	/// A paid receipt goes to the web server for checking; its reply buys the product.
	/// </summary>
	void OnBillingPaid(string receipt)
	{
		m_isBilling = false;
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			WebServer.Instance().WEB_VERITY_APPLE_REQ(m_billingProductID, receipt, "1");
		else
			WebServer.Instance().WEB_VERITY_GOOGLE_REQ(receipt);
	}

	void OnBillingFail(string msg)
	{
		m_isBilling = false;
		Debug.Log("Billing: " + msg);
	}
	#endregion
}
