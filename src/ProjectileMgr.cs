/*
 * Keeps a single scene-wide pool of Projectile objects parented under one manager object. GetPool
 * hands out the first inactive projectile, reconfigured with table data for the requested id, or
 * builds a new one when none is free. Inactive objects count as free, so a returned projectile
 * stays reusable until Play activates it. AddPool and Stop return projectiles by resetting them,
 * and Destroy removes them all.
 */
using UnityEngine;

using System.Collections.Generic;

public class ProjectileMgr : MonoBehaviour
{
    static ProjectileMgr m_instance = null;
    /// <summary>
    /// Reuses a ProjectileMgr already in the scene. Otherwise it creates one on a new object that
    /// survives scene loads.
    /// </summary>
    public static ProjectileMgr Instance()
    {
        if (ProjectileMgr.m_instance == null)
        {
            ProjectileMgr.m_instance = GameObject.FindObjectOfType<ProjectileMgr>();

            if (ProjectileMgr.m_instance == null)
            {
                GameObject container = new GameObject("ProjectileMgr");
                ProjectileMgr.m_instance = container.AddComponent<ProjectileMgr>();
                DontDestroyOnLoad(container);
            }
        }

        return ProjectileMgr.m_instance;
    }


    List<Projectile> m_projectileList = new List<Projectile>();


    public bool Create()
    {
        return true;
    }

    /// <summary>
    /// Destroys every pooled object and empties the list, so later GetPool calls start from
    /// nothing.
    /// </summary>
    public void Destroy()
    {
        Projectile projectile = null;

        for (int i = 0; i < m_projectileList.Count; ++i)
        {
            projectile = m_projectileList[i];
            projectile.Destroy();
        }

        m_projectileList.Clear();
    }

    /// <summary>
    /// Returns null when the id has no table entry. The new object starts inactive under the
    /// manager, so it counts as free until played.
    /// </summary>
    Projectile CreateProjectile( int id )
    {
        TableProjectile.Param dataProjectile = TableMgr.Instance().m_tableProjectile.FindProjectile(id);
        if (dataProjectile == null)
        {
            return null;
        }

        GameObject objProjectile = new GameObject( "Projectile" );
        if (objProjectile == null)
        {
            return null;
        }
        objProjectile.SetActive(false);
        objProjectile.transform.parent = gameObject.transform;
        objProjectile.transform.position = Vector3.zero;


        Projectile projectile = objProjectile.AddComponent<Projectile>();
        if (projectile.Create(dataProjectile))
        {
            m_projectileList.Add(projectile);
        }

        return projectile;
    }

    /// <summary>
    /// The id is checked first, so an unknown id returns null without touching the pool.
    /// </summary>
    public Projectile GetPool(int id)
    {
        TableProjectile.Param dataProjectile = TableMgr.Instance().m_tableProjectile.FindProjectile(id);
        if (dataProjectile == null)
        {
            return null;
        }

        Projectile projectile = null;
        for (int i = 0; i < m_projectileList.Count; ++i)
        {
            projectile = m_projectileList[i];
            // The first inactive entry in list order wins. Create then swaps its table data and
            // effect for this id.
            if (projectile.gameObject.activeSelf == false)
            {
                projectile.Create(dataProjectile);
                return projectile;
            }
        }

        projectile = CreateProjectile( id );
        return projectile;
    }

    /// <summary>
    /// Puts the projectile back under the manager and resets it, which makes it free for GetPool
    /// again.
    /// </summary>
    public void AddPool(Projectile projectile)
    {
        projectile.gameObject.transform.parent = gameObject.transform;
        projectile.Reset();
    }

    /// <summary>
    /// Returns every listed projectile to the pool, including ones still in flight.
    /// </summary>
    public void Stop()
    {
        for ( int i = 0; i < m_projectileList.Count; ++i )
        {
            Projectile projectile = m_projectileList[i];

            AddPool(projectile);
        }
    }
}
