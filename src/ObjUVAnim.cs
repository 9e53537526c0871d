/*
 * Scrolls the renderer's main texture by adding speed times scale each frame to its offset,
 * wrapping each component into -1 to 1.
 */
using UnityEngine;

public class ObjUVAnim : MonoBehaviour {

    public float m_SpeedX = 0;
    public float m_SpeedY = 0;

    private Vector2 m_Offset;

    private Material m_mat;
    private float m_speedScale = 1;

    /// <summary>
    /// Multiplies both speeds; 0 pauses scrolling.
    /// </summary>
    public void SetSpeedScale(float value)
    {
        m_speedScale = value;
    }

    void Start()
    {
        // Renderer.material gives this object its own material instance, so shared materials
        // elsewhere do not scroll.
        m_mat = GetComponent<Renderer>().material;
        m_Offset = m_mat.GetTextureOffset("_MainTex");
    }

    // Update is called once per frame
    void Update()
    {
        m_Offset.x += m_SpeedX * m_speedScale * Time.deltaTime;
        m_Offset.y += m_SpeedY * m_speedScale * Time.deltaTime;
        // Wrapping by one whole tile keeps the image seamless, e.g. 1.02 becomes 0.02.
        if (m_Offset.x > 1)
        {
            m_Offset.x = m_Offset.x - 1;
        }
        else if (m_Offset.x < -1)
        {
            m_Offset.x = m_Offset.x + 1;
        }

        if (m_Offset.y > 1)
        {
            m_Offset.y = m_Offset.y - 1;
        }
        else if (m_Offset.y < -1)
        {
            m_Offset.y = m_Offset.y + 1;
        }
        m_mat.SetTextureOffset("_MainTex", m_Offset);
    }
}
