/*
 * Flashes a renderer by raising the material's "_Emis" value to m_Emis over m_FadeInSecond,
 * holding it for m_staySecond, then lowering it over m_FadeOutSecond. The component then disables
 * itself. Enabling or disabling it calls Reset, which finds the model and renderer, writes the
 * flash color with zero emission and zeroes the counters, so each re-enable plays the flash again.
 * LateUpdate does nothing unless both a model and a renderer were found.
 */
using System;
using UnityEngine;

public class ObjFlashEffect : MonoBehaviour
{
    [SerializeField]
    float m_staySecond = 0.0f;
    float m_stayCurrentSecond = 0.0f;

    float m_CurrentFadeInSecond = 0.0f;
    float m_CurrentFadeOutSecond = 0.0f;

    [SerializeField]
    [Range(0, 1f)]
    float m_Emis = 0.0f;
    [SerializeField]
    [Range(0, 1f)]
    float m_CurrentEmis = 0.0f;

    MeshRenderer m_Renderer;

    [SerializeField]
    SkeletonAnimation m_model;

    Material m_Mat;

    [SerializeField]
    Color m_FlashColor = Color.white;

    [SerializeField]
    float m_FadeInSecond = 0.1f;
    [SerializeField]
    float m_FadeOutSecond = 0.1f;

    public void SetEmis(float value)
    {
        m_Emis = value;
    }

    /// <summary>
    /// Prefers the parent Unit's model, then a SkeletonAnimation on this object, and looks the
    /// renderer up only once; it reads transform.parent, so the object needs a parent.
    /// </summary>
    public void Reset()
    {
        Unit parent = transform.parent.GetComponent<Unit>();
        if (parent)
            m_model = parent.GetModel();

        if (m_model == null)
            m_model = gameObject.GetComponent<SkeletonAnimation>();
        if (m_model == null)
            return;

        if (m_Renderer == null)
            m_Renderer = gameObject.GetComponent<MeshRenderer>();
        if (m_Renderer == null)
            return;

        m_Mat = m_Renderer.material;
        m_Mat.SetColor("_Color", m_FlashColor);
        m_Mat.SetFloat("_Emis", 0.0f);

        m_stayCurrentSecond = 0.0f;
        m_CurrentEmis = 0;
        m_CurrentFadeInSecond = 0.0f;
        m_CurrentFadeOutSecond = 0.0f;
    }
    void OnEnable()
    {
        Reset();
    }
    void OnDisable()
    {
        Reset();
    }

	void LateUpdate ()
    {
        if (m_model == null)
            return;
        if (m_Renderer == null)
            return;

        m_Mat = m_Renderer.material;

        // Each phase writes the current value before changing it, so the material lags the counter
        // by one frame.
        if (m_CurrentFadeInSecond < m_FadeInSecond)
        {
            m_Mat.SetColor("_Color", m_FlashColor);
            m_Mat.SetFloat("_Emis", m_CurrentEmis);
            
            if (m_CurrentEmis < m_Emis)
            {
                // With m_Emis 1, a 0.1 s fade-in and 0.05 s frames, the two fade-in frames write 0
                // and 0.5, and 1.0 reaches the material on the first stay frame.
                m_CurrentEmis += ((m_Emis / m_FadeInSecond) * Time.deltaTime);

                if (m_CurrentEmis > m_Emis)
                {
                    m_CurrentEmis = m_Emis;
                }
            }
            else
            {
                m_CurrentEmis = m_Emis;
            }

            m_CurrentFadeInSecond += Time.deltaTime;
        }
        else
        {
            if (m_stayCurrentSecond < m_staySecond)
            {
                m_Mat.SetColor("_Color", m_FlashColor);
                m_Mat.SetFloat("_Emis", m_CurrentEmis);
                // Holds the full value for the whole stay phase.
                m_CurrentEmis = m_Emis;
                m_stayCurrentSecond += Time.deltaTime;
            }
            else
            {
                if (m_CurrentFadeOutSecond < m_FadeOutSecond)
                {
                    m_Mat.SetColor("_Color", m_FlashColor);
                    m_Mat.SetFloat("_Emis", m_CurrentEmis);
                    m_CurrentEmis -= ((m_Emis / m_FadeOutSecond) * Time.deltaTime);
                    if (m_CurrentEmis < 0.0f)
                    {
                        m_CurrentEmis = 0.0f;
                    }
                }
                else
                {
                    // The final frame writes exactly zero, then disabling stops LateUpdate until
                    // the component is enabled again.
                    m_CurrentEmis = 0.0f;
                    m_Mat.SetColor("_Color", m_FlashColor);
                    m_Mat.SetFloat("_Emis", m_CurrentEmis);
                    enabled = false;
                }

                m_CurrentFadeOutSecond += Time.deltaTime;
            }
        }
	}
}
