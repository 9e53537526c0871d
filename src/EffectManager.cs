/*
 * Pools Effect instances by table id. GetPool resets and reuses the first inactive effect whose
 * table Index matches. Otherwise it loads the row's Path plus File prefab, adds an Effect
 * component and stores it. Effects come back through AddPool, which reparents them under the
 * manager and resets them; Stop does this for every pooled effect, and Destroy removes them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoBehaviour
{
    List<Effect> m_effectList = new List<Effect>();

    private static EffectManager m_instance = null;

    public static EffectManager Instance()
    {
        if (m_instance == null)
        {
            m_instance = GameObject.FindObjectOfType<EffectManager>();

            if (m_instance == null)
            {
                GameObject obj = new GameObject("EffectManager");
                m_instance = obj.AddComponent<EffectManager>();
                DontDestroyOnLoad(obj);
            }
        }
        return m_instance;
    }

    public bool Create()
    {
        return true;
    }
    public void Destroy()
    {
        Effect item = null;
        for (int i = 0; i < m_effectList.Count; i++)
        {
            item = m_effectList[i];

            item.Destroy();
        }
        m_effectList.Clear();
    }

    /// <summary>
    /// Returns null without adding anything when the id has no table row or the prefab fails to
    /// instantiate.
    /// </summary>
    Effect CreateEffect(int id)
    {
        TableEffect.Param param = TableMgr.Instance().m_tableEffect.FindEffect(id);
        if (param == null)
            return null;

        GameObject obj = GameObject.Instantiate(AssetBundleManager.Instance().Load(param.Path + param.File, typeof(GameObject))) as GameObject;
        if (obj == null)
            return null;

        obj.SetActive(false);
        obj.transform.parent = gameObject.transform;

        // The new effect comes back hidden, because Effect.Create calls Reset.
        Effect effect = obj.AddComponent<Effect>();
        if(effect.Create(param))
            m_effectList.Add(effect);

        return effect;
    }
    public Effect GetPool(int id)
    {
        Effect item = null;
        for (int i = 0; i < m_effectList.Count; i++)
        {
            item = m_effectList[i];

            if (item.IsActive() == false && item.GetDataEffect().Index == id)
            {
                item.Reset();
                return item;
            }
        }

        item = CreateEffect(id);
        return item;
    }
    /// <summary>
    /// Reparenting brings an effect moved under another parent back under the manager, and Reset
    /// hides it, so IsActive turns false and GetPool can hand it out again.
    /// </summary>
    public void AddPool(Effect effect)
    {
        effect.gameObject.transform.parent = this.gameObject.transform;
        effect.Reset();
    }

    /// <summary>
    /// Returns every effect, whether playing or idle.
    /// </summary>
    public void Stop()
    {
        for (int i = 0; i < m_effectList.Count; i++)
        {
            Effect item = m_effectList[i];
            AddPool(item);
        }
    }
}
