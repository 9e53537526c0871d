namespace Facebook.Unity
{
	/// <summary>
	/// A callback to be used with IFacebook.FacebookHideUnityDelegate.  It is called whenever
	/// Facebook hides or shows the unity game.
	/// </summary>
	/// <param name="isUnityShown">
	/// False if Unity is hidden and expected to be paused, true if Unity is shown and expected to be
	/// unpaused.
	/// </param>
	public delegate void HideUnityDelegate(bool isUnityShown);
}
