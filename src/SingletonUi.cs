/*
 * Gives each UI panel type T one shared instance under the scene's UICamera, which must exist.
 * Instance reuses a direct child named after T or builds one from the Gui/ prefab of that name,
 * left inactive until opened. Destroy clears it for a rebuild.
 */
using UnityEngine;

public class SingletonUi<T> : MonoBehaviour where T : MonoBehaviour {
	private static T m_instance;
	public static T Instance {
		get {
			if(m_instance == null) {
				UICamera uiCam = GameObject.FindObjectOfType (typeof(UICamera)) as UICamera;
				Transform trans = uiCam.transform.Find(typeof(T).Name);
				if(trans != null) {
					m_instance = trans.GetComponent<T>();
				}
				
				if(m_instance == null) {
					
					GameObject obj = AssetBundleManager.Instance().Load("Gui/"+typeof(T).Name, typeof(GameObject)) as GameObject;
					obj = Instantiate(obj) as GameObject;				
					// Removing (Clone) lets the next Find by type name match this object.
					obj.name = obj.name.Replace("(Clone)", string.Empty);
					obj.transform.parent = uiCam.transform;
					obj.transform.localPosition = Vector3.zero;
					obj.transform.localRotation = Quaternion.identity;
					obj.transform.localScale = Vector3.one;
					m_instance = obj.GetComponent<T>();
					obj.SetActive(false);
				}
			}
			return m_instance;
		}
	}

	public void Destroy() {
		if(m_instance) {  
            DestroyImmediate(m_instance.gameObject);
			m_instance = null;
		}
	}	
	
	public bool IsOpen() {
		return gameObject.activeSelf;
	}
}
