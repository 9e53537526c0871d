/*
 * Internal list of platforms the Facebook SDK can run on, with Unknown at 0.
 */
namespace Facebook.Unity
{
	internal enum FacebookUnityPlatform
	{
		Unknown,
		Android,
		IOS,
		WebGL,
		WebPlayer,
	}
}
