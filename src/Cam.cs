/*
 * Shakes the main camera around a saved rest position for the lifetime set in a camera-effect
 * table row. SetCamFx saves the rest position and the effect. Process, which its owner must call
 * every frame, moves the camera by a random offset and restores the rest position once the
 * lifetime has passed. Stop restores it at once.
 */
using UnityEngine;

public class Cam {

	private TableCameraFx.Param m_dataCamFx = null;
	private float m_radiusMin = 0f;
	private float m_rotate = 0f;
	private float m_rotateDeltaMin = 0f;
	private float m_rotateDeltaMax;
	private Vector3 m_offset = Vector3.zero;
	private Vector3 m_pos;
	private float m_processTime = 0f;
	public void SetCamFx(TableCameraFx.Param dataCamFx) {
		Clear();
		m_dataCamFx = dataCamFx;
		m_rotate = 0f;
		// Each frame the angle advances by a random step of a quarter to half a turn, so
		// successive offsets swing roughly to opposite sides.
		m_rotateDeltaMin = Mathf.PI / 2f;
		m_rotateDeltaMax = Mathf.PI;
		float radius = Random.Range(m_radiusMin, m_dataCamFx.RadiusMax);
		m_offset.x = radius * Mathf.Cos(m_rotate);
		m_offset.y = radius * Mathf.Sin(m_rotate);
		m_offset.z = 0f;
	}
	void Clear() {
		// A shake still running is undone first, so the rest position never takes its offset.
		if (m_dataCamFx != null) {
			Camera.main.transform.position = m_pos;
		}
		m_dataCamFx = null;
		m_processTime = 0f;
		m_pos = Camera.main.transform.position;
	}
	public void Stop() {
		Clear();
	}
	public void Create() {
	}
	public void Process() {
        if( Time.timeScale == 0 )
        {
		    return;
        }
		if (m_dataCamFx == null)
		{
			return;
		}
		if (m_dataCamFx.LifeTime <= m_processTime)
		{
			// Clear puts the camera back at its rest position.
			Clear();
			return;
		}
		float radius = Random.Range(m_radiusMin, m_dataCamFx.RadiusMax);
		float delta = Random.Range(m_rotateDeltaMin, m_rotateDeltaMax);
		m_rotate += delta;
		switch (m_dataCamFx.Direction)
		{
		case eCamFxShakeDirection.CamFxShakeDirection_H:
			m_offset.x = radius * Mathf.Cos(m_rotate);
			m_offset.y = 0f;
			m_offset.z = 0f;
			break;
		case eCamFxShakeDirection.CamFxShakeDirection_Y:
			m_offset.x = 0f;
			m_offset.y = radius * Mathf.Sin(m_rotate);
			m_offset.z = 0f;
			break;
		default:
			m_offset.x = radius * Mathf.Cos(m_rotate);
			m_offset.y = radius * Mathf.Sin(m_rotate);
			m_offset.z = 0f;
			break;
		}
		Camera.main.transform.position = m_pos + m_offset;
		// Time is counted only on frames that run, because frames with timeScale 0 return early
		// above, so a pause stretches the shake rather than ending it.
		m_processTime += Time.deltaTime;
	}
}
