/*
 * Shows one pooled background overlay at a time by fading its material alpha in, holding it, then
 * fading it out. Create makes one hidden child object per table row. Play picks a row by its
 * Index, activates that row's object and caches its renderer. Update then steps a FadeIn, Stay and
 * FadeOut state machine once per frame. All three phases share m_curColor and the elapsed-time
 * counters, which Clear and Stop reset, and a Play call is ignored while another overlay is
 * active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BgColorManager : MonoBehaviour
{
    /// <summary>
    /// One entry per table row, filled by Create and emptied by Destroy; FindColor searches it in
    /// order.
    /// </summary>
    List<BgColor> m_bgColorList = new List<BgColor>();

    /// <summary>
    /// Fade durations in seconds; with a target alpha of 1 and 0.3 seconds, alpha changes by about
    /// 3.33 per second.
    /// </summary>
    private float m_fadeInSecond = 0.3f;
    private float m_fadeOutSecond = 0.3f;
    /// <summary>
    /// Only the alpha of this color is read, as the peak alpha of the fade.
    /// </summary>
    private Color m_color = Color.white;

    /// <summary>
    /// Set by Play and cleared by Stop; while it is true, further Play calls return at once.
    /// </summary>
    private bool m_active = false;
    private BgColor m_curbgColor = null;

    /// <summary>
    /// Seconds spent in the Stay phase; Stop resets it, Clear does not.
    /// </summary>
    private float m_processTime = 0.0f;
    /// <summary>
    /// Written to the material's "_Color" on each fade frame; only its alpha changes, so its rgb
    /// stays white.
    /// </summary>
    private Color m_curColor = Color.white;

    private MeshRenderer m_renderer;
    private Material m_mat;

    private float m_curFadeInSecond = 0.0f;
    private float m_curFadeOutSecond = 0.0f;

    private BgColor.State m_state = BgColor.State.FadeIn;

    private static BgColorManager m_instance = null;

    /// <summary>
    /// Returns the cached instance, else the first one found in the scene, else a new object
    /// carrying the component that is kept across scene loads.
    /// </summary>
    public static BgColorManager Instance()
    {
        if (m_instance == null)
        {
            m_instance = GameObject.FindObjectOfType<BgColorManager>();

            if (m_instance == null)
            {
                GameObject obj = new GameObject("BgColorManager");
                m_instance = obj.AddComponent<BgColorManager>();
                DontDestroyOnLoad(obj);
            }
        }
        return m_instance;
    }

    /// <summary>
    /// Rewinds the state machine to the start of fade-in at zero alpha.
    /// </summary>
    void Clear()
    {
        m_state = BgColor.State.FadeIn;
        m_curFadeInSecond = 0.0f;
        m_curFadeOutSecond = 0.0f;
        m_curColor.a = 0.0f;
    }

    /// <summary>
    /// Loads each row's prefab by its Path, parents it under this object and hides it until Play
    /// selects it; the result is always true.
    /// </summary>
    public bool Create()
    {
        List<TableBgColor.Param> list = TableMgr.Instance().m_tableBgColor.m_list;
        for(int i=0; i<list.Count; i++)
        {
            TableBgColor.Param param = list[i];

            GameObject obj = GameObject.Instantiate(AssetBundleManager.Instance().Load(param.Path, typeof(GameObject))) as GameObject;
            obj.transform.parent = gameObject.transform;
            obj.SetActive(false);

            BgColor bgColor = new BgColor();
            bgColor.m_tblBgColor = param;
            bgColor.m_bgColor = obj;
            m_bgColorList.Add(bgColor);
        }
        return true;
    }
    /// <summary>
    /// Entries whose object is already gone skip destruction but still have their references
    /// cleared before the list is emptied.
    /// </summary>
    public void Destroy()
    {
        foreach (BgColor bgColor in m_bgColorList)
        {
            if (bgColor.m_bgColor != null)
                DestroyImmediate(bgColor.m_bgColor);

            bgColor.m_tblBgColor = null;
            bgColor.m_bgColor = null;
        }
        m_bgColorList.Clear();
    }

    void Update()
    {
        // Nothing runs until Play selects an entry; Stop sets this back to null, which ends the
        // updates.
        if (m_curbgColor == null)
            return;

        if (m_state == BgColor.State.FadeIn)
        {
            ProcessFadeIn();
        }
        else if (m_state == BgColor.State.Stay)
        {
            ProcessStay();
        }
        else if (m_state == BgColor.State.FadeOut)
        {
            ProcessFadeOut();
        }
    }

    /// <summary>
    /// Alpha rises at m_color.a / m_fadeInSecond per second; e.g. with target 1, 0.3 s and 0.1 s
    /// frames it reads 0.333, 0.667, then overshoots and is clamped to 1, which switches to Stay.
    /// </summary>
    void ProcessFadeIn()
    {
        m_mat = m_renderer.material;

        if (m_curFadeInSecond < m_fadeInSecond)
        {
            if (m_curColor.a < m_color.a)
            {
                m_curColor.a += ((m_color.a / m_fadeInSecond) * Time.deltaTime);

                if (m_curColor.a > m_color.a)
                {
                    m_curColor.a = m_color.a;
                    m_state = BgColor.State.Stay;
                }
            }
            else
            {
                m_curColor.a = m_color.a;
                m_state = BgColor.State.Stay;
            }
            m_mat.SetColor("_Color", m_curColor);
            m_mat.SetFloat("_Emis", 0.0f);

            // The timer also caps the phase: if it reaches m_fadeInSecond before alpha hits the
            // target, the else branch moves on to Stay anyway.
            m_curFadeInSecond += Time.deltaTime;
        }
        else
        {
            // The fade time ran out just short of the target alpha.
            m_state = BgColor.State.Stay;
        }
    }
    /// <summary>
    /// Stays until a full second has built up, and the check comes before the increment, so the
    /// hold lasts one frame past the one-second mark.
    /// </summary>
    void ProcessStay()
    {
        if (m_processTime >= 1.0f)
        {
            m_state = BgColor.State.FadeOut;
        }
        m_processTime += Time.deltaTime;
    }
    /// <summary>
    /// Mirrors fade-in, lowering alpha by m_color.a / m_fadeOutSecond per second; reaching zero or
    /// running out of time calls Stop, which hides the object.
    /// </summary>
    void ProcessFadeOut()
    {
        m_mat = m_renderer.material;

        if (m_curFadeOutSecond < m_fadeOutSecond)
        {
            if (m_curColor.a > 0.0f)
            {
                m_curColor.a -= ((m_color.a / m_fadeOutSecond) * Time.deltaTime);

                if (m_curColor.a < 0.0f)
                {
                    m_curColor.a = 0.0f;
                    Stop();
                }
            }
            else
            {
                m_curColor.a = 0.0f;
                Stop();
            }
            m_mat.SetColor("_Color", m_curColor);
            m_mat.SetFloat("_Emis", 0.0f);

            m_curFadeOutSecond += Time.deltaTime;
        }
        else
        {
            // The fade time ran out just above zero alpha.
            Stop();
        }
    }

    public void Play(int id)
    {
        if (m_active == true)
            return;

        // Clear runs before the lookup, so an unknown id still resets the fade state but leaves
        // m_active false and shows nothing.
        Clear();

        m_curbgColor = FindColor(id);
        if(m_curbgColor != null)
        {
            m_active = true;

            m_curbgColor.m_bgColor.SetActive(true);
            // Both fade phases use this renderer, so the row's prefab must carry a MeshRenderer.
            m_renderer = m_curbgColor.m_bgColor.GetComponent<MeshRenderer>();
            m_mat = m_renderer.material;
        }
    }
    /// <summary>
    /// Hides the current object, clears the selection so that Update stops, and resets the stay
    /// timer; with nothing selected it only resets the flags.
    /// </summary>
    public void Stop()
    {
        if (m_curbgColor != null)
            m_curbgColor.m_bgColor.SetActive(false);

        m_active = false;
        m_curbgColor = null;
        m_processTime = 0.0f;
    }

    /// <summary>
    /// Returns the first entry whose table row Index equals id, or null when no row matches.
    /// </summary>
    BgColor FindColor(int id)
    {
        foreach(BgColor bgColor in m_bgColorList)
        {
            if (bgColor.m_tblBgColor.Index == id)
                return bgColor;
        }
        return null;
    }
}
