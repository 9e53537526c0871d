/*
 * Floats a damage number above a unit and animates its position, scale and alpha over m_lifeTime
 * seconds, then deactivates itself so the same object can be played again. Play resets state, sets
 * the text, colour and critical marker, and activates the object. That activation triggers
 * OnEnable, which captures the unit's head position and resets the timer. LateUpdate samples three
 * curves at the normalised time each frame and maps the spawn point from the main camera's world
 * space into the UI camera's world space.
 */
using UnityEngine;

public class GuiDamageNumber : MonoBehaviour
{
    public void SetUnit(Unit unit)
    {
        m_unit = unit;
    }

    public bool isActive()
    {
        return gameObject.activeSelf;
    }
    
    void SetScale(float scale)
    {
        m_scale.Set(scale, scale, scale);
        gameObject.transform.localScale = m_scale;
    }

    
    void SetAlpha(float alpha)
    {
        m_label.alpha = alpha;
    }

    public bool Create()
    {
        Reset();

        m_label = gameObject.GetComponent<UILabel>();

        return true;
    }

    public void Destroy()
    {
        Object.DestroyImmediate(gameObject);
    }

    public void Reset()
    {
        m_unit = null;
        m_currentTime = 0.0f;
        // Reset clears the unit and timer and hides the critical sprite.
        m_criticalSprite.SetActive(false);
    }

	public void OnEnable()
    {
        if (m_label == null)
        {
            m_label = gameObject.GetComponent<UILabel>();
        }

        if (m_uiCamera == null)
        {
            GameObject uiCamObj = GameObject.FindGameObjectWithTag("UICamera");
            if (uiCamObj != null)
            {
                m_uiCamera = uiCamObj.GetComponent< Camera >();
            }
        }

        m_currentTime = 0.0f;

        // The spawn point is taken once, at enable time. Later movement of the unit does not move
        // the number.
        if (m_unit != null)
        {
            m_spawnPos = m_unit.TmHead.position;
        }

        SetPos(0.0f);
        SetScale(1.0f);
        SetAlpha(1.0f);
    }

	public void OnDisable()
    {

    }

    public void Play(Unit unit, int damage, bool critical)
    {
        Reset();
        // m_unit must be set before SetActive below, because OnEnable reads it to capture the
        // spawn position.
        m_unit = unit;
        
        gameObject.SetActive(true);

        if (m_label == null)
        {
            m_label = gameObject.GetComponent<UILabel>();
        }

        m_label.text = damage.ToString();
        // Critical hits turn the number red and show the extra sprite. Normal hits are white with
        // the sprite hidden.
        if (critical)
        {
            m_label.color = Color.red;
            m_criticalSprite.SetActive(true);
        }
        else
        {
            m_label.color = Color.white;
            m_criticalSprite.SetActive(false);
        }
    }

    public void Stop()
    {
        Reset();
		gameObject.SetActive(false);
    }

    void SetPos(float offsetY)
    {
        m_viewPos = m_spawnPos;
        m_viewPos.y += offsetY;

        // The world point is projected to main-camera viewport coordinates (0 to 1) and then
        // unprojected through the UI camera. This places the label over the unit on the UI layer,
        // with z flattened to 0.
        m_viewPos = Camera.main.WorldToViewportPoint(m_viewPos);

        m_viewPos = m_uiCamera.ViewportToWorldPoint(m_viewPos);
        m_viewPos.z = 0.0f;

        gameObject.transform.position = m_viewPos;
    }

    public void LateUpdate()
    {
        // Once time passes the lifetime (2.13 s by default), the object hides itself and stops
        // updating.
        if (m_currentTime > m_lifeTime)
        {
            gameObject.SetActive(false);
            return;
        }
        
        // Curves are sampled at t = currentTime / lifeTime. For example, at 1.065 s with a 2.13 s
        // lifetime, every curve is read at 0.5. The position curve's value is added to y as a
        // world-space offset.
        float posRatio = m_animPos.Evaluate(m_currentTime / m_lifeTime);
        float scaleRatio = m_animScale.Evaluate(m_currentTime / m_lifeTime);
        float alphaRatio = m_animAlpha.Evaluate(m_currentTime / m_lifeTime);

        SetPos(posRatio);
        SetScale(scaleRatio);
        SetAlpha(alphaRatio);

        // Time advances after sampling, so the first frame samples the curves at t = 0.
        m_currentTime += Time.deltaTime;
    }

    private Unit m_unit = null;

    private UILabel m_label;
    private float m_currentTime = 0;

    private Camera m_uiCamera;

    [SerializeField]
    private GameObject m_criticalSprite;

    [SerializeField]
    private AnimationCurve m_animPos;
    [SerializeField]
    private AnimationCurve m_animScale;
    [SerializeField]
    private AnimationCurve m_animAlpha;
    
    [SerializeField]
    private float m_lifeTime = 2.13f;

    private Vector3 m_viewPos = Vector3.zero;

    private Vector3 m_pos = Vector3.zero;
    private Vector3 m_scale = Vector3.one;
    private Vector3 m_spawnPos = Vector3.zero;

    
}
