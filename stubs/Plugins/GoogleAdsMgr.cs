// Stands in for the game's ad manager over the Google Mobile Ads plug-in: banners and
// interstitials are requested and shown as calls only; no ad service here, nothing is shown.
public class GoogleAdsMgr {
	static GoogleAdsMgr s_instance;
	public static GoogleAdsMgr Instance() => s_instance ?? (s_instance = new GoogleAdsMgr());
	public void RequestBanner() {}
	public void RequestInterstitial() {}
	public void ShowBanner(bool show) {}
	public void ShowInterstitial() {}
}
