/*
 * Spins the object about its local axes at a set number of degrees per second. Start captures its
 * starting orientation, and each frame Update adds to that and rebuilds the local rotation from
 * it.
 */
using UnityEngine;

public class ObjRotate : MonoBehaviour {

    [SerializeField] float m_speedX = 0;
    [SerializeField] float m_speedY = 0;
    [SerializeField] float m_speedZ = 0;


    /// <summary>
    /// Accumulated Euler angles in degrees, seeded in Start so spinning continues from the placed
    /// orientation.
    /// </summary>
    Vector3 m_offset = Vector3.zero;
    // Use this for initialization
    void Start()
    {
        m_offset.x = this.gameObject.transform.localEulerAngles.x;
        m_offset.y = this.gameObject.transform.localEulerAngles.y;
        m_offset.z = this.gameObject.transform.localEulerAngles.z;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_speedX > 0)
        {
            m_offset.x += m_speedX * Time.deltaTime;
        }
        if (m_speedY > 0)
        {
            m_offset.y += m_speedY * Time.deltaTime;
        }
        if (m_speedZ > 0)
        {
            m_offset.z += m_speedZ * Time.deltaTime;
        }
        // Only positive speeds advance; if all are zero or negative the transform is never
        // touched.
        if (m_speedX > 0 || m_speedY > 0 || m_speedZ > 0)
        {
            this.gameObject.transform.localRotation = Quaternion.Euler(m_offset.x, m_offset.y, m_offset.z);
        }
    }
}
