// Stands in for the FXMaker effect scripts (Nc*): they keep the values the effect code reads and
// sets; no curve, trail or particle is drawn.
using System.Collections.Generic;
using UnityEngine;

public class NcCurveAnimation : MonoBehaviour {
	public class NcInfoCurve { public float m_fValueScale = 1f; }
	public float m_fDurationTime;
	public List<NcInfoCurve> m_CurveInfoList = new List<NcInfoCurve>();
	bool m_bStarted;
	void Start() { m_bStarted = true; }
	public int GetCurveInfoCount() => m_CurveInfoList.Count;
	public NcInfoCurve GetCurveInfo(int nIndex) => nIndex < m_CurveInfoList.Count ? m_CurveInfoList[nIndex] : null;
	public bool IsStartAnimation() => m_bStarted;
	public void ResetAnimation() { m_bStarted = true; } // plays again from the start
}
public class NcTrailTexture : MonoBehaviour {
	public bool m_flipHorizontal;
	public bool m_bEmit = true;
	public void Clear() {} // no trail points are kept, so there is nothing to clear
	public void SetEmit(bool bEmit) { m_bEmit = bEmit; }
}
public class NcAttachPrefab : MonoBehaviour {
	public bool m_bEnable = true;
	public void SetEnable(bool bEnable) { m_bEnable = bEnable; }
}
public class NcParticleSystem : MonoBehaviour {} // only looked up by type
