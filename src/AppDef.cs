/*
 * Holds app-wide settings: the design resolution, language, frame rates, volumes, server
 * endpoints, store links and store version numbers. The const fields are compiled into the code
 * that uses them, while the static ones can be changed at runtime.
 */
using UnityEngine;

public class AppDef {
	/// <summary>
	/// The design resolution that App.Start uses to rescale the orthographic main camera.
	/// </summary>
	public const float WIDTH = 1280f;
	public const float HEIGHT = 720f;
	public static string LANGUAGE = "Korean";
	public static int FRAME_RATE = 60;
	public static int ANI_FRAME_RATE = 30;
	public static float BGM_VOLUME = 0.3f;
	public static float SFX_VOLUME = 1.0f;
	
	public const bool USE_ASSET_BUNDLE = false;

    public static string LOGIN_SERVER_IP = "203.0.113.10";
	public static int LOGIN_SERVER_PORT = 10002;
	public static int GATE_SERVER_PORT = 10001;
	public static string WEB_SERVER_URL = "http://203.0.113.10:10000/DevilSlayer/Server/";
	public const string PATCH_URL = "http://203.0.113.10:10000/DevilSlayer/Patch/Android/";
    public const string STORE_URL = 
        "https://play.google.com/store/apps/details?id=com.example.devilslayer";
    public const string STORE_IOS_URL = "itms-apps://itunes.apple.com/app/id0000000000";

    public const uint ANDROID_STORE_VERSION = 32;
    public const uint IOS_STORE_VERSION = 3;
}
