namespace Facebook.Unity
{
	/// <summary>
	/// Represents an access token refresh result.
	/// </summary>
	public interface IAccessTokenRefreshResult : IResult
	{
		/// <summary>
		/// Gets the new access token.
		/// </summary>
		AccessToken AccessToken { get; }
	}
}
