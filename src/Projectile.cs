/*
 * Moves a pooled projectile from an attach point toward a hit point on a target unit, carries a
 * pooled effect along with it, and applies damage when it touches that same target. The flow is
 * Create, then Play, then Update each frame, then Stop on hit, on timeout or when no hit point
 * exists. Create borrows an effect from EffectManager. Reset and Destroy give the effect back;
 * Stop only stops it and drops the reference.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    private Effect m_effect = null;
    public enum EMoveType
    {
        Homing,
        Direction,
    }

    TableProjectile.Param m_dataProjectile = null;
    Vector3 m_velocity = Vector3.zero;
    Unit m_owner = null;
    Unit m_targetUnit = null;
    GameObject m_target = null;
    float m_processTime = 0.0f;
    TableFsm.Param m_dataFsm = null;

    /// <summary>
    /// Hides the object and sets its transform back to identity so it can be picked up again as
    /// free. Any borrowed effect goes back to EffectManager here.
    /// </summary>
    public void Reset()
    {
        gameObject.SetActive(false);
        gameObject.transform.position = Vector3.zero;
        gameObject.transform.localRotation = Quaternion.identity;
        gameObject.transform.localScale = Vector3.one;

        if (m_effect != null)
        {
            EffectManager.Instance().AddPool(m_effect);
            m_effect = null;
        }
    }

    /// <summary>
    /// Reset runs before the new effect is fetched, so an effect left from an earlier use is
    /// returned first. The effect gets a back-reference to this projectile.
    /// </summary>
    public bool Create( TableProjectile.Param dataProjectile )
    {
        m_dataProjectile = dataProjectile;
        Reset();

        m_effect = EffectManager.Instance().GetPool( dataProjectile.Effect );
        if (m_effect != null)
        {
            m_effect.Projectile = this;
        }

        return true;
    }

    public void Destroy()
    {
        if (m_effect != null)
        {
            EffectManager.Instance().AddPool(m_effect);
            m_effect = null;
        }

        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Runs only while the object is active, which Play turns on and Stop turns off.
    /// </summary>
    void Update()
    {
        if( m_target == null )
        {
            return;
        }

        m_velocity = m_target.transform.position - transform.position;
        m_velocity.Normalize();

        // exact position
        Vector3 exactPosition = transform.position + m_velocity * m_dataProjectile.Speed * Time.deltaTime;

        Vector3 compareA = m_target.transform.position - transform.position;
        Vector3 compareB = m_target.transform.position - exactPosition;

        compareA.Normalize();
        compareB.Normalize();

        // Unity's Vector3 equality is approximate, so this holds while the step stays short of the
        // target. With Speed 10 and deltaTime 0.1 the step is 1. If the target is 0.5 away,
        // exactPosition lands past it, compareB points the opposite way, and the projectile snaps
        // onto the target instead of overshooting.
        if (compareA == compareB)
        {
            gameObject.transform.position = exactPosition;
        }
        else
        {
            transform.position = m_target.transform.position;
        }

        if (m_effect != null && m_effect.IsActive() )
        {
            m_effect.transform.position = transform.position;
            m_effect.transform.rotation = transform.rotation;
        }

        // The age is checked before it is increased, so Stop fires on the first frame after the
        // age has passed LifeTime.
        if ( m_dataProjectile.LifeTime < m_processTime)
        {
            Stop();
        }

        m_processTime += Time.deltaTime;

    }

    /// <summary>
    /// tmAttach and target must be non-null. The elapsed time is reset so LifeTime counts from this
    /// launch.
    /// </summary>
    public void Play( Unit ownerUnit, Unit target, Transform tmAttach, TableFsm.Param dataFsm)
    {
        m_processTime = 0.0f;

        transform.position = tmAttach.position;

        m_dataFsm = dataFsm;
        m_owner = ownerUnit;
        m_targetUnit = target;
        // Flight aims at the target's "Effect/Hit" child. Without one, the projectile is stopped
        // and never activated.
        Transform tmHit = target.transform.Find("Effect/Hit");
        m_target = tmHit != null ? tmHit.gameObject : null;

        if ( tmHit == null)
        {
            Stop();
            return;
        }

        gameObject.SetActive(true);

        if ( m_effect != null )
        {
            m_effect.Play(ownerUnit, gameObject.transform);
        }
    }

    public void Stop()
    {
        gameObject.SetActive(false);

        if (m_effect != null)
        {
            m_effect.Stop();
            m_effect = null;
        }
    }

    /// <summary>
    /// Only the unit this projectile was launched at reacts; any other collider is ignored.
    /// </summary>
    public void OnTriggerProjectile( Collider2D collision )
    {
        Unit target = collision.transform.GetComponent<Unit>();
        if (target != null && m_targetUnit == target)
        {
            UnitMonster targetMonster = target as UnitMonster;
            UnitCharacter targetCharacter = target as UnitCharacter;

            UnitCharacter ownerCharacter = m_owner as UnitCharacter;
            if (ownerCharacter != null)
            {
                if (targetMonster != null)
                {
                    ownerCharacter.OnDamage(m_dataFsm, targetMonster);
                }

                // A character owner always damages monsters, but damages characters only when
                // their IsMine values differ.
                if (targetCharacter != null && ownerCharacter.IsMine() != targetCharacter.IsMine())
                {
                    ownerCharacter.OnDamage(m_dataFsm, targetCharacter);
                }
            }

            UnitMonster ownerMonster = m_owner as UnitMonster;
            if (ownerMonster != null)
            {
                ownerMonster.OnDamage(m_dataFsm, targetCharacter);
            }

            // Stop runs after a matching hit, whatever the owner type, so one projectile lands at
            // most one hit per Play.
            Stop();
        }
    }
}
