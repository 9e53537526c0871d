/*
 * One unit cell on the result screen, filled from the character table and the level table: icon,
 * one grade star, level text and an experience bar. Clear must run first to find the child
 * objects; it builds the six-star list once. SetUnitInfo then looks up the unit by ID and fills
 * every field, computing the experience fill from the unit's experience and grade.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiGameResult_GridUnit : MonoBehaviour
{
    private UITexture m_icon = null;
    private UILabel m_level = null;
    private UISlider m_exp = null;
    private List<GameObject> m_starList = new List<GameObject>();

    private PlayerInfo m_unitInfo = null;

    #region Clear
    public void Clear()
    {
        m_unitInfo = null;

        if (m_icon == null)
        {
            m_icon = transform.Find("Icon").GetComponent<UITexture>();
        }
        if (m_starList.Count == 0)
        {
            // These stars sit under StarGroup, unlike StarGroup1 in the item cell.
            for (int i = 0; i < 6; ++i)
            {
                GameObject star = transform.Find("StarGroup/Star" + (i + 1)).gameObject;
                m_starList.Add(star);
            }
        }

        if (m_level == null)
        {
            m_level = transform.Find("Level").GetComponent<UILabel>();
        }

        if (m_exp == null)
        {
            m_exp = transform.Find("Exp").GetComponent<UISlider>();
        }
    }
    #endregion
    public void SetUnitInfo(PlayerInfo unitInfo)
    {
        m_unitInfo = unitInfo;

        // Icon, grade and experience ratio all come from the table row for the unit's ID. Level
        // comes straight from the unit info.
        TableCharacter.Param param = TableMgr.Instance().m_tableCharacter.FindUnit(m_unitInfo.unitID);

        SetIcon(param.IconPath + param.Icon);
        SetStar(param.Grade);
        SetLevel(unitInfo.level);

        // The level table turns the raw experience and the grade into the slider value.
        float ratio = TableMgr.Instance().m_tableCharacterLevel.GetRatioExp(unitInfo.exp, param.Grade);
        SetExp(ratio);
    }

    private void SetIcon(string path)
    {
        Texture icon = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;
        m_icon.mainTexture = icon;
    }

    private void SetStar(int unitGrade)
    {
        for (int i = 0; i < m_starList.Count; ++i)
        {
            // Only one star is shown. Grade 4 shows Star4 alone; grades outside 1 to 6 show none.
            if (unitGrade - 1 == i)
            {
                m_starList[i].SetActive(true);
            }
            else
            {
                m_starList[i].SetActive(false);
            }
        }
    }

    private void SetLevel(int level)
    {
        // For example, level 12 is shown as "Lv12".
        m_level.text = string.Format("Lv{0}", level);
    }

    private void SetExp( float radio )
    {
        m_exp.value = radio;
    }
}
