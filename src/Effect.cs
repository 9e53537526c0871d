/*
 * Drives one pooled visual effect. Create stores its table row and hooks Spine animation
 * callbacks. Play places the effect at an attach transform, rescans its curve, trail,
 * attach-prefab and particle components, activates it, starts the "animation" track and mirrors it
 * to the owner's facing. Update counts time and returns the effect to EffectManager through Stop
 * once the table LifeTime or the longest curve duration has passed; a finished non-looping Spine
 * track also calls Stop. Trigger stays are passed on to a linked projectile.
 */
using UnityEngine;
using Spine;

public class Effect : MonoBehaviour
{
    TableEffect.Param m_dataEffect;
    SkeletonAnimation m_model = null;

    NcCurveAnimation[] m_childCurveAnim = null;
    NcTrailTexture[] m_childTrailTex = null;

    Unit m_ownerUnit = null;
    Transform m_tmAttach = null;

    /// <summary>
    /// Longest NcCurveAnimation duration on this object and its children; zero means no curve
    /// limit, so only LifeTime ends the effect.
    /// </summary>
    float m_maxDuractionTime = 0.0f;
    float m_processTime = 0.0f;

    bool m_trail = false;
    /// <summary>
    /// Taken from the last non-null curve info on the root curve animation.
    /// </summary>
    float m_fValueScale = 0;

    bool m_particle = false;

    ParticleEmitter m_pEmitter = null;

    Projectile m_projectile = null;
    /// <summary>
    /// Write-only; when set, 2D trigger stays are forwarded to this projectile, and Reset clears
    /// it.
    /// </summary>
    public Projectile Projectile
    {
        set
        {
            m_projectile = value;
        }
    }

    /// <summary>
    /// Uses activeSelf, so an effect whose own flag is on counts as active even under an inactive
    /// parent.
    /// </summary>
    public bool IsActive()
    {
        if(gameObject == null)
        {
            return false;
        }
        return gameObject.activeSelf;
    }

    public TableEffect.Param GetDataEffect()
    {
        return m_dataEffect;
    }

    /// <summary>
    /// Hides the object, puts it at the origin with identity rotation and unit scale, and clears
    /// the timers and projectile link; the manager calls it both when handing an effect out and
    /// when taking it back.
    /// </summary>
    public void Reset()
    {
        gameObject.SetActive(false);

        gameObject.transform.position = Vector3.zero;
        gameObject.transform.localRotation = Quaternion.identity;
        gameObject.transform.localScale = Vector3.one;

        m_maxDuractionTime = 0.0f;
        m_processTime = 0.0f;

        m_projectile = null;
    }

    /// <summary>
    /// Spine delegates are hooked only when a SkeletonAnimation exists; the result is always true.
    /// </summary>
    public bool Create(TableEffect.Param dataEffect)
    {
        Reset();

        m_dataEffect = dataEffect;

        m_model = gameObject.GetComponent<SkeletonAnimation>();

        if (m_model != null)
        {
            m_model.state.Start += new Spine.AnimationState.StartEndDelegate(OnAnimationStart);
            m_model.state.End += new Spine.AnimationState.StartEndDelegate(OnAnimationEnd);
            m_model.state.Complete += new Spine.AnimationState.CompleteDelegate(OnAnimationComplete);
            m_model.state.Event += new Spine.AnimationState.EventDelegate(OnAnimationEvent);
        }
        return true;
    }

    /// <summary>
    /// The longest duration wins: a root curve of 0.5 with children at 0.8 and 0.3 gives 0.8, and
    /// GetComponentsInChildren also returns the root component itself.
    /// </summary>
    public void ResetAnimation()
    {
        NcCurveAnimation ncCurveAnim = gameObject.GetComponent<NcCurveAnimation>();
        if (ncCurveAnim != null)
        {
            m_maxDuractionTime = ncCurveAnim.m_fDurationTime;
            for (int i = 0; i < ncCurveAnim.GetCurveInfoCount(); i++)
            {
                NcCurveAnimation.NcInfoCurve curveInfo = ncCurveAnim.GetCurveInfo(i);
                if (curveInfo != null)
                {
                    m_fValueScale = curveInfo.m_fValueScale;
                }
            }
        }

        // Child curve components are cached after the first scan, while trails and attach prefabs
        // are found again on every call.
        if (m_childCurveAnim == null)
        {
            m_childCurveAnim = gameObject.GetComponentsInChildren<NcCurveAnimation>();
        }

        foreach (NcCurveAnimation items in m_childCurveAnim)
        {
            if (items.m_fDurationTime > m_maxDuractionTime)
            {
                m_maxDuractionTime = items.m_fDurationTime;
            }
        }


        // Only animations that have already started are rewound.
        if (ncCurveAnim != null && ncCurveAnim.IsStartAnimation())
        {
            ncCurveAnim.ResetAnimation();
        }

        foreach (NcCurveAnimation items in m_childCurveAnim)
        {
            if (items.IsStartAnimation())
            {
                items.ResetAnimation();
            }
        }

        // Trails are cleared and set emitting again so that no streak from a previous play carries
        // over.
        m_childTrailTex = gameObject.GetComponentsInChildren<NcTrailTexture>();

        foreach (NcTrailTexture items in m_childTrailTex)
        {
            items.Clear();
            items.SetEmit(true);
        }

        if(m_childTrailTex.Length > 0)
        {
            m_trail = true;
        }
        else
        {
            m_trail = false;
        }

        NcAttachPrefab[] attachItems = gameObject.GetComponentsInChildren<NcAttachPrefab>();

        foreach (NcAttachPrefab items in attachItems)
        {
            items.enabled = true;
            items.SetEnable(true);
        }


        m_pEmitter = gameObject.GetComponent<ParticleEmitter>();

        // Any NcParticleSystem sets m_particle, and RefreshDirection then leaves the scale
        // unflipped.
        NcParticleSystem[] ncParticleSystem = gameObject.GetComponentsInChildren<NcParticleSystem>();

        if(ncParticleSystem.Length > 0)
        {
            m_particle = true;
        }
        else
        {
            m_particle = false;
        }
    }

