/*
 * Keeps one shared T per type. Instance reuses a scene object of type T or creates a persistent
 * GameObject holding one. Destroy removes it, so the next access rebuilds it.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour {
	private static T m_instance;
	public static T Instance {
		get {
			if (m_instance == null) {
				m_instance = GameObject.FindObjectOfType (typeof(T)) as T;
				if (m_instance == null) {
					GameObject obj = new GameObject();
					obj.name = typeof(T).ToString();
					m_instance = obj.AddComponent<T>();
					DontDestroyOnLoad(obj);
				}
			}
			return m_instance;
		}
	}
	
	public virtual bool Create(){
		return true;
	}
	
	public virtual void Destroy(){
		if(m_instance) {  
            DestroyImmediate(m_instance.gameObject);
			m_instance = null;
		}
	}	
}
