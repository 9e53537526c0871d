/*
 * Lists every owned character in a scrolling grid and shows the current dungeon or arena team in a
 * row of team slots, letting the player sort the list and place characters into the team. Open
 * picks the team tab, then Reset caches the template row and grid and numbers the slots, then
 * Refresh rebuilds both the list and the slots. The sort and tab toggles each rebuild only their
 * own half. SelectTeamIn starts a placement by marking slots, and the slots read TeamType and
 * TeamInMode back from this singleton when clicked, to send the team change or cancel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuiMyCharacterList : SingletonUi<GuiMyCharacterList>
{
    GuiMyCharacterList_Character m_gridItemCharacter;
    UIGrid m_grid;

    [SerializeField]
    UILabel m_characterCount;

    [SerializeField]
    UIToggle m_tabDungeon;
    [SerializeField]
    UIToggle m_tabArena;

    /// <summary>
    /// Set while a picked character waits to be placed into a team slot; the team slots read and
    /// clear it through TeamInMode.
    /// </summary>
    bool m_teamInMode;

    [SerializeField]
    List<GuiMyCharacterList_TeamCharacter> m_teamHeroList = new List<GuiMyCharacterList_TeamCharacter>();

    /// <summary>
    /// True sorts the list by level and false sorts it by grade; only the sort toggles change it.
    /// </summary>
    bool m_sortLevel = true;

    ETeamType m_teamType = ETeamType.TeamType_Dungeon;

    public ETeamType TeamType
    {
        get { return m_teamType; }
    }

    public bool TeamInMode
    {
        get { return m_teamInMode; }
        set { m_teamInMode = value; }
    }

    private void SetCharacterCount(int count, int max)
    {
        m_characterCount.text = string.Format("{0}/{1}", count, max);
    }


    public void Open(ETeamType eTeamType = ETeamType.TeamType_Dungeon)
    {
        if (gameObject.activeSelf == false)
            gameObject.SetActive(true);

        m_teamType = eTeamType;
        // Any type other than TeamType_Pvp lights the dungeon tab, while m_teamType keeps the
        // value passed in.
        if (eTeamType == ETeamType.TeamType_Dungeon)
        {
            m_tabDungeon.value = true;
        }
        else if (eTeamType == ETeamType.TeamType_Pvp)
        {
            m_tabArena.value = true;
        }
        else
        {
            m_tabDungeon.value = true;
        }

        Reset();

        Refresh();

    }

    public void Close()
    {
        if (gameObject.activeSelf == true)
            gameObject.SetActive(false);

        // Leaving from the hero arena goes back to arena ready, the inventory menu is left as it
        // is, and any other lobby menu goes to the main menu. Outside the lobby stage nothing
        // changes.
        StageLobby stageLobby = StageManager.Instance().CurrentStage as StageLobby;
        if (stageLobby != null)
        {
            if (stageLobby.EStageMenu == EStageLobbyMenu.HeroArena)
            {
                stageLobby.ChangeMenu(EStageLobbyMenu.ArenaReady);
            }
            else if (stageLobby.EStageMenu != EStageLobbyMenu.Inven)
            {
                stageLobby.ChangeMenu(EStageLobbyMenu.Main);
            }
        }
    }


    public void Reset()
    {
        if (m_gridItemCharacter == null)
        {
            m_gridItemCharacter = transform.Find("Frame/Scroll View/GridItemCharacter").GetComponent<GuiMyCharacterList_Character>();
        }
        // The template row stays hidden; RefreshCharacterList only clones it.
        m_gridItemCharacter.gameObject.SetActive(false);

        if (m_grid == null)
        {
            m_grid = transform.Find("Frame/Scroll View/Grid").GetComponent<UIGrid>();
        }


        for (int i = 0; i < m_teamHeroList.Count; ++i)
        {
            GuiMyCharacterList_TeamCharacter teamHero = m_teamHeroList[i];
            if (teamHero != null)
            {
                teamHero.Reset();
                // Slot positions are 1-based: the slot at index 0 gets position 1, matching the
                // teamPos - 1 lookup in RefreshTeamCharacterList.
                teamHero.SetTeamPos((byte)(i + 1));
            }
        }
    }

    public void Refresh()
    {
        RefreshCharacterList();
        RefreshTeamCharacterList(m_teamType);
    }

    private void RefreshCharacterList()
    {
        if (m_grid == null)
            return;

        List<Transform> childList = m_grid.GetChildList();
        // DestroyImmediate removes the old rows right away rather than at the end of the frame, so
        // they are gone before the new rows are added.
        for (int i = 0; i < childList.Count; ++i)
            DestroyImmediate(childList[i].gameObject);

        List<PlayerInfo> myList = new List<PlayerInfo>();
        // Sorting works on this copy, so the order of the list UnitManager returns is left alone.
        myList.AddRange(UnitManager.Instance().GetMyAllCharacaterInfoList());


        if (m_sortLevel)
        {
            myList.Sort(SortByLevel);
        }
        else
        {
            myList.Sort(SortByGrade);
        }

        for (int i = 0; i < myList.Count; ++i)
        {
            PlayerInfo unitInfo = myList[i];

            // Each row is a clone of the hidden template, filled with its unit before it is added
            // to the grid, then activated and given unit scale.
            GameObject character = GameObject.Instantiate(m_gridItemCharacter.gameObject) as GameObject;
            if (character != null)
            {
                GuiMyCharacterList_Character item = character.GetComponent<GuiMyCharacterList_Character>();
                if (item != null)
                {
                    item.Reset();
                    item.SetUnitInfo(unitInfo);
                }
                m_grid.AddChild(character.transform);
                character.SetActive(true);
                character.transform.localScale = Vector3.one;
               
            }
        }

        // The label reads owned over maximum; for example, 12 characters with 30 slots gives
        // "12/30".
        SetCharacterCount(myList.Count, UserInfoManager.Instance().m_characterSlotSize);
    }

    void RefreshTeamCharacterList(ETeamType eTeamType)
    {
        // Every slot is cleared first, so a slot whose character left the team ends up empty; a
        // type other than dungeon or arena leaves all slots empty.
        for (int i = 0; i < m_teamHeroList.Count; ++i)
        {
            GuiMyCharacterList_TeamCharacter teamHero = m_teamHeroList[i];
            if (teamHero != null)
            {
                teamHero.Reset();
            }
        }


        if (eTeamType == ETeamType.TeamType_Dungeon)
        {
            List<UnitCharacter> myList = UnitManager.Instance().GetMyCharacaterList();
            for (int i = 0; i < myList.Count; ++i)
            {
                UnitCharacter unit = myList[i];
                if (unit.IsTeam() == 1)
                {
                    byte teamPos =unit.GetTeamPos();
                    if (teamPos > 0)
                    {
                        // Team position 1 maps to slot index 0; if two units report the same
                        // position, the first one found keeps the slot.
                        GuiMyCharacterList_TeamCharacter teamHero = m_teamHeroList[teamPos - 1];
                        if (teamHero.GetUnit() == null)
                        {
                            teamHero.SetUnit(unit.GetUnitInfo());
                        }
                    }
                }
            }
        }
        else if (eTeamType == ETeamType.TeamType_Pvp)
        {
            List<PlayerInfo> myList = UnitManager.Instance().GetMyAllCharacaterInfoList ();
            for (int i = 0; i < myList.Count; ++i)
            {
                PlayerInfo unit = myList[i];

                // Arena membership is read straight from the PlayerInfo flags, while the dungeon
                // branch asks each UnitCharacter.
                if (unit.teamPvp == 1)
                {
                    byte teamPos = unit.teamPvpPos;
                    if (teamPos > 0)
                    {
                        GuiMyCharacterList_TeamCharacter teamHero = m_teamHeroList[teamPos - 1];
                        if (teamHero.GetUnit() == null)
                        {
                            teamHero.SetUnit(unit);
                        }
                    }
                }
            }
        }

        
    }

   

    public void OnClick_SortType(GameObject obj)
    {
        UIToggle toggle = obj.GetComponent<UIToggle>();
        // A toggle reports both turning on and turning off; acting only when value is true makes
        // one click rebuild the list once. Only the list is rebuilt, not the team slots.
        if (toggle.name.Equals("Level"))
        {
            if (toggle.value)
            {
                m_sortLevel = true;
                RefreshCharacterList();
            }
        }
        else if (toggle.name.Equals("Grade"))
        {
            if (toggle.value)
            {
                m_sortLevel = false;
                RefreshCharacterList();
            }
        }
    }

    public void OnButton_TabTeam(GameObject obj)
    {
        UIToggle toggle = obj.GetComponent<UIToggle>();

        // Switching tabs changes m_teamType, which the team slots later send as the team to
        // change, and rebuilds only the team slots.
        if (toggle.name.Equals("TabDungeon"))
        {
            if (toggle.value)
            {
                m_teamType = ETeamType.TeamType_Dungeon;
                RefreshTeamCharacterList(m_teamType);
            }
        }
        else if (toggle.name.Equals("TabPvp"))
        {
            if (toggle.value)
            {
                m_teamType = ETeamType.TeamType_Pvp;
                RefreshTeamCharacterList(m_teamType);
            }
        }
    }

    public void OnClick_BuyCharacterSlot()
    {
        
    }

    public void SelectTeamIn(PlayerInfo unitInfo)
    {
        m_teamInMode = true;

        GuiMyCharacterList_TeamCharacter sameHeroTeam = null;

        // Looks for a slot that already holds a character with the same HeroID as the chosen unit;
        // the chosen unit's table row must exist, since its HeroID is read in the loop.
        TableCharacter.Param unit = TableMgr.Instance().m_tableCharacter.FindUnit(unitInfo.unitID);
        for (int i = 0; i < m_teamHeroList.Count; ++i)
        {
            GuiMyCharacterList_TeamCharacter teamHero = m_teamHeroList[i];
            if (teamHero == null)
                continue;

            if (teamHero.GetUnit() == null)
                continue;

            TableCharacter.Param teamHeroUnit = TableMgr.Instance().m_tableCharacter.FindUnit(teamHero.GetUnit().unitID);
            if (teamHeroUnit == null)
                continue;

            if (teamHeroUnit.HeroID == unit.HeroID)
            {
                sameHeroTeam = teamHero;
                break;
            }
        }

        // With no same-hero slot every slot is marked as a target; with one, only that slot is
        // marked, so the chosen character can only replace its own hero there.
        if (sameHeroTeam == null)
        {
            for (int i = 0; i < m_teamHeroList.Count; ++i)
            {
                GuiMyCharacterList_TeamCharacter teamHero = m_teamHeroList[i];
                if (teamHero != null)
                {
                    teamHero.SelectTeamIn(unitInfo);
                }
            }
        }
        else
        {
            sameHeroTeam.SelectTeamIn(unitInfo);
        }
    }

    /// <summary>
    /// Orders dungeon team members (team == 1) first, then arena team members, then higher level
    /// first, then by name through string.Compare. Example: A in no team at level 40 and B in the
    /// dungeon team at level 10 put B before A.
    /// </summary>
    public static int SortByLevel(PlayerInfo a1, PlayerInfo a2)
    {
        if (a1.team != a2.team)
        {
            if (a1.team == 1)
                return -1;
            else if (a2.team == 1)
                return 1;
        }

        if (a1.teamPvp != a2.teamPvp)
        {
            if (a1.teamPvp == 1)
                return -1;
            else if (a2.teamPvp == 1)
                return 1;
        }

        if (a1.level > a2.level)
        {
            return -1;
        }
        else if (a1.level < a2.level)
        {
            return 1;
        }

        TableCharacter.Param t1 = TableMgr.Instance().m_tableCharacter.FindUnit(a1.unitID);
        TableCharacter.Param t2 = TableMgr.Instance().m_tableCharacter.FindUnit(a2.unitID);

        return string.Compare(t1.Name, t2.Name);

    }

    public static int SortByGrade(PlayerInfo a1, PlayerInfo a2)
    {
        if (a1.team != a2.team)
        {
            if (a1.team == 1)
                return -1;
            else if (a2.team == 1)
                return 1;
        }

        if (a1.teamPvp != a2.teamPvp)
        {
            if (a1.teamPvp == 1)
                return -1;
            else if (a2.teamPvp == 1)
                return 1;
        }

        TableCharacter.Param t1 = TableMgr.Instance().m_tableCharacter.FindUnit(a1.unitID);
        TableCharacter.Param t2 = TableMgr.Instance().m_tableCharacter.FindUnit(a2.unitID);

        // Higher grade comes first: t1.Grade 5 and t2.Grade 3 give 3 - 5 = -2, so a1 sorts
        // earlier. The team checks above still take priority over grade.
        if (t1.Grade != t2.Grade)
        {
            return t2.Grade - t1.Grade;
        }

        if (a1.level > a2.level)
        {
            return -1;
        }
        else if (a1.level < a2.level)
        {
            return 1;
        }

        return string.Compare(t1.Name, t2.Name);
    }
}
