/*
 * Holds a stage's scene references assigned in the editor: an object that can be shown or hidden,
 * spawn-point lists for users, enemies and enemy starts, and UV-animation and scroll components.
 * Move enables or disables those animations together, and SetSpeedScale passes one speed value to
 * all of them. Unassigned or destroyed entries are skipped rather than raising errors.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageData : MonoBehaviour
{
    [SerializeField] GameObject m_hideObj;
    [SerializeField] ObjMoveScroll m_ObjScroll;

    [SerializeField] List<GameObject> m_SpawnUserList = new List<GameObject>();
    [SerializeField] List<GameObject> m_SpawnEnemyList = new List<GameObject>();
    [SerializeField] List<GameObject> m_SpawnEnemyStartList = new List<GameObject>();

    [SerializeField] List<ObjUVAnim> m_uvStageObj = new List<ObjUVAnim>();

    public void SetActiveHideObj(bool value)
    {
        if(m_hideObj)
        {
            m_hideObj.SetActive(value);
        }
    }
    
    public void SetSpeedScale(float value)
    {
        foreach(var uv in m_uvStageObj)
        {
            if(!uv)
            {
                continue;
            }

            uv.SetSpeedScale(value);
        }

        if(m_ObjScroll)
        {
            m_ObjScroll.SetSpeedScale(value);
        }
    }

    /// <summary>
    /// An index at or past the end of the list returns null, so callers can read spawn points until
    /// they get null. A negative index reaches the list indexer, which throws.
    /// </summary>
    public GameObject GetUserSpawn(int index)
    {
        if(index >= m_SpawnUserList.Count)
        {
            return null;
        }
        
        return m_SpawnUserList[index];
    }
    
    public GameObject GetEnemySpawn(int index)
    {
        if(index >= m_SpawnEnemyList.Count)
        {
            return null;
        }
        
        return m_SpawnEnemyList[index];
    }

    public GameObject GetEnemyStartSpawn(int index)
    {
        if(index >= m_SpawnEnemyStartList.Count)
        {
            return null;
        }
        
        return m_SpawnEnemyStartList[index];
    }
			
    /// <summary>
    /// Acts on the same components as SetSpeedScale but switches their enabled state instead of
    /// their speed.
    /// </summary>
    public void Move(bool play)
    {
        foreach(var uv in m_uvStageObj)
        {
            if(!uv)
            {
                continue;
            }

            uv.enabled = play;
        }

        if(m_ObjScroll)
        {
            m_ObjScroll.enabled = play;
        }
    }
                
    /// <summary>
    /// Both Unity callbacks are empty, so the component does no per-frame work.
    /// </summary>
    void Start()
    {
        
    }    

    void Update()
    {
        
    }
}
