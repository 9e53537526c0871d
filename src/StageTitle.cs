/*
 * Drives the title screen. A chain of states begins in Create: it checks the app version, then
 * server availability, then signs the player in and loads account data before the lobby stage is
 * entered. Each state runs as a coroutine started by ChangeState. It moves on either by itself or
 * when a web or game-server reply arrives through DispatchWebPacket or DispatchPacket. After the
 * login reply, the handlers fetch items, friends, dungeon records and mail in turn, and each
 * handler sends the next request. Every state fetches the status label and progress bar from the
 * title GUI again, and the reply handlers write to them too.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class StageTitle : StageBase
{
    /// <summary>
    /// Background music source set in the Inspector; Awake copies SoundManager's music volume onto
    /// it.
    /// </summary>
    [SerializeField]
    AudioSource m_soundBgm;

    #region Field
    /// <summary>
    /// Status label of the title GUI. Most states fetch it again from GuiTitle and it may be null,
    /// so writes to it check for null first.
    /// </summary>
    UILabel m_CurrFileName = null;
    /// <summary>
    /// Progress bar shared with the reply handlers. A state sets it to 0 when it starts, and the
    /// matching reply or the end of the state sets it to 1. It is null until the first state
    /// fetches it.
    /// </summary>
    UISlider m_ProgressBar = null; 

    /// <summary>
    /// Raw XML text of the patch list; DownloadPatchInfo stores it and PatchInfoDone parses it.
    /// </summary>
    string m_PatchInfo = string.Empty;

    /// <summary>
    /// Entries parsed from the patch list, one for each non-comment child of the root element; they
    /// are downloaded in list order.
    /// </summary>
    List<PatchInfo> m_PatchInfoList = new List<PatchInfo>();
    #endregion

    #region Class
    /// <summary>
    /// Plain record of one server's id, name, IP address, port and two counters; every field starts
    /// at zero or empty.
    /// </summary>
    public class ServerInfo
    {
        public uint m_id = 0;
        public string m_name = string.Empty;
        public string m_ip = string.Empty;
        public uint m_port = 0;
        public uint m_current = 0;
        public uint m_max = 0;
    }
    #endregion

    /// <summary>
    /// Starts as Patch, but Create moves it to AppVersion before any state coroutine is started.
    /// </summary>
    StageTitle.eState m_state = StageTitle.eState.Patch;
	/// <summary>
	/// The declared order is not the run order. The usual run is AppVersion, ServerCheck, Loading,
	/// then Start; entering ServerInfo leads to Patch, and Patch leads to Loading.
	/// </summary>
	public enum eState
	{
        ServerCheck = 0,
        AppVersion,
        ServerInfo,
        Patch,
        Loading,
        Start,
	};
    public StageTitle.eState State { get { return m_state; } } 

    /// <summary>
    /// Routes a web reply by its integer "id" field to a version or server-check handler. Any other
    /// id returns false, so the caller knows this stage did not take it.
    /// </summary>
    public override bool DispatchWebPacket(WebPacket pak)
    {
        switch (pak.GetInt("id"))
        {
            case (int)WebProtocol.eWeb.WEB_APPVERSIONCHECK_ACK: WEB_APPVERSIONCHECK_ACK(pak); return true;
            case (int)WebProtocol.eWeb.WEB_SERVERCHECK_ACK: WEB_SERVERCHECK_ACK(pak); return true;

            case (int)WebProtocol.eWeb.WEB_IOS_APPVERSIONCHECK_ACK : WEB_IOS_APPVERSIONCHECK_ACK(pak); return true;
            case (int)WebProtocol.eWeb.WEB_IOS_SERVERCHECK_ACK : WEB_IOS_SERVERCHECK_ACK(pak); return true;
        }
        return false;
    }

    /// <summary>
    /// Server availability reply. An "enable" of 1 moves to Loading. Any other value shows the
    /// server's "msg" text in an OK box whose callback, Quit, is sent to the App object.
    /// </summary>
    void WEB_SERVERCHECK_ACK(WebPacket pak)
    {
        // StateServerCheck set the bar to 0; this reply marks that step finished.
        if (m_ProgressBar != null)
        {
            m_ProgressBar.value = 1.0f;
        }

        int enable = pak.GetInt("enable");

        if (enable == 1)
        {
            ChangeState(eState.Loading);
        }
        else
        {
            string msg = pak.GetString("msg");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, App.Instance().gameObject, "Quit", string.Empty, GuiMsgBox.eType.OK);
        }
    }

    /// <summary>
    /// Version reply checked against ANDROID_STORE_VERSION. If the server's clientVersion is
    /// greater, an update box wired to CB_NewVersion on this object is shown; otherwise the flow
    /// continues to ServerCheck. Example: built-in 12 and reported 13 shows the box; 12 and 12
    /// continue.
    /// </summary>
    void WEB_APPVERSIONCHECK_ACK(WebPacket pak)
    {
        if (m_ProgressBar != null)
        {
            m_ProgressBar.value = 1.0f;
        }

        int clientVersion = pak.GetInt("clientVersion");
        if(AppDef.ANDROID_STORE_VERSION < clientVersion )
        {
            string str = TableMgr.Instance().GetString("ui_NewVersion");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(str, this.gameObject, "CB_NewVersion", string.Empty, GuiMsgBox.eType.OK);
        }
        else
        {
            ChangeState(eState.ServerCheck);
        }
    }



    /// <summary>
    /// iOS server availability reply; it follows the same rules as WEB_SERVERCHECK_ACK.
    /// </summary>
    void WEB_IOS_SERVERCHECK_ACK(WebPacket pak)
    {
        if (m_ProgressBar != null)
        {
            m_ProgressBar.value = 1.0f;
        }

        int enable = pak.GetInt("enable");

        if (enable == 1)
        {
            ChangeState(eState.Loading);
        }
        else
        {
            string msg = pak.GetString("msg");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, App.Instance().gameObject, "Quit", string.Empty, GuiMsgBox.eType.OK);
        }
    }

    /// <summary>
    /// iOS version reply; it matches WEB_APPVERSIONCHECK_ACK except that it compares against
    /// IOS_STORE_VERSION.
    /// </summary>
    void WEB_IOS_APPVERSIONCHECK_ACK(WebPacket pak)
    {
        if (m_ProgressBar != null)
        {
            m_ProgressBar.value = 1.0f;
        }

        int clientVersion = pak.GetInt("clientVersion");
        if(AppDef.IOS_STORE_VERSION < clientVersion )
        {
            string str = TableMgr.Instance().GetString("ui_NewVersion");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(str, this.gameObject, "CB_NewVersion", string.Empty, GuiMsgBox.eType.OK);
        }
        else
        {
            ChangeState(eState.ServerCheck);
        }
    }
    /// <summary>
    /// Public entry that takes whether a newer store version exists. True shows the update box
    /// wired to CB_NewVersion; false continues to ServerCheck, as the web version replies do.
    /// </summary>
    public void MarketVersionAck(bool newVersion)
    {
        if (newVersion)
        {
            string str = TableMgr.Instance().GetString("ui_NewVersion");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(str, this.gameObject, "CB_NewVersion", string.Empty, GuiMsgBox.eType.OK);
        }
        else
        {
            ChangeState(eState.ServerCheck);
        }
    }

    /// <summary>
    /// Routes a game-server packet by its Int16 ID to the handler for player keys, sign-up, login,
    /// tickets, items, nickname, friends, dungeon records or mail. Unknown IDs return false.
    /// </summary>
    public override bool DispatchPacket(NetPacket packet)
    {
        Int16 id = packet.GetID();
        switch (id)
        {
            case (Int16)Protocol.eGame.GAME_PLAYERKEY_ACK: GAME_PLAYERKEY_ACK(packet); return true;
            case (Int16)Protocol.eGame.GAME_USERNEW_ACK: GAME_USERNEW_ACK(packet); return true;
            case (Int16)Protocol.eGame.GAME_USERNEW_GUEST_ACK: GAME_USERNEW_GUEST_ACK(packet); return true;
            case (Int16)Protocol.eGame.GAME_LOGIN_ACK: GAME_LOGIN_ACK(packet); return true;
            case (Int16)Protocol.eGame.GAME_DUNGEON_TICKET_REGEN_ACK: GAME_DUNGEON_TICKET_REGEN_ACK(packet); return true;
            case (Int16)Protocol.eGame.GAME_ITEMLIST_ACK: GAME_ITEMLIST_ACK(packet); return true;
            case (Int16)Protocol.eGame.GAME_USERNICKNAME_ACK: GAME_USERNICKNAME_ACK(packet); return true;
            case (Int16)Protocol.eGame.GAME_FRIEND_LIST_ACK: GAME_FRIEND_LIST_ACK(packet); return true;
            case (Int16)Protocol.eGame.GAME_DUNGEON_RECORD_ACK: GAME_DUNGEON_RECORD_ACK(packet); return true;
            case (Int16)Protocol.eGame.GAME_POST_LIST_ACK: GAME_POST_LIST_ACK(packet); return true;

        }
        return false;
    }

    /// <summary>
    /// Four key words are popped in the order the server writes them and set on the game
    /// connection. Only then do the saved credentials decide which login or sign-up request to
    /// send.
    /// </summary>
    void GAME_PLAYERKEY_ACK(NetPacket packet)
    {
        uint gameKey1 = 0;
        uint gameKey2 = 0;
        uint gameKey3 = 0;
        uint gameKey4 = 0;

        packet.Pop(ref gameKey1);
        packet.Pop(ref gameKey2);
        packet.Pop(ref gameKey3);
        packet.Pop(ref gameKey4);

        NetGameServer.Instance().SetKey(gameKey1, gameKey2, gameKey3, gameKey4);

        // Filled from local storage by GetLocalInfo; GOOGLE is only the starting value of the ref
        // argument.
        string userUID = string.Empty;
        string strID = string.Empty;
        string strPwd = string.Empty;
        EUserAccountType type = EUserAccountType.GOOGLE;
        UserInfoManager.Instance().GetLocalInfo(ref strID, ref strPwd, ref userUID, ref type);

        // On Android and iOS there is no sign-up branch. A GUEST account logs in by its UID, and
        // any other type logs in with ID and password.
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (type == EUserAccountType.GUEST)
                NetGameServer.Instance().GAME_LOGIN_GUEST_REQ(userUID, AppDef.ANDROID_STORE_VERSION);
            else
                NetGameServer.Instance().GAME_LOGIN_REQ(strID, strPwd, AppDef.ANDROID_STORE_VERSION);
        }
        else
        {
            // On other platforms, the title GUI's JOIN sub-state sends a new-account request with
            // the saved ID and password instead of a login; GAME_USERNEW_ACK then logs in.
            if (SingletonUiSystem<GuiTitle>.Instance.SubState == GuiTitle.ESubState.JOIN)
            {
                NetGameServer.Instance().GAME_USERNEW_REQ(strID, strPwd, AppDef.ANDROID_STORE_VERSION);
            }
            else
            {
                if (type == EUserAccountType.GUEST)
                    NetGameServer.Instance().GAME_LOGIN_GUEST_REQ(userUID, AppDef.ANDROID_STORE_VERSION);
                else
                    NetGameServer.Instance().GAME_LOGIN_REQ(strID, strPwd, AppDef.ANDROID_STORE_VERSION);
            }
        }
    }
    /// <summary>
    /// Guest sign-up reply. On success the server-assigned ID is saved as ID, password and UID with
    /// type GUEST, and a guest login is sent at once. GAME_USERNEW_GUEST_ALREADY shows a message
    /// box, and other results do nothing.
    /// </summary>
    void GAME_USERNEW_GUEST_ACK(NetPacket packet)
    {
        byte result = 0;
        packet.Pop(ref result);

        switch (result)
        {
            case Protocol.ResultOK:
                {
                    uint userIndex = 0;
                    string userID = string.Empty;
                    // The index must be popped before the ID string to match the packet layout.
                    packet.Pop(ref userIndex);
                    packet.Pop(ref userID);

                    SingletonUi<GuiUserLogin>.Instance.Close();
                    SingletonUi<GuiUserJoin>.Instance.Close();

                    UserInfoManager.Instance().m_userIndex = userIndex;
                    UserInfoManager.Instance().SetLocalInfo(userID, userID, userID, EUserAccountType.GUEST);

                    NetGameServer.Instance().GAME_LOGIN_GUEST_REQ(userID, AppDef.ANDROID_STORE_VERSION);
                }
                break;
            case (byte)Protocol.eGame.GAME_USERNEW_GUEST_ALREADY:
                {
                    SingletonUiSystem<GuiMsgBox>.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_AlreadyUserID"), null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
                }
                break;
        }
    }
    /// <summary>
    /// Account sign-up reply. On success it records the user index and logs in with the ID and
    /// password read back from local info. GAME_USERNEW_ALREADY shows the duplicate-ID box, and
    /// other results do nothing.
    /// </summary>
    void GAME_USERNEW_ACK(NetPacket packet)
    {
        byte result = 0;
        packet.Pop(ref result);

        switch (result)
        {
            case Protocol.ResultOK:
                {
                    uint userIndex = 0;
                    packet.Pop(ref userIndex);

                    SingletonUi<GuiUserLogin>.Instance.Close();
                    SingletonUi<GuiUserJoin>.Instance.Close();

                    UserInfoManager.Instance().m_userIndex = userIndex;

                    string userID = string.Empty;
                    string userPW = string.Empty;
                    string userUID = string.Empty;
                    EUserAccountType type = EUserAccountType.GOOGLE;

                    UserInfoManager.Instance().GetLocalInfo(ref userID, ref userPW, ref userUID, ref type);
                    NetGameServer.Instance().GAME_LOGIN_REQ(userID, userPW, AppDef.ANDROID_STORE_VERSION);
                }
                break;
            case (byte)Protocol.eGame.GAME_USERNEW_ALREADY:
                {
                    SingletonUiSystem<GuiMsgBox>.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_AlreadyUserID"), null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
                }
                break;
        }
    }
    /// <summary>
    /// Login reply. Fields are popped strictly in the server's write order, so adding or moving one
    /// here without the server misreads every later value. Success stores the profile, currencies,
    /// timers, slot sizes, win/lose record and character roster, then goes on to the item list or
    /// the nickname prompt. GAME_LOGIN_CANNOTFIND turns into a sign-up, and any other result closes
    /// all three server connections.
    /// </summary>
    void GAME_LOGIN_ACK(NetPacket packet)
    {
        byte result = 0;
        packet.Pop(ref result);
        switch (result)
        {
            case Protocol.ResultOK:
                {
                    uint userIndex = 0;
                    string userNick = string.Empty;
                    int userLevel = 0;
                    int userExp = 0;

                    long lastTime = 0;
                    int dungeonTicket = 0;
                    int gold = 0;
                    int cash = 0;
                    int heart = 0;

                    long lastDungeonFreeTime = 0;
                    long lastShopAdsFreeTime = 0;
                    long serverTime = 0;

                    Int16 characterSlotSize = 0;
                    byte equipSlotSize = 0;
                    int upgradeStone = 0;
                    Int16 lastWorld = 0;

                    byte storeReview = 0;

                    packet.Pop(ref userIndex);
                    packet.Pop(ref userNick);
                    packet.Pop(ref userLevel);
                    packet.Pop(ref userExp);
                    packet.Pop(ref lastTime);
                    packet.Pop(ref dungeonTicket);
                    packet.Pop(ref gold);
                    packet.Pop(ref cash);
                    packet.Pop(ref heart);

                    packet.Pop(ref lastDungeonFreeTime);
                    packet.Pop(ref lastShopAdsFreeTime);
                    packet.Pop(ref serverTime);

                    packet.Pop(ref characterSlotSize);
                    packet.Pop(ref equipSlotSize);
                    packet.Pop(ref upgradeStone);
                    packet.Pop(ref lastWorld);

                    packet.Pop(ref storeReview);

                    // Each timer gets the server's current time together with its own last-free
                    // timestamp.
                    TimeManager.Instance().SetDungeonTicket(serverTime, lastDungeonFreeTime);
                    TimeManager.Instance().SetShopAds(serverTime, lastShopAdsFreeTime);

                    UserInfoManager.Instance().m_userIndex = userIndex;
                    UserInfoManager.Instance().SetUserNickName(userNick);
                    UserInfoManager.Instance().SetUserLevel(userLevel);
                    UserInfoManager.Instance().SetUserExp(userExp);
                    UserInfoManager.Instance().SetUserInfo(dungeonTicket, gold, cash, heart, lastTime, lastDungeonFreeTime, lastShopAdsFreeTime);

                    UserInfoManager.Instance().m_characterSlotSize = characterSlotSize;
                    UserInfoManager.Instance().m_equipmentSlotSize = equipSlotSize;
                    UserInfoManager.Instance().m_upgradeStone = upgradeStone;
                    UserInfoManager.Instance().m_lastWorld = lastWorld;
                    // The current world starts at the last world the server recorded.
                    UserInfoManager.Instance().m_curWorld = lastWorld;

                    // Any non-zero byte counts as true.
                    if (storeReview == 0)
                        UserInfoManager.Instance().m_storeReview = false;
                    else
                        UserInfoManager.Instance().m_storeReview = true;

                    int recordWin = 0;
                    int recordLose = 0;
                    int recordScore = 0;
                    int recordRank = 0;
                    packet.Pop(ref recordWin);
                    packet.Pop(ref recordLose);
                    packet.Pop(ref recordScore);
                    packet.Pop(ref recordRank);

                    UserInfoManager.Instance().m_recordWin = recordWin;
                    UserInfoManager.Instance().m_recordLose = recordLose;
                    UserInfoManager.Instance().m_recordScore = recordScore;
                    UserInfoManager.Instance().m_recordRank = recordRank;


                    // The count is a byte, so one login reply carries at most 255 characters.
                    byte characterUnitCount = 0;
                    packet.Pop(ref characterUnitCount);

                    UInt16 characterSlot = 0;
                    UInt16 characterUnit = 0;
                    byte characterState = 0;
                    uint characterExp = 0;
                    byte characterTeam = 0;
                    byte characterTeamPos = 0;
                    byte characterTeamPvp = 0;
                    byte characterTeamPvpPos = 0;
                    byte characterLeader = 0;
                    byte characterEnchant = 0;
                    // Reused for every character and indexed by equipment slot. Entries 1 to 8 are
                    // read for each character and copied to the same indices of
                    // PlayerInfo.m_itemList.
                    UInt16[] itemList = new UInt16[10];
                   

                    // The existing roster and player units are dropped first, so a repeated login
                    // starts from an empty roster.
                    UnitManager.Instance().ClarMyCharacterInfo();
                    UnitManager.Instance().AllRemoveMyPlayer();
                    UnitCharacter unit = null;

                    for (int i = 0; i < characterUnitCount; ++i)
                    {
                        packet.Pop(ref characterSlot);
                        packet.Pop(ref characterUnit);
                        packet.Pop(ref characterState);
                        packet.Pop(ref characterExp);
                        packet.Pop(ref characterTeam);
                        packet.Pop(ref characterTeamPos);
                        packet.Pop(ref characterTeamPvp);
                        packet.Pop(ref characterTeamPvpPos);
                        packet.Pop(ref characterLeader);
                        packet.Pop(ref characterEnchant);
                        packet.Pop(ref itemList[1]);
                        packet.Pop(ref itemList[2]);
                        packet.Pop(ref itemList[3]);
                        packet.Pop(ref itemList[4]);
                        packet.Pop(ref itemList[5]);
                        packet.Pop(ref itemList[6]);
                        packet.Pop(ref itemList[7]);
                        packet.Pop(ref itemList[8]);


                        // The table row supplies the grade needed to turn experience into a level.
                        TableCharacter.Param dbChar = TableMgr.Instance().m_tableCharacter.FindUnit(characterUnit);

                        PlayerInfo playerInfo = new PlayerInfo();
                        playerInfo.unitSlot = characterSlot;
                        playerInfo.unitID = characterUnit;
                        // The level is worked out from total experience and the unit's grade
                        // through the level table; it is not read from the packet.
                        playerInfo.level = TableMgr.Instance().m_tableCharacterLevel.GetExp2Level((int)characterExp, dbChar.Grade);
                        playerInfo.exp = (int)characterExp;
                        playerInfo.team = characterTeam;
                        playerInfo.teamPos = characterTeamPos;
                        playerInfo.teamPvp = characterTeamPvp;
                        playerInfo.teamPvpPos = characterTeamPvpPos;
                        playerInfo.leader = characterLeader;
                        playerInfo.enchant = characterEnchant;
                        playerInfo.m_itemList[1] = itemList[1];
                        playerInfo.m_itemList[2] = itemList[2];
                        playerInfo.m_itemList[3] = itemList[3];
                        playerInfo.m_itemList[4] = itemList[4];
                        playerInfo.m_itemList[5] = itemList[5];
                        playerInfo.m_itemList[6] = itemList[6];
                        playerInfo.m_itemList[7] = itemList[7];
                        playerInfo.m_itemList[8] = itemList[8];


                        UnitManager.Instance().RefreshStat(playerInfo);
                        UnitManager.Instance().AddMyCharacterInfo(playerInfo);

                        // Only characters in the dungeon team get a player unit; if AddMyPlayer
                        // returns null, SetUnitInfo is skipped.
                        if (playerInfo.team == (Int16)ETeamType.TeamType_Dungeon)
                        {
                            unit = UnitManager.Instance().AddMyPlayer(characterUnit);
                            if (unit != null)
                                unit.SetUnitInfo(playerInfo);
                        }
                    }

                    // An account without a nickname stops the load chain here.
                    // GAME_USERNICKNAME_ACK resumes it with the same item-list request once a name
                    // is accepted.
                    if (string.IsNullOrEmpty(userNick))
                    {
                        SingletonUi<GuiUserNickName>.Instance.Open();
                        return;
                    }
                    // Request 0 starts the load chain: items, then friends, dungeon records and
                    // mail, then the lobby.
                    NetGameServer.Instance().GAME_ITEMLIST_REQ(0);
                }
                return;

            // The server has no such account. The saved account type picks a guest or an
            // ID/password sign-up, and that reply then logs in.
            case (byte)Protocol.eGame.GAME_LOGIN_CANNOTFIND:
                {
                    string userID = string.Empty;
                    string userPW = string.Empty;
                    string userUID = string.Empty;
                    EUserAccountType type = EUserAccountType.GOOGLE;

                    UserInfoManager.Instance().GetLocalInfo(ref userID, ref userPW, ref userUID, ref type);

                    if (type == EUserAccountType.GUEST)
                        NetGameServer.Instance().GAME_USERNEW_GUEST_REQ(AppDef.ANDROID_STORE_VERSION);
                    else
                        NetGameServer.Instance().GAME_USERNEW_REQ(userID, userPW, AppDef.ANDROID_STORE_VERSION);
                }
                return;
        }

        // Reached for any result except success and CANNOTFIND, because both of those return
        // early.
        NetGateServer.Instance().Disconnect();
        NetGameServer.Instance().Disconnect();
        NetMsgServer.Instance().Disconnect();
    }

    /// <summary>
    /// Ticket regeneration reply. Success overwrites the stored ticket count; other results are
    /// ignored.
    /// </summary>
    void GAME_DUNGEON_TICKET_REGEN_ACK(NetPacket pak)
    {
        byte result = 0;
        pak.Pop(ref result);

        switch (result)
        {
            case Protocol.ResultOK:
                {
                    int dungeonTicket = 0;
                    pak.Pop(ref dungeonTicket);

                    UserInfoManager.Instance().m_dungeonTicket = dungeonTicket;
                }
                break;
        }
    }

    /// <summary>
    /// Item list reply, handled in two passes. Result 0 clears the item store, adds its items and
    /// requests 1; any other result only adds its items and moves on to the friend list. Example: a
    /// reply with result 0 and 40 items, then one with result 1 and 12 items, leaves 52 items and
    /// sends GAME_FRIEND_LIST_REQ.
    /// </summary>
    void GAME_ITEMLIST_ACK(NetPacket pak)
    {
        byte result = 0;
        byte itemCount = 0;
        pak.Pop(ref result);
        pak.Pop(ref itemCount);

        if (result == 0)
            ItemManager.Instance().Clear();

        UInt16 characterSlot = 0;
        UInt16 itemSlot = 0;
        UInt16 itemID = 0;
        byte itemLevel = 1;
        Int16 itemExp = 0;
        byte itemEnchant = 1;
        Int16 itemEnchantRate = 0;
        byte type = 0;

        for (int i = 0; i < itemCount; ++i)
        {
            pak.Pop(ref characterSlot);
            pak.Pop(ref itemSlot);
            pak.Pop(ref itemID);
            pak.Pop(ref itemLevel);
            pak.Pop(ref itemExp);
            pak.Pop(ref itemEnchant);
            pak.Pop(ref itemEnchantRate);
            pak.Pop(ref type);

            ItemInfo item = new ItemInfo();
            item.m_characterSlot = characterSlot;
            item.m_itemSlot = itemSlot;
            item.m_itemID = itemID;
            item.m_equipType = (eItemEquiptType)type;
            TableItem.Param dbItem = TableMgr.Instance().m_tableItem.FindItem(item.m_itemID);
            item.m_dbItem = dbItem;
            // The level is worked out from experience and the item's grade in the item table.
            item.m_level = TableMgr.Instance().m_tableItemLevel.GetExp2Level(itemExp, dbItem.Grade);
            item.m_exp = itemExp;
            item.m_enchant = itemEnchant;
            item.m_enchantRate = itemEnchantRate;
            ItemManager.Instance().AddItemInfo(item);
        }

        if (result == 0)
            NetGameServer.Instance().GAME_ITEMLIST_REQ(1);
        else
            NetGameServer.Instance().GAME_FRIEND_LIST_REQ();
    }

    /// <summary>
    /// Nickname reply. The accepted name comes from the nickname dialog's field, not from the
    /// packet. The dialog then closes and the item chain starts, as after a normal login. Not-found
    /// and duplicate results show a message without closing the dialog; other results do nothing.
    /// </summary>
    void GAME_USERNICKNAME_ACK(NetPacket pak)
    {
        byte result = 0;
        pak.Pop(ref result);

        if (result == Protocol.ResultOK)
        {
            UserInfoManager.Instance().SetUserNickName(SingletonUi<GuiUserNickName>.Instance.NickName);
            SingletonUi<GuiUserNickName>.Instance.Close();

            NetGameServer.Instance().GAME_ITEMLIST_REQ(0);
        }
        else if (result == (byte)Protocol.eGame.GAME_USERNICKNAME_CANNOTFINDID)
        {
            SingletonUiSystem<GuiMsgBox>.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotFoundID"), null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
        }
        else if (result == (byte)Protocol.eGame.GAME_USERNICKNAME_DUPLICATE)
        {
            SingletonUiSystem<GuiMsgBox>.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_AlreadyNickName"), null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
        }
    }

    /// <summary>
    /// Friend list reply. The list is cleared whatever the result, so a failed reply leaves it
    /// empty. The dungeon record request is sent either way, so the load chain goes on.
    /// </summary>
    void GAME_FRIEND_LIST_ACK(NetPacket pak)
    {
        byte result = 0;
        pak.Pop(ref result);

        UserInfoManager.Instance().m_friendList.Clear();

        if (result == Protocol.ResultOK)
        {
            // The count is a byte, so one reply carries at most 255 friends.
            byte useCount = 0;
            int userIndex = 0;
            int userLevel = 0;
            string userName = string.Empty;
            long lastTime = 0;
            int leaderUnitID = 0;
            long acceptTime = 0;
            long heartRemainTime = 0;

            pak.Pop(ref useCount);
            for (int i = 0; i < useCount; ++i)
            {
                pak.Pop(ref userIndex);
                pak.Pop(ref userLevel);
                pak.Pop(ref userName);
                pak.Pop(ref lastTime);
                pak.Pop(ref leaderUnitID);
                pak.Pop(ref acceptTime);
                pak.Pop(ref heartRemainTime);

                UserFriendInfo info = new UserFriendInfo();
                info.m_userIndex = userIndex;
                info.m_userLevel = userLevel;
                info.m_userName = userName;
                info.m_lastTime = lastTime;
                info.m_leaderUnitID = leaderUnitID;
                info.m_acceptTime = acceptTime;
                info.m_heartRemainTime = heartRemainTime;
                UserInfoManager.Instance().m_friendList.Add(info);
            }
        }

        NetGameServer.Instance().GAME_DUNGEON_RECORD_REQ();
    }

    /// <summary>
    /// Dungeon record reply. The list is cleared first, then filled on success with world, zone and
    /// star count for each entry. Mail is requested next whatever the result.
    /// </summary>
    void GAME_DUNGEON_RECORD_ACK(NetPacket pak)
    {
        byte result = 0;
        pak.Pop(ref result);
        UserInfoManager.Instance().m_recordDungeonList.Clear();

        if (result == Protocol.ResultOK)
        {
            Int16 count = 0;
            Int16 worldID = 0;
            Int16 zoneID = 0;
            byte starCount = 0;

            // An Int16 count; zero or a negative value adds nothing.
            pak.Pop(ref count);

            for (int i = 0; i < count; ++i)
            {
                pak.Pop(ref worldID);
                pak.Pop(ref zoneID);
                pak.Pop(ref starCount);

                UserRecordDungeonInfo info = new UserRecordDungeonInfo();
                info.m_worldID = worldID;
                info.m_zoneID = zoneID;
                info.m_starCount = starCount;
                UserInfoManager.Instance().m_recordDungeonList.Add(info);
            }
        }

        NetGameServer.Instance().GAME_POST_LIST_REQ();
    }

    /// <summary>
    /// Mail list reply, the last step of the load chain. It has no result byte, only an Int16 count
    /// and that many entries. Afterwards the player is marked as logged in and the stage changes to
    /// the lobby.
    /// </summary>
    void GAME_POST_LIST_ACK(NetPacket pak)
    {
        UserInfoManager.Instance().m_postList.Clear();

        Int16 postCount = 0;
        string senderName = string.Empty;
        byte itemType = 0;
        Int16 count = 0;
        long remainTime = 0;

        pak.Pop(ref postCount);
        for (int i = 0; i < postCount; ++i)
        {
            pak.Pop(ref senderName);
            pak.Pop(ref itemType);
            pak.Pop(ref count);
            pak.Pop(ref remainTime);

            UserPost postInfo = new UserPost();
            postInfo.m_friendName = senderName;
            postInfo.m_itemType = (ePostItemType)itemType;
            postInfo.m_itemCount = count;
            postInfo.m_remainTime = remainTime;

            UserInfoManager.Instance().m_postList.Add(postInfo);
        }

        UserInfoManager.Instance().m_login = true;
        StageManager.Instance().ChangeStage(eStage.Lobby, false);
    }

    /// <summary>
    /// Runs before Start. It picks the string-table language from the system language and creates
    /// the network singletons. Korean and Japanese map to their own tables; any other language,
    /// French for example, falls back to ENGLISH.
    /// </summary>
    void Awake()
    {
        if (Application.systemLanguage == SystemLanguage.Korean)
            UserInfoManager.Instance().m_language = TableString.ELauange.KOREAN;
        else if (Application.systemLanguage == SystemLanguage.Japanese)
            UserInfoManager.Instance().m_language = TableString.ELauange.JAPAN;
        else
            UserInfoManager.Instance().m_language = TableString.ELauange.ENGLISH;

        // Registers this object as StageManager's current stage.
        StageManager.Instance().CurrentStage = this;

        m_soundBgm.volume = SoundManager.Instance().BgmVolume;

        // The connections are created here, before Create starts the version check that leads to
        // login.
        NetGameServer.Instance().Create();
        NetGateServer.Instance().Create();
        NetProcess.Instance().Create();
    }
    // Use this for initialization
    void Start()
    {
        // Activating Play Games makes it the active Social platform, so Social.localUser in
        // StateLoading refers to it.
        if (Application.platform == RuntimePlatform.Android)
        {
            PlayGamesPlatform.Activate();
        }

        UserInfoManager.Instance().m_lastReviewTime = System.DateTime.Now;

        Create();
    }

    /// <summary>
    /// Resets the per-account lists, opens the title GUI, sets up ads and sound, and starts the
    /// state chain at AppVersion. It always returns true.
    /// </summary>
    public override bool Create()
    {
        base.Create();

        // Cleared here because the login chain fills each list again.
        UserInfoManager.Instance().m_friendList.Clear();
        UserInfoManager.Instance().m_recordDungeonList.Clear();
        UserInfoManager.Instance().m_postList.Clear();

        SingletonUiSystem<GuiTitle>.Instance.Open();

        if (Application.platform == RuntimePlatform.Android)
        {
            GoogleAdsMgr.Instance().RequestBanner();
            GoogleAdsMgr.Instance().RequestInterstitial();

            // On Android a banner and an interstitial are requested first; the false argument
            // turns Unity Ads test mode off.
            UnityEngine.Advertisements.Advertisement.Initialize("YOUR_ANDROID_ADS_GAME_ID", false);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UnityEngine.Advertisements.Advertisement.Initialize("YOUR_IOS_ADS_GAME_ID", false);
        }

        SoundManager.Instance().Load();

        ChangeState(eState.AppVersion);

        return true;
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    /// <summary>
    /// Escape (the Android back button) opens a quit box with OK and Cancel. It is skipped while
    /// any message box is open, so boxes don't stack.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && SingletonUiSystem<GuiMsgBox>.Instance.IsOpen() == false)
        {
            string str = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Quit");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(str, App.Instance().gameObject, "Quit", string.Empty, GuiMsgBox.eType.OK_CANCEL);
        }
    }

    /// <summary>
    /// Records the new state and starts its coroutine. Each state coroutine waits one frame first,
    /// so a state entered from a reply handler or another state begins its work on the next frame.
    /// </summary>
    void ChangeState(eState state)
    {
        m_state = state;

        switch (state)
        {
            case eState.ServerCheck: StartCoroutine(StateServerCheck()); break;
            case eState.AppVersion: StartCoroutine(StateAppVersion()); break;
            case eState.ServerInfo: StartCoroutine(StateServerInfo()); break;
            case eState.Patch: StartCoroutine(StatePatch()); break;
            case eState.Loading: StartCoroutine(StateLoading()); break;
            case eState.Start: StartCoroutine(StateStart()); break;
        }
    }
    
    /// <summary>
    /// Server availability check. It resets the label and bar, waits a frame, then sends the web
    /// check; the matching ACK handler decides the next state.
    /// </summary>
    IEnumerator StateServerCheck()
    {
        yield return null;

        m_CurrFileName = SingletonUiSystem<GuiTitle>.Instance.GetPatchFileName();
        if (m_CurrFileName != null)
        {
            m_CurrFileName.text = TableMgr.Instance().GetString("ui_ServerCheck");
        }

        m_ProgressBar = SingletonUiSystem<GuiTitle>.Instance.GetPatchProgress();
        if (m_ProgressBar != null)
        {
            m_ProgressBar.value = 0.0f;
        }

        yield return null;

        // Every platform other than Android, desktop included, sends the iOS request.
        if (Application.platform == RuntimePlatform.Android)
        {
            WebServer.Instance().WEB_SERVERCHECK_REQ();
        }
        else
        {
            WebServer.Instance().WEB_IOS_SERVERCHECK_REQ();
        }
    }

    /// <summary>
    /// First state. It switches the title GUI to its Patch view before fetching the label and bar
    /// from it, shows the app version, then asks for the store version. Android asks through
    /// PluginManager; every other platform uses the iOS web check.
    /// </summary>
    IEnumerator StateAppVersion()
    {
        yield return null;
        SingletonUiSystem<GuiTitle>.Instance.ChangeState(GuiTitle.eState.Patch);
        m_CurrFileName = SingletonUiSystem<GuiTitle>.Instance.GetPatchFileName();
        if (m_CurrFileName != null)
        {
            m_CurrFileName.text = TableMgr.Instance().GetString("ui_VersionCheck");
        }

        m_ProgressBar = SingletonUiSystem<GuiTitle>.Instance.GetPatchProgress();
        if (m_ProgressBar != null)
        {
            m_ProgressBar.value = 0.0f;
        }

        yield return null;

        SingletonUiSystem<GuiTitle>.Instance.SetVersion(UserInfoManager.Instance().m_appVersion);


        if (Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance().MarketVersionReq();
        }
        else
        {
            WebServer.Instance().WEB_IOS_APPVERSIONCHECK_REQ();
        }
        
    }
    
    /// <summary>
    /// Only sets the label and resets the bar, then moves on to Patch.
    /// </summary>
    IEnumerator StateServerInfo()
    {
        yield return null;

        m_CurrFileName = SingletonUiSystem<GuiTitle>.Instance.GetPatchFileName();
        if (m_CurrFileName != null)
        {
            m_CurrFileName.text = TableMgr.Instance().GetString("ui_ServerInfo");
        }

        m_ProgressBar = SingletonUiSystem<GuiTitle>.Instance.GetPatchProgress();
        if (m_ProgressBar != null)
        {
            m_ProgressBar.value = 0.0f;
        }

        yield return null;
        ChangeState(eState.Patch);
    }

    /// <summary>
    /// Shows a fixed status text, empties Unity's asset-bundle cache, fills the bar and goes to
    /// Loading.
    /// </summary>
    IEnumerator StatePatch()
    {
        yield return null;

        m_CurrFileName = SingletonUiSystem<GuiTitle>.Instance.GetPatchFileName();
        if (m_CurrFileName != null)
        {
            m_CurrFileName.text = "최신 리소스를 확인중입니다...";
        }

        m_ProgressBar = SingletonUiSystem<GuiTitle>.Instance.GetPatchProgress();
        if (m_ProgressBar != null)
        {
            m_ProgressBar.value = 0.0f;
        }

        yield return null;

        // Deletes every cached asset bundle, so bundles are fetched again the next time they are
        // requested.
        Caching.CleanCache();
        
        if (m_ProgressBar != null)
        {
            m_ProgressBar.value = 1.0f;
        }
        ChangeState(eState.Loading);
    }

    /// <summary>
    /// Downloads the patch list text. An error logs the URL and throws, which ends this coroutine.
    /// On success the text is stored and PatchInfoDone parses it and downloads each listed file.
    /// </summary>
    IEnumerator DownloadPatchInfo(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            CLog.Log("error url: " + url);
            throw new Exception("WWW download: " + www.error);
        }

        CLog.Log("success: " + url);

        m_PatchInfo = www.text;
        StartCoroutine(PatchInfoDone());
        www.Dispose();
    }
    /// <summary>
    /// Parses the patch list, downloads each file in turn, then moves to Loading. Each child of the
    /// root element needs Name, Version and CRC attributes, and XML comments are skipped. A missing
    /// attribute, or a Version or CRC that is not a number, throws.
    /// </summary>
    IEnumerator PatchInfoDone()
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(m_PatchInfo);
        if (xmlDoc != null)
        {
            XmlElement element = xmlDoc.DocumentElement as XmlElement;
            if (element != null)
            {
                XmlNodeList dataNodeList = element.ChildNodes;
                if (dataNodeList != null)
                {
                    foreach (XmlNode ele in dataNodeList)
                    {
                        if (ele.GetType() == typeof(XmlComment))
                            continue;

                        String name = ele.Attributes.GetNamedItem("Name").Value;
                        int version = int.Parse(ele.Attributes.GetNamedItem("Version").Value);
                        uint crc = uint.Parse(ele.Attributes.GetNamedItem("CRC").Value);

                        PatchInfo info = new PatchInfo();
                        info.m_Name = name;
                        info.m_Version = version;
                        info.m_Crc = crc;

                        m_PatchInfoList.Add(info);
                    }
                }
            }
        }

        string platform = string.Empty;

        // Yielding on StartCoroutine waits for each download to finish before the next one starts.
        // The label counts progress; for example, the second of five files shows (2/5).
        for (int i = 0; i < m_PatchInfoList.Count; ++i)
        {
            m_CurrFileName.text = string.Format("{0}({1}/{2})",  "최신 리소스를 확인중입니다...", i + 1, m_PatchInfoList.Count );

            PatchInfo info = m_PatchInfoList[i];
            string fileURL = string.Format("{0}{1}", AppDef.PATCH_URL, info.m_Name);
            yield return StartCoroutine(DownloadFile(fileURL, info.m_Name, info.m_Version, info.m_Crc ));
        }

        // platform is empty, so this waits one frame before Loading.
        if (platform.Length == 0)
        {
            yield return null;
        }

        ChangeState(eState.Loading);
        yield return null;
    }

    /// <summary>
    /// Waits for AssetBundleManager to fetch one bundle, passing the shared bar and label so it can
    /// report progress.
    /// </summary>
    IEnumerator DownloadFile(string url, string fileName, int version, uint crc)
    {
        yield return StartCoroutine(AssetBundleManager.Instance().DownAsset(url, fileName, version, crc, m_ProgressBar, m_CurrFileName));
    }

    /// <summary>
    /// Marks patching as complete, has StageManager load, then starts sign-in by platform. Android
    /// authenticates the Social user. iOS initialises or activates the Facebook SDK and goes
    /// straight to Start. Other platforms show the title GUI's login form and wait there.
    /// </summary>
    IEnumerator StateLoading()
    {
        yield return null;



        m_CurrFileName = SingletonUiSystem<GuiTitle>.Instance.GetPatchFileName();        

        StageManager.Instance().SetPatchComplete(true);
        StageManager.Instance().Loading();

        if (m_ProgressBar != null)
        {
            m_ProgressBar.value = 1.0f;
        }
        if (m_CurrFileName != null)
        {
            m_CurrFileName.text = TableMgr.Instance().GetString("ui_Login");
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            SingletonUiSystem<GuiTitle>.Instance.SetVisibleLogin(false);
            // The account type is set to GOOGLE here, while the local info saved after
            // authentication uses type NULL.
            UserInfoManager.Instance().m_eUserAccountType = EUserAccountType.GOOGLE;

            if (Social.localUser.authenticated == false)
            {
                Social.localUser.Authenticate(HandleAuthenticated);
            }
            else
            {
                // Already signed in: the Social user ID is used as both ID and password, with an
                // empty UID.
                UserInfoManager.Instance().SetLocalInfo(Social.localUser.id, Social.localUser.id, string.Empty, EUserAccountType.NULL);
                
                ChangeState(eState.Start);
            }


        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (m_CurrFileName != null)
            {
                m_CurrFileName.text = string.Empty;
            }

            // Init runs only while the SDK reports it is not initialised; later visits only log an
            // app activation. Start is entered without waiting for OnInitComplete.
            if (!FB.IsInitialized)
            {
                FB.Init(OnInitComplete, OnHideUnity);
            }
            else
            {
                FB.ActivateApp();
            }

            ChangeState(eState.Start);
        }
        else
        {
            UserInfoManager.Instance().m_eUserAccountType = EUserAccountType.NORMAL;
            SingletonUiSystem<GuiTitle>.Instance.ChangeState(GuiTitle.eState.Login);
        }
    }

    /// <summary>
    /// Callback for the Social authentication started in StateLoading. Success saves the Social ID
    /// as both ID and password and moves to Start.
    /// </summary>
    void HandleAuthenticated(bool success)
    {
        if (success)
        {
            UserInfoManager.Instance().SetLocalInfo(Social.localUser.id, Social.localUser.id, string.Empty, EUserAccountType.NULL);
            ChangeState(eState.Start);
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android )
            {
                PlayGamesPlatform.Instance.SignOut();
            }
            // Without the platform's account the ID login is offered, as on the desktop.
            SingletonUiSystem<GuiTitle>.Instance.ChangeState(GuiTitle.eState.Login);
        }
    }
    /// <summary>
    /// Last state: it fills the bar over two frames, then switches the title GUI to its Start view.
    /// </summary>
    IEnumerator StateStart()
    {
        yield return null;

        if (m_ProgressBar != null)
        {
            m_ProgressBar.value = 1.0f;
        }

        yield return null;

        SingletonUiSystem<GuiTitle>.Instance.ChangeState(GuiTitle.eState.Start);
    }

    /// <summary>
    /// Message-box callback that quits through App.
    /// </summary>
    void CB_Quit()
    {
        App.Instance().Quit();
    }

    void CB_Logout()
    {
        StageManager.Instance().Logout();
    }

    /// <summary>
    /// Update-box callback that opens the store page for Android or iOS; other platforms do
    /// nothing.
    /// </summary>
    void CB_NewVersion()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance().WebPage("https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_NAME");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PluginManager.Instance().WebPage("itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID");
        }
    }

    /// <summary>
    /// Facebook SDK init callback. If the SDK came up it logs an app activation; otherwise it
    /// writes a debug message.
    /// </summary>
    void OnInitComplete()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Hide callback passed to FB.Init; this stage does nothing when the SDK hides or shows the
    /// game.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
    }
}
