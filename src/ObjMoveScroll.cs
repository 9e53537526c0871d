/*
 * Scrolls this object left at a constant speed and wraps it back to the right marker when it
 * passes the left one. Start records the start position and turns m_SpeedX, in marker spans per
 * second, into world units per second; SetSpeedScale multiplies that speed at run time.
 */
using UnityEngine;

public class ObjMoveScroll : MonoBehaviour
{
    [SerializeField]
    float m_SpeedX = 0.0f;

    float m_Distance = 0.0f;
    float m_Speed = 0.0f;

    [SerializeField]
    private GameObject m_ScrollLeft;
    [SerializeField]
    private GameObject m_ScrollRight;

    Vector3 m_Offset = Vector3.zero;

    private float m_speedScale = 1.0f;
    public void SetSpeedScale(float value)
    {
        m_speedScale = value;
    }

    void Start()
    {
        m_Offset = transform.position;
        m_Distance = Mathf.Abs(m_ScrollLeft.transform.position.x - m_ScrollRight.transform.position.x);
        // Equals distance times m_SpeedX: markers 10 apart with m_SpeedX 0.5 give 5 units per
        // second, and m_SpeedX 0 divides by infinity to give 0.
        m_Speed = m_Distance / (1.0f / m_SpeedX);
    }

    void Update ()
    {
        m_Offset.x -= m_Speed * m_speedScale * Time.deltaTime;
        if (m_Offset.x < m_ScrollLeft.transform.position.x)
        {
            // The overshoot carries over so the motion stays continuous: with left at -5 and right
            // at 5, an offset of -5.3 becomes 4.7.
            m_Offset.x = m_ScrollRight.transform.position.x
                                        - (m_ScrollLeft.transform.position.x - m_Offset.x);
        }
        transform.position = m_Offset;
    }
}
