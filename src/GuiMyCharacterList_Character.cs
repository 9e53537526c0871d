/*
 * Two widget classes, a row in the owned-character grid and a team slot above it. Both find and
 * cache their child widgets in Reset, so Reset must run before any setter, and both take their
 * display data from the character table row for a unit. A row either offers a locked character for
 * purchase, with a gold check and a confirmation box, or opens the inventory for an owned one.
 * Once the list has marked a team slot, clicking it sends the team change for the character picked
 * in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiMyCharacterList_Character : MonoBehaviour
{
    UITexture m_icon;
    UILabel m_name;
    UILabel m_level;
    UILabel m_enchant;
    GameObject m_equip;
    GameObject m_leader;

    [SerializeField]
    GameObject m_uiBuy;
    [SerializeField]
    UILabel m_uiLabelPrice;


    /// <summary>
    /// The unit shown in this row; it is null after Reset until SetUnitInfo runs, and the click and
    /// buy handlers read it again.
    /// </summary>
    PlayerInfo m_unitInfo;

    List <GameObject> m_starList = new List<GameObject>();

    public void Reset()
    {
        m_unitInfo = null;

        if (m_icon == null)
        {
            m_icon = transform.Find("Icon").GetComponent<UITexture>();
        }

        if (m_starList.Count == 0)
        {
            for (int i = 0; i < 6; ++i)
            {
                int index = i + 1;
                GameObject go = transform.Find("StarGroup/Star" + index.ToString()).gameObject;
                m_starList.Add( go );
            }
        }

        if (m_level == null)
        {
            m_level = transform.Find("Level").GetComponent<UILabel>();
        }
        if (m_name == null)
        {
            m_name = transform.Find("Name").GetComponent<UILabel>();
        }

        if (m_enchant == null)
        {
            m_enchant = transform.Find("Enchant").GetComponent<UILabel>();
        }

        if (m_equip == null)
        {
            m_equip = transform.Find("Equip").gameObject;
        }

        if (m_leader == null)
        {
            m_leader = transform.Find("Leader").gameObject;
        }

        SetStar(0);
        SetEnchant(0);
    }

    public void SetUnitInfo(PlayerInfo unitInfo)
    {
        m_unitInfo = unitInfo;

        TableCharacter.Param tData = TableMgr.Instance().m_tableCharacter.FindUnit(m_unitInfo.unitID);

        // A nonzero m_lock marks a character not yet owned: the buy overlay is shown with the
        // table price, formatted with group separators, for example 12500 as "12,500" in a culture
        // that uses commas.
        if( unitInfo.m_lock == (byte)0)
        {
            m_uiBuy.SetActive(false);

        }
        else
        {
            m_uiBuy.SetActive(true);

            m_uiLabelPrice.text = string.Format("{0:#,###0}", tData.Price); ;
        }

        SetIcon(tData.IconPath + tData.Icon);

        // Korean players see Name; all other languages see NameEng.
        if (UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN)
        {
            SetName(tData.Name);
        }
        else
        {
            SetName(tData.NameEng);
        }
        
        SetLevel(unitInfo.level);

        SetStar(tData.Grade);
        SetEnchant(unitInfo.enchant);
        // The equip marker shows dungeon team membership, and it falls back to the arena flag only
        // for units outside the dungeon team.
        SetEquip(m_unitInfo.team);
        if( m_unitInfo.team == 0 )
            SetEquip(m_unitInfo.teamPvp);
        SetLeader(m_unitInfo.leader);
    }

    private void SetIcon(string path)
    {
        Texture tex = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;
        m_icon.mainTexture = tex;
    }

    private void SetStar(int unitGrade)
    {
        for (int i = 0; i < m_starList.Count; ++i)
        {
            if ((unitGrade - 1) == i)
                m_starList[i].SetActive(true);
            else
                m_starList[i].SetActive(false);
        }
    }

    private void SetName(string name)
    {
        m_name.text = name;
    }

    private void SetLevel(int value)
    {
        m_level.text = string.Format("Lv{0}", value);
    }

    public void SetEnchant(int value)
    {
        // Zero shows nothing, values at or above Common.UNIT_ENCHANT_MAX show "+MAX", and anything
        // between shows the number, for example 3 as "+3".
        if (value == 0)
        {
            m_enchant.text = string.Empty;
        }
        else if (value >= Common.UNIT_ENCHANT_MAX)
        {
            m_enchant.text = "+MAX";
        }
        else
        {
            m_enchant.text = string.Format("+{0}", value);
        }
    }

    public void SetEquip(byte equip)
    {
        if (equip == 1)
        {
            m_equip.SetActive(true);
        }
        else
        {
            m_equip.SetActive(false);
        }
    }

    public void SetLeader(byte leader)
    {
        if (leader == 1)
        {
            m_leader.SetActive(true);
        }
        else
        {
            m_leader.SetActive(false);
        }
    }

    public void OnClick_Character()
    {
        // A locked row starts a purchase: with less gold than the table price only a notice
        // appears. Otherwise a confirm box is opened with this object and the method name
        // OnBuyProduct, and that callback sends the request.
        if (m_unitInfo.m_lock == 1)
        {
            TableCharacter.Param tData = TableMgr.Instance().m_tableCharacter.FindUnit(m_unitInfo.unitID);
            if (UserInfoManager.Instance().m_gold < tData.Price)
            {
                string str = TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotEnoughGold");
                SingletonUiSystem<GuiMsgBox>.Instance.Open(str, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
                return;
            }
            else
            {
                string strFormat = TableMgr.Instance().GetString("text_shop_buy");
                string text = string.Empty;
                if (UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN)
                {
                    text = string.Format(strFormat, tData.Name);
                }
                else
                {
                    text = string.Format(strFormat, tData.NameEng);
                }

                SingletonUiSystem<GuiMsgBox>.Instance.Open(text, this.gameObject, "OnBuyProduct", string.Empty, GuiMsgBox.eType.OK_CANCEL, null);

                return;
            }
        }
        else
        {

            // An owned row opens the inventory first and then hands it the unit.
            SingletonUi<GuiInventory>.Instance.Open();
            SingletonUi<GuiInventory>.Instance.SetUnitInfo(m_unitInfo);
            
        }
    }

    void OnBuyProduct()
    {
        // The price is read again from the table at confirmation time and sent as a short along
        // with the unit ID.
        TableCharacter.Param tData = TableMgr.Instance().m_tableCharacter.FindUnit(m_unitInfo.unitID);

        int unitID = m_unitInfo.unitID;
        int price = tData.Price;
        NetGameServer.Instance().GAME_BUY_CHARACTER_REQ(unitID, (short)price);
    }
}

public class GuiMyCharacterList_TeamCharacter : MonoBehaviour
{
    [SerializeField]
    UITexture m_icon;
    [SerializeField]
    UILabel m_level;
    [SerializeField]
    UILabel m_enchant;
    /// <summary>
    /// The team member shown in this slot, or null for an empty slot; RefreshTeamCharacterList
    /// reads it so each slot is filled once.
    /// </summary>
    PlayerInfo m_hero;

    GameObject m_select;

    /// <summary>
    /// The character picked in the list for placement here; SelectTeamIn sets it together with the
    /// visible Select marker.
    /// </summary>
    PlayerInfo m_selectUnitInfo;

    /// <summary>
    /// The 1-based team position given by the list's Reset and sent with the team change request.
    /// </summary>
    byte m_teamPos;

    List<GameObject> m_starList = new List<GameObject>();

    public void SetTeamPos(byte pos)
    {
        m_teamPos = pos;
    }

    public void Reset()
    {
        m_hero = null;
        m_selectUnitInfo = null;

        if (m_icon == null)
        {
            m_icon = transform.Find("Icon").GetComponent<UITexture>();
        }

        if (m_starList.Count == 0)
        {
            for (int i = 0; i < 6; ++i)
            {
                int index = i + 1;
                GameObject go = transform.Find("StarGroup/Star" + index.ToString()).gameObject;
                m_starList.Add(go);
            }
        }

        if (m_level == null)
        {
            m_level = transform.Find("Level").GetComponent<UILabel>();
        }

        if (m_enchant == null)
        {
            m_enchant = transform.Find("Enchant").GetComponent<UILabel>();
        }

        if (m_select == null)
        {
            m_select = transform.Find("Select").gameObject;
        }
        // Hiding the marker here ends a pending placement on screen whenever the list refreshes
        // the slots.
        m_select.SetActive(false);
        m_icon.mainTexture = null;

        m_level.text = string.Empty;

        SetStar(0);
        SetEnchant(0);
    }

    public PlayerInfo GetUnit()
    {
        return m_hero;
    }

    public void SetUnit(PlayerInfo unit)
    {
        m_hero = unit;

        TableCharacter.Param tData = TableMgr.Instance().m_tableCharacter.FindUnit(unit.unitID);
        // The member is stored even when its table row is missing; the slot's visuals then keep
        // what Reset left.
        if (tData == null)
            return;

        SetLevel(unit.level);
        SetIcon(tData.IconPath + tData.Icon);
        SetStar(tData.Grade);
        SetEnchant(unit.enchant);
    }

    private void SetLevel(int value)
    {
        m_level.text = string.Format("Lv{0}", value);
    }

    private void SetIcon(string path)
    {
        Texture tex = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture ;
        m_icon.mainTexture = tex;
    }

    private void SetStar(int unitGrade)
    {
        for (int i = 0; i < m_starList.Count; ++i)
        {
            if ((unitGrade - 1) == i)
                m_starList[i].SetActive(true);
            else
                m_starList[i].SetActive(false);
        }
    }

    public void SetEnchant(int value)
    {
        if (value == 0)
        {
            m_enchant.text = string.Empty;
        }
        else if (value >= Common.UNIT_ENCHANT_MAX)
        {
            m_enchant.text = "+MAX";
        }
        else
        {
            m_enchant.text = string.Format("+{0}", value);
        }
    }

    public void OnClick_Character()
    {
        // A marked slot sends the change for the unit picked in the list: the team type as a byte,
        // the flag 1 and this slot's position. With TeamType_All, placement mode ends and nothing
        // is sent.
        if (m_select.activeSelf)
        {
            SingletonUi<GuiMyCharacterList>.Instance.TeamInMode = false;

            ETeamType eTeamType = SingletonUi<GuiMyCharacterList>.Instance.TeamType;
            if (eTeamType == ETeamType.TeamType_All)
                return;


            int userIndex = (int)UserInfoManager.Instance().m_userIndex;
            NetGameServer.Instance().GAME_CHARACTER_TEAM_CHANGE_REQ(userIndex, m_selectUnitInfo.unitSlot, (byte)eTeamType, 1, m_teamPos);

        }
        else
        {
            // An unmarked empty slot ignores clicks. While placement mode is on, clicking an
            // unmarked filled slot cancels it by refreshing the list, which clears every marker.
            if (m_hero == null)
                return;

            if (SingletonUi<GuiMyCharacterList>.Instance.TeamInMode)
            {
                SingletonUi<GuiMyCharacterList>.Instance.TeamInMode = false;
                SingletonUi<GuiMyCharacterList>.Instance.Refresh();
                return;
            }

            SingletonUi<GuiInventory>.Instance.Open();
            SingletonUi<GuiInventory>.Instance.SetUnitInfo (m_hero);
        }
        
    }

    public void SelectTeamIn(PlayerInfo unitInfo)
    {
        m_select.SetActive(true);

        // This does not check whether the slot is filled, so empty slots can also receive the
        // pick.
        m_selectUnitInfo = unitInfo;
    }
}
