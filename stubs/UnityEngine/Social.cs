// Stands in for the Unity engine: the Social API front (the platform itself comes from a plug-in) and the Assertions namespace.
using System;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser { void Authenticate(Action<bool> callback); string id { get; } bool authenticated { get; } }
	public interface ISocialPlatform { ILocalUser localUser => null; }   // the platform plug-in implements it
}
namespace UnityEngine {
	public static class Social {
		public static SocialPlatforms.ILocalUser localUser => Active?.localUser;
		public static SocialPlatforms.ISocialPlatform Active { get; set; }
	}
}
namespace UnityEngine.Assertions { public static class Assert {} }   // only named by `using` (GuiTitle.cs, NetMsgDef.cs)
