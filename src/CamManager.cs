/*
 * A persistent singleton that looks up camera-shake effects by id and drives its single Cam from
 * Update every frame.
 */
using UnityEngine;

public class CamManager : MonoBehaviour {

	private static CamManager m_instance = null;
	public static CamManager Instance() {
		if( m_instance == null ) {
			m_instance = FindObjectOfType<CamManager>();
			if( m_instance == null ) {
				GameObject obj = new GameObject( "CamManager" );
				m_instance = obj.AddComponent< CamManager >();
				DontDestroyOnLoad( obj );
			}
		}
		return m_instance;
	}
	public bool Create() {
		return true;
	}
	public void Destroy() {
		if( m_instance ) {
			DestroyImmediate( m_instance.gameObject );
			m_instance = null;
		}
	}
	private Cam m_cam = new Cam();
	public void PlayCamFx(int id) {
		TableCameraFx.Param dataCamFx = TableMgr.Instance().m_tableCameraFx.FindCamFx(id);
		// An unknown id is ignored and any running shake goes on. A known id replaces the current
		// shake, restoring the rest position first.
		if (dataCamFx != null){
			m_cam.SetCamFx(dataCamFx);
		}
	}
	public void Stop() {
		m_cam.Stop();
	}
	void Update() {
		m_cam.Process();
	}
}
