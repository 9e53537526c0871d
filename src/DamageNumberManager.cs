/*
 * Pools damage-number GUI objects so that each hit can reuse an idle one. GetPool returns the
 * first pooled item that reports itself inactive. If there is none, it instantiates a
 * GuiDamageNumber prefab, adds it to the pool and returns it. Stop halts the active items, and
 * Destroy destroys every item and empties the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageNumberManager : MonoBehaviour
{
    List<GuiDamageNumber> m_damageNumberList = new List<GuiDamageNumber>();

    private static DamageNumberManager m_instance = null;

    public static DamageNumberManager Instance()
    {
        if (m_instance == null)
        {
            m_instance = GameObject.FindObjectOfType<DamageNumberManager>();

            if (m_instance == null)
            {
                GameObject obj = new GameObject("DamageNumberManager");
                m_instance = obj.AddComponent<DamageNumberManager>();
                DontDestroyOnLoad(obj);
            }
        }
        return m_instance;
    }

    public bool Create()
    {
        return true;
    }
    /// <summary>
    /// Each item is destroyed through its own Destroy, then the list is emptied so the next GetPool
    /// starts from an empty pool.
    /// </summary>
    public void Destroy()
    {
        GuiDamageNumber item = null;
        for (int i = 0; i < m_damageNumberList.Count; i++)
        {
            item = m_damageNumberList[i];

            item.Destroy();
        }
        m_damageNumberList.Clear();
    }

    /// <summary>
    /// Only active items are stopped, and all of them stay in the list for reuse.
    /// </summary>
    public void Stop()
    {
        for (int i = 0; i < m_damageNumberList.Count; i++)
        {
            GuiDamageNumber item = m_damageNumberList[i];
            if (item.isActive())
                item.Stop();
        }
    }

    /// <summary>
    /// The instance starts hidden under this object; the result is null if instantiation yields
    /// nothing or the prefab has no GuiDamageNumber.
    /// </summary>
    GuiDamageNumber CreateDamageNumber()
    {
        GameObject obj = GameObject.Instantiate(AssetBundleManager.Instance().Load("Gui/GuiDamageNumber.prefab", typeof(GameObject))) as GameObject;
        if (obj == null)
            return null;

        obj.SetActive(false);
        obj.transform.parent = gameObject.transform;

        return obj.GetComponent<GuiDamageNumber>();
    }
    public GuiDamageNumber GetPool()
    {
        for (int i = 0; i < m_damageNumberList.Count; i++)
        {
            GuiDamageNumber item = m_damageNumberList[i];

            if (item.isActive() == false)
            {
                return item;
            }
        }

        // A null result is not added, so a failed load returns null and leaves the pool unchanged.
        GuiDamageNumber newDamageNumber = CreateDamageNumber();
        if (newDamageNumber != null)
        {
            m_damageNumberList.Add(newDamageNumber);
        }
        return newDamageNumber;
    }
}
