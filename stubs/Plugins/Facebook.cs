// Stands in for the rest of the Facebook SDK for Unity (src/Facebook/Unity holds the other parts):
// initialising succeeds and logging in signs in one local user, whose id is FB.UserId.
using System.Collections.Generic;

namespace Facebook.Unity {
	public interface IResult {}
	public interface ILoginResult : IResult {}
	public class AccessToken {
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; }
		public AccessToken(string userId) { UserId = userId; }
	}
	public delegate void InitDelegate();
	public static class FB {
		public static string UserId = "fb-local-user"; // the account that logging in signs in
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null) {
			IsInitialized = true;
			onInitComplete?.Invoke();
		}
		public static void ActivateApp() {} // app-activation analytics: nothing to report here
		public static void LogOut() { AccessToken.CurrentAccessToken = null; }
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			AccessToken.CurrentAccessToken = new AccessToken(UserId);
			callback?.Invoke(new LoginResult());
		}
		class LoginResult : ILoginResult {}
	}
}
namespace Facebook.MiniJSON {} // only named by `using` (StageManager.cs); an empty namespace serves within this assembly
