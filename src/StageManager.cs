/*
 * Runs a single persistent manager that moves the game between stages by loading scenes and
 * records the current and previous stage ids. Logout and Disconnect use the same teardown: they
 * end the user session, close the three server connections, destroy unit and table data, and
 * return to the title stage. Create must run before isClickGui can report hits, because it caches
 * the UI camera that the raycast uses.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using JsonFx.Json;
using Facebook.MiniJSON;

public class StageManager : MonoBehaviour
{
	private static StageManager m_instance = null;
	
	private StageBase m_currentStage;
	private eStage m_currentStageID = eStage.Logo;
	private eStage m_prevStageID = eStage.Logo;
	private bool m_isGameReStart;
	private bool m_patchComplete;
	private bool m_lobbyHome = true;

	private Camera m_uiCamera = null;

	public eStage PrevStageID
	{
		get { return m_prevStageID; }
		set { m_prevStageID = value; }
	}
	
	public eStage CurrentStageID
	{
		get { return m_currentStageID; }
		set { m_currentStageID = value; }
	}
	
	public StageBase CurrentStage
	{
		get { return m_currentStage; }
		set { m_currentStage = value; }
	}
	
	

	public bool IsGameReStart
	{
		get { return m_isGameReStart; }
		set { m_isGameReStart = value; }
	}

	public bool GetPatchComplete()
	{
		return m_patchComplete;
	}

	public void SetPatchComplete(  bool value )
	{
		m_patchComplete = value;
	}

	/// <summary>
	/// Lookup order is the cached reference, then any StageManager already in the scene, then a new
	/// GameObject. The new object is kept across scene loads so the stage state survives
	/// ChangeStage.
	/// </summary>
	public static StageManager Instance()
	{
		if (!m_instance)
		{
			m_instance = GameObject.FindObjectOfType(typeof(StageManager)) as StageManager;
			if (!m_instance)
			{
				GameObject go = new GameObject("StageManager");
				m_instance = go.AddComponent<StageManager>();
				DontDestroyOnLoad(go);
			}
		}
		
		return m_instance;
	}
	
	/// <summary>
	/// Clears the static reference after destroying the object, so the next Instance() call finds
	/// or builds a fresh manager.
	/// </summary>
	public void Destroy()
	{
		EffectManager.Instance().Destroy();
		DamageNumberManager.Instance().Destroy();

		if (m_instance)
		{
			DestroyImmediate(m_instance.gameObject);
			m_instance = null;
		}
	}
	
	/// <summary>
	/// Leaves the camera null if no object carries the "UICamera" tag. Later calls retry the lookup
	/// only while it is still null.
	/// </summary>
	public bool Create()
	{
		if (m_uiCamera == null)
		{
			GameObject uiCameraObject = GameObject.FindGameObjectWithTag("UICamera");
			if (uiCameraObject != null)
			{
				m_uiCamera = uiCameraObject.GetComponent<Camera>();
			}
		}

		return true;
	}
	
	public void Loading()
	{
	}
	
	void Unloading()
	{

	}

	/// <summary>
	/// The platform-specific sign-out runs first. On iPhone or the Windows editor, the stored id,
	/// password and Facebook id are written back with account type NULL.
	/// </summary>
	public void Logout()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			((PlayGamesPlatform)Social.Active).SignOut();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsEditor)
		{
			string id = string.Empty;
			string password = string.Empty;
			string facebookId = string.Empty;




			// This is only a starting value; GetLocalInfo overwrites it through the ref argument.
			EUserAccountType accountType = EUserAccountType.GOOGLE;
			UserInfoManager.Instance().GetLocalInfo(ref id, ref password, ref facebookId, ref accountType);
			if (accountType == EUserAccountType.FACEBOOK)
			{
				Facebook.Unity.FB.LogOut();
			}

			UserInfoManager.Instance().SetLocalInfo(id, password, facebookId, EUserAccountType.NULL);
		}






		UserInfoManager.Instance().Logout();
		NetGateServer.Instance().Disconnect();
		NetGameServer.Instance().Disconnect();
		NetMsgServer.Instance().Disconnect();

		Unloading();

		UnitManager.Instance().Destroy();
		TableMgr.Instance().Destroy();
		ChangeStage(eStage.Title, false);
	}

	public void Disconnect()
	{
		UserInfoManager.Instance().Logout();
		NetGateServer.Instance().Disconnect();
		NetGameServer.Instance().Disconnect();
		NetMsgServer.Instance().Disconnect();

		Unloading();

		UnitManager.Instance().Destroy();
		TableMgr.Instance().Destroy();
		ChangeStage(eStage.Title, false);
	}
	
	/// <summary>
	/// Title, Lobby and Game each record the old id as previous before loading their scene. Loading
	/// and any other value leave both ids and the scene unchanged. The current stage object is
	/// destroyed in every case.
	/// </summary>
	public void ChangeStage(eStage stage, bool loading)
	{
		switch (stage)
		{
			case eStage.Loading:
			break;
			case eStage.Title:
				PrevStageID = CurrentStageID;
				CurrentStageID = stage;
				LoadingScene("SceneTitle", true);
			break;
			case eStage.Lobby:
				PrevStageID = CurrentStageID;
				CurrentStageID = stage;
				LoadingScene("SceneLobby", true);
			break;
			case eStage.Game:
				PrevStageID = CurrentStageID;

				CurrentStageID = stage;
				LoadingScene("SceneGame", true);
				break;
			default:
				break;
		}
		

		if ( CurrentStage != null)
		{
			CurrentStage.Destroy();
		}
		
	}
	
	public void LoadingScene(string sceneName, bool isAsync)
	{
		if (isAsync)
		{
			LoadingScene(sceneName);
		}
		else
		{
			LoadingScene(sceneName);
		}
	}
	
	/// <summary>
	/// Waits one frame, then polls the asynchronous load once per frame until it finishes.
	/// </summary>
	IEnumerator LoadingAsyncScene(string sceneName)
	{
		yield return null;
		
		AsyncOperation async = Application.LoadLevelAsync(sceneName);
		while (!async.isDone)
		{
			yield return null;
		}
	}
	
	void LoadingScene(string sceneName)
	{
		Application.LoadLevel(sceneName);
	}

	public bool isClickGui()
	{
		// This is a mask with only the "UI" layer's bit set; if that layer is index 5, the mask is
		// 1 << 5 = 32.
		int GuiLayerMask = 1 << LayerMask.NameToLayer("UI");
		if ( m_uiCamera != null)
		{
			Ray ray = m_uiCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// The ray starts at the mouse position through the UI camera and has no length limit,
			// so any collider on the UI layer counts as a GUI click.
			if ( Physics.Raycast(ray, out hit, Mathf.Infinity, GuiLayerMask) == true )
			{
				return true;
			}
		}

		return false;
	}
}
