/*
 * Plain singleton, not a component, that isolates one character during the Game stage. Play
 * records the owner and hides the stage map's ObjGroup/HideObj child, plus every living ally and
 * monster except the owner and its target. Stop shows that stage object and every living unit
 * again, but only when called with the recorded owner. Both return early outside the Game stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class HideObjManager
{
    bool m_active = false;
    /// <summary>
    /// Owner of the latest Play call; Stop compares against it.
    /// </summary>
    UnitCharacter m_owner = null;

    GameObject m_stageMap = null;
    /// <summary>
    /// Found by path under the stage map root; Stop re-enables whatever the last Play found here.
    /// </summary>
    Transform m_stageHideObj = null;

    private static HideObjManager m_instance = null;

    /// <summary>
    /// Created lazily with new, so it does not depend on any scene object.
    /// </summary>
    public static HideObjManager Instance()
    {
        if (m_instance == null)
        {
            m_instance = new HideObjManager();
        }

        return m_instance;
    }

    public void Create()
    {
    }
    public void Destroy()
    {
    }

    public void Play(UnitCharacter owner)
    {
        if (StageManager.Instance().CurrentStageID != eStage.Game)
            return;
        if (owner == null)
            return;

        m_active = true;
        m_owner = owner;

        StageBase stage = StageManager.Instance().CurrentStage;
        if (stage != null)
        {
            m_stageMap = stage.StageMap;
            if (m_stageMap != null)
            {
                m_stageHideObj = m_stageMap.transform.Find("ObjGroup/HideObj");
                if (m_stageHideObj != null)
                {
                    m_stageHideObj.gameObject.SetActive(false);
                }
            }
        }

        List<UnitCharacter> myCharacterList = UnitManager.Instance().GetMyCharacaterList();
        for (int i = 0; i < myCharacterList.Count; i++)
        {
            UnitCharacter item = myCharacterList[i];

            // The owner and its target stay visible, and dead units are left as they are; e.g.
            // with four allies, owner, target and one dead, only the fourth is hidden.
            if (item != owner && item != owner.TargetMonster && item.isAlive() == true)
            {
                item.SetVisible(false);
            }
        }

        List<UnitMonster> monsterList = UnitManager.Instance().GetMonsterList();
        for (int i = 0; i < monsterList.Count; i++)
        {
            UnitMonster item = monsterList[i];

            if (item != owner && item != owner.TargetMonster && item.isAlive() == true)
            {
                item.SetVisible(false);
            }
        }
    }
    public void Stop(UnitCharacter owner)
    {
        if (StageManager.Instance().CurrentStageID != eStage.Game)
            return;
        if (m_owner != owner)
            return;

        if(m_stageHideObj != null)
        {
            m_stageHideObj.gameObject.SetActive(true);

        }

        List<UnitCharacter> myCharacterList = UnitManager.Instance().GetMyCharacaterList();
        for (int i = 0; i < myCharacterList.Count; i++)
        {
            UnitCharacter item = myCharacterList[i];

            // Every living unit is shown again, not only those that Play hid.
            if (item.isAlive() == true)
            {
                item.SetVisible(true);
            }
        }

        List<UnitMonster> monsterList = UnitManager.Instance().GetMonsterList();
        for (int i = 0; i < monsterList.Count; i++)
        {
            UnitMonster item = monsterList[i];

            if (item.isAlive() == true)
            {
                item.SetVisible(true);
            }
        }
    }
}
