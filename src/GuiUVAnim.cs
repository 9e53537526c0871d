/*
 * Scrolls a UITexture's UV rectangle at the serialized X and Y speeds. Start caches the component
 * and seeds the offset, and Update accumulates the offset each frame and writes it back.
 */
using UnityEngine;

public class GuiUVAnim : MonoBehaviour
{

    [SerializeField]
    private float m_SpeedX = 0;
    [SerializeField]
    private float m_SpeedY = 0;

    Vector2 m_Offset;

    UITexture m_uiTexture;

    Rect m_Rect;

    // Use this for initialization
    void Start()
    {
        m_uiTexture = gameObject.GetComponent<UITexture>();
        if (!m_uiTexture)
        {
            return;
        }

        m_Offset.x = m_uiTexture.uvRect.x;
        m_Offset.y = m_uiTexture.uvRect.y;
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_uiTexture)
        {
            return;
        }

        // Offsets wrap by one unit per frame: 0.98 plus 0.5 × 0.1 gives 1.03, which becomes 0.03.
        m_Offset.x += m_SpeedX * Time.deltaTime;
        m_Offset.y += m_SpeedY * Time.deltaTime;

        if (m_Offset.x > 1.0f)
        {
            m_Offset.x = m_Offset.x - 1.0f;
        }
        else if (m_Offset.x < -1.0f)
        {
            m_Offset.x = m_Offset.x + 1.0f;
        }

        if (m_Offset.y > 1.0f)
        {
            m_Offset.y = m_Offset.y - 1.0f;
        }
        else if (m_Offset.y < -1.0f)
        {
            m_Offset.y = m_Offset.y + 1.0f;
        }

        // uvRect is a struct property, so it is copied, changed and assigned back, and its width
        // and height keep their values.
        m_Rect = m_uiTexture.uvRect;
        m_Rect.x = m_Offset.x;
        m_Rect.y = m_Offset.y;
        m_uiTexture.uvRect = m_Rect;
    } // update

}; // GuiUVAnim
