// Stands in for the native store/billing plug-in (Android/iOS) that PluginManager talks to. Like the
// native side it answers by messages to the receiver object: the app's version name, the market's
// version (the installed one, or one newer with the host's --newer-version), and every purchase
// unpaid unless a test's own call sets PayNext.
using System;
using System.Text;
using UnityEngine;

public static class StorePlugin
{
	public static bool PayNext;		// set by a test: the next purchase is paid
	public static bool NewerVersion;	// set by the host: the market has a newer version
	static GameObject m_receiver;

	public static void Init(GameObject receiver) { m_receiver = receiver; }
	public static void SleepMode(bool keepOn) {}		// no screen here to keep on
	public static void VersionName() { Send("OnVersionName", AppVersion()); }
	public static void MarketVersion() { Send("OnMarketVersion", AppVersion(NewerVersion ? 1 : 0)); }
	public static void WebPage(string url) { Debug.Log("WebPage: " + url); }

	public static void Purchase(string productID)
	{
		if (!PayNext) { Send("OnBillingFail", "unpaid: " + productID); return; }
		PayNext = false;
		string receipt = "{\"orderId\":\"" + Guid.NewGuid().ToString("N") + "\",\"productId\":\"" + productID + "\",\"purchaseTime\":"
			+ DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"purchaseState\":0,\"purchaseToken\":\"" + Guid.NewGuid().ToString("N") + "\"}";
		Send("OnBillingPaid", Application.platform == RuntimePlatform.IPhonePlayer ? Convert.ToBase64String(Encoding.UTF8.GetBytes(receipt)) : receipt);
	}

	static string AppVersion(int newer = 0)
	{
		Version v = typeof(StorePlugin).Assembly.GetName().Version;
		return new Version(v.Major, v.Minor, v.Build + newer).ToString();
	}
	static void Send(string method, string arg) { if (m_receiver != null) m_receiver.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver); }
}
