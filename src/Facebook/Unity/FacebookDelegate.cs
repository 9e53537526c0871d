namespace Facebook.Unity
{
	/// <summary>
	/// A callback to be used with methods that expect a response.
	/// </summary>
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
