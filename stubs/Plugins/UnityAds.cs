// Stands in for Unity Ads: after Initialize an ad is always ready, and showing one reports it
// watched to the end at once. Nothing is shown.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Skipped = 1, Finished = 2 }
	public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }
	public static class Advertisement {
		static bool s_initialized;
		public static void Initialize(string appId, bool testMode) { s_initialized = true; }
		public static bool IsReady() => s_initialized;
		public static void Show(string zoneId, ShowOptions options) { options?.resultCallback?.Invoke(ShowResult.Finished); }
	}
}
