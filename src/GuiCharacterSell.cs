/*
 * Shows one character's icon, grade star and sell price in a sell panel, and sends the sell
 * request when the player confirms. Open activates the panel and calls Reset, which finds and
 * caches the child widgets on first use and clears the held unit. SetUnitInfo must come after
 * that, since it fills those cached widgets from the character table row for the unit.
 * OnClick_Sell reads the unit stored by SetUnitInfo, refuses team and leader characters with a
 * message box, and otherwise asks the server to sell.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiCharacterSell : SingletonUi<GuiCharacterSell> {

    private UITexture m_icon;
    private UILabel m_price;
    private PlayerInfo m_unitInfo;

    private List<GameObject> m_starList = new List<GameObject>();

    private void SetIcon(string path)
    {
        Texture tex = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;
        m_icon.mainTexture = tex;
    }

    /// <summary>
    /// Exactly one star is lit, the one at index grade minus one; grade 3 turns on only Star3, and
    /// grade 0 or any grade above the list size hides them all.
    /// </summary>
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

    private void SetPrice(int value)
    {
        m_price.text = value.ToString();
    }

    public void Open()
    {
        if (gameObject.activeSelf == false)
            gameObject.SetActive(true);

        Reset();
    }

    public void Close()
    {
        if (gameObject.activeSelf == true)
            gameObject.SetActive(false);

    }

    public void Reset()
    {
        m_unitInfo = null;

        if (m_icon == null)
        {
            m_icon = transform.Find("Frame/Character/Icon").GetComponent<UITexture>();
        }

        // The list is filled only once, from six children named Star1 to Star6 under StarGroup,
        // and all six must exist.
        if (m_starList.Count == 0)
        {
            for (int i = 0; i < 6; ++i)
            {
                int index = i + 1;
                GameObject go = transform.Find("Frame/Character/StarGroup/Star" + index.ToString()).gameObject;
                m_starList.Add(go);
            }
        }

        if (m_price == null)
        {
            m_price = transform.Find("Frame/Price").GetComponent<UILabel>();
        }

        SetStar(0);
    }

    public void SetUnitInfo(PlayerInfo unitInfo)
    {
        m_unitInfo = unitInfo;

        TableCharacter.Param tData = TableMgr.Instance().m_tableCharacter.FindUnit(unitInfo.unitID);
        SetIcon(tData.IconPath + tData.Icon);
        SetStar(tData.Grade);
        SetPrice(tData.SellPrice);
    }

    public void OnClick_Sell()
    {

        // This handler relies on SetUnitInfo having run since the last Reset, because Reset sets
        // the stored unit to null. A unit in either the dungeon or the arena team is refused here,
        // before the leader check.
        if (m_unitInfo.team > 0 || m_unitInfo.teamPvp > 0)
        {
            string str = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotSellTeamCharacter");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(str, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
            return;
        }

        if (m_unitInfo.leader == 1)
        {
            string str = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotSellLeaderCharacter");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(str, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
            return;
        }

        TableCharacter.Param tData = TableMgr.Instance().m_tableCharacter.FindUnit(m_unitInfo.unitID);
        NetGameServer.Instance().GAME_SELL_CHARACTER_REQ(m_unitInfo.unitSlot, (ushort)tData.SellPrice);
    }

}
