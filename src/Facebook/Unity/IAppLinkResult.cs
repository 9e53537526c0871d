using System.Collections.Generic;

namespace Facebook.Unity
{
	/// <summary>
	/// Result of an app link request.
	/// </summary>
	public interface IAppLinkResult : IResult
	{
		/// <summary>
		/// Gets the original app link used to trigger a deferred anchor.
		/// </summary>
		string Url { get; }

		/// <summary>
		/// Gets the target URL for a deferred AppLink.
		/// </summary>
		string TargetUrl { get; }

		/// <summary>
		/// Gets the ref that was in the App Link URL that was used to launch this app.
		/// </summary>
		string Ref { get; }

		/// <summary>
		/// Gets any extras set from the App.  Usually this will be an <see cref="IDictionary"/>.
		/// </summary>
		IDictionary<string, object> Extras { get; }
	}
}
