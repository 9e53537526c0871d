using System.Collections.Generic;

namespace Facebook.Unity
{
	/// <summary>
	/// Result of an app request.
	/// </summary>
	public interface IAppRequestResult : IResult
	{
		/// <summary>
		/// Gets the ID returned by the app request dialog.
		/// </summary>
		string RequestID { get; }

		/// <summary>
		/// Only enumerable, so callers that need a count or an index must copy it first.
		/// </summary>
		IEnumerable<string> To { get; }
	}
}
