// Stands in for the Google Play Games plug-in: the platform signs in one local user, whose id is
// PlayGamesPlatform.UserId (null: the sign-in is cancelled). Also Play services' Status, named by src/Com/.../Result.cs.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		public static string UserId = "gpg-local-user"; // the account that Authenticate signs in
		static PlayGamesPlatform s_instance;
		public static PlayGamesPlatform Instance => s_instance ?? (s_instance = new PlayGamesPlatform());
		readonly LocalUser m_localUser = new LocalUser();
		public ILocalUser localUser => m_localUser;
		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}
		public void SignOut() { m_localUser.authenticated = false; }
		class LocalUser : ILocalUser {
			public bool authenticated { get; set; }
			public string id => authenticated ? UserId : "";
			public void Authenticate(Action<bool> callback) {
				authenticated = UserId != null;
				callback?.Invoke(authenticated);
			}
		}
	}
}
namespace Com.Google.Android.Gms.Common.Api { public class Status {} }
