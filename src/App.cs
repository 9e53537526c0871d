/*
 * A persistent singleton component that applies global runtime settings when it wakes, starts the
 * game's manager singletons in a fixed order in Start, and tears them down when the application
 * quits. Instance() reuses an App already in the scene and creates one only if none exists,
 * keeping it across scene loads. Start then sends the game to the title stage when the first
 * loaded scene is not the title scene.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;
using System;
using System.IO;


public class App : MonoBehaviour {

    private static App m_instance = null;

	public static App Instance() {
		// Lazy lookup: an App already placed in the scene is preferred, and a new object is built
		// only when none is found.
		if( m_instance == null ) {
			m_instance = FindObjectOfType<App>();
			if( m_instance == null ) {
				GameObject obj = new GameObject( "App" );
				m_instance = obj.AddComponent< App >();
				DontDestroyOnLoad( obj );
			}
		}
		return m_instance;
	}
	public void Destroy() {
		if( m_instance ) {
			DestroyImmediate( m_instance.gameObject );
			m_instance = null;
		}
	}
	private string[] SENDER_IDS = { "YOUR_GCM_SENDER_ID" };

	// Unity -------------------------------------------------------------
	public void Awake() {
		DontDestroyOnLoad(gameObject);
        Application.targetFrameRate = AppDef.FRAME_RATE;
		PlayerPrefs.SetString("Language", AppDef.LANGUAGE);
		Localization.language = AppDef.LANGUAGE;
		Localization.localizationHasBeenSet= false;
		// The clock's 64-bit tick count is cast down to int, which still gives a different seed on
		// each run.
		UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
	}
	void Start() {
		// Scales the camera so the 1280-wide design width stays visible. At 1920x1080, 1080/720 =
		// 1.5, times 1280 = 1920, divided by 1920 = 1.0, so the size is unchanged. At 1600x1200,
		// the factor is about 1.33, so the view grows by a third.
		Camera.main.orthographicSize *= Screen.height / AppDef.HEIGHT * AppDef.WIDTH / Screen.width;
		AssetBundleManager.Instance().Create();
		UserInfoManager.Instance().Create();
		PluginManager.Instance().Create();
		PluginManager.Instance().SleepMode(true);
		PluginManager.Instance().VersionNameReq();
		XmlManager.Instance();
		SoundManager.Instance().Create();
		StageManager.Instance().Create();
		if( Application.loadedLevelName != "SceneTitle" ) 
		{
			StageManager.Instance().ChangeStage(eStage.Title, false);
		}
	}
	void OnApplicationPause(bool pause) {
	}
	void OnApplicationQuit() {
		Debug.Log("OnApplicationQuit");
		NetGateServer.Instance().Disconnect();
		NetGameServer.Instance().Disconnect();
		PluginManager.Instance().Destroy();
		XmlManager.Instance().Destroy();
		SoundManager.Instance().Destroy();
		StageManager.Instance().Destroy();
	}
	public void Quit() {
		Application.Quit();
	}
	private void InitGcm() {
	    GCM.Initialize();
		GCM.SetErrorCallback(delegate (string errorId) {
			Debug.Log( "Error!!! " + errorId);
		});

        GCM.SetMessageCallback(delegate (Dictionary<string, object> table) {
			Debug.Log( "Message!!!");
            GCM.ShowToast("Message!!!");
		});

		GCM.SetRegisteredCallback(delegate (string registrationId) {
			Debug.Log( "Registered!!! " + registrationId);
		});

		GCM.SetUnregisteredCallback(delegate (string registrationId) {
			Debug.Log( "Unregistered!!! " + registrationId);
		});

		GCM.SetDeleteMessagesCallback(delegate (int total) {
			Debug.Log( "DeleteMessages!!! " + total);
		});

		// Registers with the sender IDs only when the device is not already registered. The
		// callbacks set above only log the event, and incoming messages also show a toast.
		if (!GCM.IsRegistered()) {
			GCM.Register(SENDER_IDS);
		}
	}
}