    public void Destroy()
    {
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Stop hides the object through the manager, which ends Update. LifeTime is tested strictly
    /// and before the increment, so with LifeTime 1.0 and 0.25 s frames the effect stops on the
    /// frame where the counter already reads 1.25.
    /// </summary>
    void Update()
    {
        if (m_dataEffect.LifeTime < m_processTime)
        {
            Stop();
        }

        if (m_maxDuractionTime > 0.0f)
        {
            if (m_maxDuractionTime <= m_processTime)
            {
                Stop();
            }
        }

        m_processTime += Time.deltaTime;
    }

    public void Play(Unit ownerUnit, Transform tmAttach)
    {
        // The timer resets before the null check, so a null attach point leaves the effect hidden
        // and unplaced.
        m_processTime = 0.0f;

        if (tmAttach == null)
            return;

        m_ownerUnit = ownerUnit;
        m_tmAttach = tmAttach;
           
        transform.position = tmAttach.position;

        // Runs before RefreshDirection so that the trail and particle flags it reads are current.
        ResetAnimation();

        gameObject.SetActive(true);

        SetAnimation("animation");

        RefreshDirection();
    }
    /// <summary>
    /// Flips the sign of the local x scale to match the owner's facing and keeps its size, so 2
    /// becomes -2 facing LEFT; other directions leave it unchanged. It needs m_ownerUnit, which
    /// Play sets.
    /// </summary>
    void RefreshDirection()
    {
        Vector3 scale = gameObject.transform.localScale;

        if (m_ownerUnit.GetDirection() == Unit.eUnitDirection.LEFT)
        {
            if (scale.x > 0.0f)
                scale.x *= -1.0f;
        }
        else if (m_ownerUnit.GetDirection() == Unit.eUnitDirection.RIGHT)
        {
            if (scale.x < 0.0f)
                scale.x *= -1.0f;
        }

        if(!m_particle)
            gameObject.transform.localScale = scale;

        if (m_trail)
        {
            NcTrailTexture[] items = gameObject.GetComponentsInChildren<NcTrailTexture>();
            foreach (NcTrailTexture item in items)
            {
                if (m_ownerUnit.GetDirection() == Unit.eUnitDirection.LEFT)
                {
                    item.m_flipHorizontal = true;
                }
                else if (m_ownerUnit.GetDirection() == Unit.eUnitDirection.RIGHT)
                {
                    item.m_flipHorizontal = false;
                }
            }

            if (m_childCurveAnim == null)
            {
                m_childCurveAnim = gameObject.GetComponentsInChildren<NcCurveAnimation>();
            }

            // For trail effects the longest curve duration is checked again; here it can only
            // grow.
            foreach (NcCurveAnimation curve in m_childCurveAnim)
            {
                if (curve.m_fDurationTime > m_maxDuractionTime)
                {
                    m_maxDuractionTime = curve.m_fDurationTime;
                }
            }
        }
    }
    /// <summary>
    /// The manager reparents the effect and resets it, which hides it and makes it available to
    /// GetPool.
    /// </summary>
    public void Stop()
    {
        EffectManager.Instance().AddPool(this);
    }

    /// <summary>
    /// Rewinds the current track-0 entry, then sets the named animation with the model's own loop
    /// setting; a ParticleSystem on the root is started whether or not the Spine animation exists.
    /// </summary>
    public void SetAnimation(string anim)
    {
        if (m_model && HaveAnimation(anim))
        {
            if (m_model != null)
            {
                if( m_model.AnimationName != null)
                {
                    m_model.state.GetCurrent(0).time = 0.0f;
                }
            }
            m_model.state.SetAnimation(0, anim, m_model.loop);
        }

        ParticleSystem particleSystem = gameObject.GetComponent<ParticleSystem>();
        if (particleSystem != null)
        {
            particleSystem.Play();
        }
    }
    private bool HaveAnimation(string anim)
    {
        return (m_model && m_model.state.Data.SkeletonData.FindAnimation(anim) != null) ? true : false;
    }

    public void OnAnimationStart(Spine.AnimationState state, int trackIndex)
    {
    }
    public void OnAnimationEnd(Spine.AnimationState state, int trackIndex)
    {
    }
    public void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Only a non-looping track-0 animation ends the effect when it completes.
        if (m_model.state.GetCurrent(0).Loop == false)
        {
            Stop();
        }
    }
    public void OnAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
    }

    ///collider 영역

    public void OnTriggerEnter2D(Collider2D collision)
    {
    }
    public void OnTriggerStay2D(Collider2D collision)
    {
        // Called on each physics step while overlapping, and forwarded only when a projectile is
        // linked.
        if(m_projectile != null)
        {
            m_projectile.OnTriggerProjectile(collision);
        }
    }
}
