/*
 * Keeps one game-server connection component alive across scene loads and turns each request call
 * into a packet. Instance reuses a component already in the scene or creates a new GameObject for
 * it. Unity calls Update every frame, which drains socket events, then received packets, then runs
 * Process; Process sends a ping at most once per 60 seconds while connected and logged in. Each
 * request method builds a NetPacket tagged with a protocol ID, pushes its arguments in a fixed
 * order that the server must read back in the same order and with the same widths, and passes it
 * to Send. A disconnect opens a message box whose OK button calls back into this component by
 * method name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NetGameServer : NetStreamSocket
{
    private uint m_userID;
    public NetGameServer() { }      // default constructor
    /// <summary>
    /// Cached singleton returned by Instance; Destroy resets it to null so the next Instance call
    /// finds or builds a fresh component.
    /// </summary>
    protected static NetGameServer m_instance = null;

    public void SetUserID(uint userID)
    {
        m_userID = userID;
    }

    // Get Instance
    public static NetGameServer Instance()
    {
        // Unity's overloaded == also treats a destroyed component as null, so a destroyed instance
        // is replaced rather than returned.
        if (m_instance == null)
        {
            // Prefers a component that already exists in a loaded scene, so only one connection
            // object is created when one was placed in a scene.
            m_instance = GameObject.FindObjectOfType(typeof(NetGameServer)) as NetGameServer;
            if (m_instance == null)
            {
                GameObject instanceObj = new GameObject("NetGameServer");
                m_instance = instanceObj.AddComponent<NetGameServer>();
                // Keeps the created object across scene loads; Awake also does this for components
                // that were placed in a scene.
                GameObject.DontDestroyOnLoad(instanceObj);
            }
        }
        return m_instance;
    }

    // ---------------------------------------------------
    override public void onConnectSuccess(NetStreamSocket netSocket)
    {
        Debug.Log("game onConnectSuccess");
        // The base handler runs after the log line, so any state it sets is in place before the
        // caller continues.
        base.onConnectSuccess(netSocket);
    }
    override public void onConnectFail(NetStreamSocket netSocket)
    {
        Debug.Log("game onConnectFail");
        base.onConnectFail(netSocket);
    }
    override public void onDisconnect(NetStreamSocket netSocket)
    {
        Debug.Log("game onDisconnect");
        base.onDisconnect(netSocket);

        // The text is looked up by key; the box is given this GameObject and the method name
        // "OnButton_GoTitle", so that string must change if the method below is renamed.
        string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Disconnect");        
        SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, gameObject, "OnButton_GoTitle", string.Empty, GuiMsgBox.eType.OK);
    }
    /// <summary>
    /// Reached only through the message box callback name; if the title scene is already loaded it
    /// does nothing.
    /// </summary>
    void OnButton_GoTitle()
    {
        if (Application.loadedLevelName != "SceneTitle")
        {
            // StageManager.Disconnect is called only outside the title scene, so pressing OK on
            // the title scene leaves the stage state as it is.
            StageManager.Instance().Disconnect();
        }
    }

    // ---------------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        GameObject.DontDestroyOnLoad(gameObject);
        // Turns on the base class's loading-network flag for this connection; the message server
        // turns the same flag off.
        m_enableLoadingNetwork = true;
    }
    public override void Create()
    {
        base.Create();
    }    
    public override void Destroy()
    {
        base.Destroy();

        // Unity's implicit bool on an Object is false for null or destroyed objects, so a second
        // Destroy call skips this block.
        if (m_instance)
        {
            // DestroyImmediate removes the object at once rather than at the end of the frame, and
            // clearing m_instance lets Instance rebuild it later.
            GameObject.DestroyImmediate(m_instance.gameObject);
            m_instance = null;
        }
    }
    public void OnApplicationPause(bool pause)
    {
        // Returning early leaves m_isApplicationPause as it was, so a pause or resume while
        // billing is in progress is not recorded at all.
        if (PluginManager.Instance().isBilling() == true)
        {
            // 결제 중엔 disconnect되면 안된다.
            return;
        }

        // The game connection only records the pause state here; unlike the message server it does
        // not disconnect on pause.
        m_isApplicationPause = pause;
        CLog.Log("OnApplicationPause");
    }
    void OnApplicationQuit()
    {
        Disconnect();
    }
    void Update()
    {
        DispatchEvent();
        DispatchPacket();
        Process();
    }
    protected override void Process()
    {
        base.Process();
        // Both checks must hold: no ping is sent before login finishes or while the socket is
        // down, and the timer is left untouched then.
        if (IsConnect() && UserInfoManager.Instance().m_login)
        {            
            // 60초가 지났으면
            if ((System.DateTime.Now - m_lastPingTime).TotalSeconds >= 60)
            {
                // The timestamp is reset before sending, so the next ping is measured from this
                // moment; for example 59.9 elapsed seconds skips the ping and 60.0 sends it.
                m_lastPingTime = System.DateTime.Now;

                // 심장박동
                GAME_PING_REQ();
            }
        }
    }

    // 게임서버 요청
    public void GAME_USERNEW_REQ(string id, string pw, uint version)
    {
        // Wire layout is id (2-byte length plus UTF-8 bytes), pw in the same form, then a 4-byte
        // version.
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_USERNEW_REQ);
        packet.Push(id);
        packet.Push(pw);
        packet.Push(version);
        Send(packet);
    }
    public void GAME_USERNEW_GUEST_REQ(uint version)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_USERNEW_GUEST_REQ);
        packet.Push(version);
        Send(packet);
    }
    public void GAME_LOGIN_REQ(string id, string pw, uint version)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_LOGIN_REQ);
        packet.Push(id);
        packet.Push(pw);
        packet.Push(version);
        Send(packet);
    }
    /// <summary>
    /// Guest login sends the id string followed by the 4-byte version, with no password field.
    /// </summary>
    public void GAME_LOGIN_GUEST_REQ(string id, uint version)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_LOGIN_GUEST_REQ);
        packet.Push(id);
        packet.Push(version);
        Send(packet);
    }

    /// <summary>
    /// The body is a single byte holding the equipment type.
    /// </summary>
    public void GAME_ITEMLIST_REQ(byte equipType)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_ITEMLIST_REQ);
        packet.Push(equipType);
        Send(packet);
    }
    public void GAME_USERNICKNAME_REQ(uint id, string nickName)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_USERNICKNAME_REQ);
        packet.Push(nickName);
        Send(packet);
    }

    /// <summary>
    /// Body is two 2-byte values, world then zone, 4 bytes in all.
    /// </summary>
    public void GAME_DUNGEON_START_REQ(Int16 world, Int16 zone)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_DUNGEON_START_REQ);
        packet.Push(world);
        packet.Push(zone);
        Send(packet);
    }
    public void GAME_DUNGEON_TICKET_REGEN_REQ()
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_DUNGEON_TICKET_REGEN_REQ);
        Send(packet);
    }

    /// <summary>
    /// Body layout is 4-byte user index, 2-byte slot, then three single bytes, 9 bytes in all.
    /// </summary>
    public void GAME_CHARACTER_TEAM_CHANGE_REQ(int userIndex, UInt16 characterSlot, byte teamType, byte team, byte teamPos)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_CHARACTER_TEAM_CHANGE_REQ);
        packet.Push(userIndex);
        packet.Push(characterSlot);
        packet.Push(teamType);
        packet.Push(team);
        packet.Push(teamPos);
        Send(packet);
    }
    /// <summary>
    /// All three values are pushed as 4-byte ints, giving a 12-byte body.
    /// </summary>
    public void GAME_CHARACTER_LEADER_CHANGE_REQ(int userIndex, int characterSlot, int heroID)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_CHARACTER_LEADER_CHANGE_REQ);
        packet.Push(userIndex);
        packet.Push(characterSlot);
        packet.Push(heroID);
        Send(packet);
    }
    public void GAME_BUY_PRODUCT_REQ(int productID)
    {
        NetPacket packet = new NetPacket(1438);
        packet.Push(productID);
        Send(packet);
    }
    /// <summary>
    /// Hero ID goes as 4 bytes and price as 2 bytes, so prices must fit in a signed 16-bit value.
    /// </summary>
    public void GAME_BUY_CHARACTER_REQ(int heroID, Int16 price)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_BUY_CHARACTER_REQ);
        packet.Push(heroID);
        packet.Push(price);
        Send(packet);
    }
    public void GAME_BUY_USER_CHARACTER_SLOT_REQ(int productID)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_BUY_USER_CHARACTER_SLOT_REQ);
        packet.Push(productID);
        Send(packet);
    }
    /// <summary>
    /// Slot is 4 bytes and price an unsigned 2-byte value, so sell prices range from 0 to 65535.
    /// </summary>
    public void GAME_SELL_CHARACTER_REQ(int unitSlot, UInt16 sellPrice)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_SELL_CHARACTER_REQ);
        packet.Push(unitSlot);
        packet.Push(sellPrice);
        Send(packet);
    }
    public void GAME_ITEM_EQUIP_CHANGE_REQ(int characterSlot, int itemSlot, byte equipType, byte equipPart)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_ITEM_EQUIP_CHANGE_REQ);
        packet.Push(characterSlot);
        packet.Push(itemSlot);
        packet.Push(equipType);
        packet.Push(equipPart);
        Send(packet);
    }
    public void GAME_SELL_ITEM_REQ(int itemSlot)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_SELL_ITEM_REQ);
        packet.Push(itemSlot);
        Send(packet);
    }
    /// <summary>
    /// Layout is gold (2 bytes), target slot (2 bytes), a 4-byte count, then one m_itemSlot per
    /// source item in list order; an empty list sends count 0 with no slots after it.
    /// </summary>
    public void GAME_ITEM_LEVELUP_REQ(UInt16 gold, UInt16 destItemSlot, List<ItemInfo> srcItemInfoList)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_ITEM_LEVELUP_REQ);
        packet.Push(gold);
        packet.Push(destItemSlot);

        // The count is pushed as a 4-byte int, unlike the dungeon result request, which sends its
        // count as 2 bytes.
        int count = srcItemInfoList.Count;
        packet.Push(count);
        for (int i = 0; i < srcItemInfoList.Count; i++)
        {
            ItemInfo item = srcItemInfoList[i];
            packet.Push(item.m_itemSlot);
        }
        Send(packet);
    }
    public void GAME_PUSH_ID_REQ(string pushID)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_PUSH_ID_REQ);
        packet.Push(pushID);
        Send(packet);
    }
    /// <summary>
    /// Same layout as the level-up request without the leading gold field.
    /// </summary>
    public void GAME_ITEM_ENCHANTUP_REQ(UInt16 destItemSlot, List<ItemInfo> srcItemInfoList)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_ITEM_ENCHANTUP_REQ);
        packet.Push(destItemSlot);

        int count = srcItemInfoList.Count;
        packet.Push(count);
        for (int i = 0; i < srcItemInfoList.Count; i++)
        {
            ItemInfo item = srcItemInfoList[i];
            packet.Push(item.m_itemSlot);
        }
        Send(packet);
    }
    public void GAME_BUY_ITEM_SLOT_REQ(int productID)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_BUY_ITEM_SLOT_REQ);
        packet.Push(productID);
        Send(packet);
    }
    /// <summary>
    /// Body is three unsigned 2-byte values in the order gold, target slot, source slot.
    /// </summary>
    public void GAME_ITEM_MIX_REQ(UInt16 gold, UInt16 destItemSlot, UInt16 srcItemSlot)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_ITEM_MIX_REQ);
        packet.Push(gold);
        packet.Push(destItemSlot);
        packet.Push(srcItemSlot);
        Send(packet);
    }
    public void GAME_ITEM_UPGRADE_REQ(UInt16 destItemSlot)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_ITEM_UPGRADE_REQ);
        packet.Push(destItemSlot);
        Send(packet);
    }

    /// <summary>
    /// Same three-field layout as the item mix request, but with hero slots.
    /// </summary>
    public void GAME_HERO_ENCHANTUP_REQ(UInt16 gold, UInt16 destHeroSlot, UInt16 srcHeroSlot)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_HERO_ENCHANTUP_REQ);
        packet.Push(gold);
        packet.Push(destHeroSlot);
        packet.Push(srcHeroSlot);
        Send(packet);
    }

    public void GAME_HERO_MIX_REQ(UInt16 gold, UInt16 destHeroSlot, UInt16 srcHeroSlot)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_HERO_MIX_REQ);
        packet.Push(gold);
        packet.Push(destHeroSlot);
        packet.Push(srcHeroSlot);
        Send(packet);
    }

    /// <summary>
    /// Receiver ID (4 bytes) comes before the length-prefixed UTF-8 message.
    /// </summary>
    public void GAME_CHAT_REQ(uint recverID, string msg)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_CHAT_REQ);
        packet.Push(recverID);
        packet.Push(msg);
        Send(packet);
    }
    /// <summary>
    /// Besides sending the heartbeat, this closes the loading-network window right after Send
    /// returns.
    /// </summary>
    public void GAME_PING_REQ()
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_PING_REQ);
        Send(packet);

        // 로딩네트워크 스킵
        SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();
    }
    /// <summary>
    /// Layout is two bytes, four 2-byte values, a 2-byte unit count, then a 4-byte slot per unit;
    /// with two units the body is 1+1+2+2+2+2+2+4+4 = 20 bytes.
    /// </summary>
    public void GAME_DUNGEON_RESULT_REQ(byte success, byte starCount, Int16 worldID, Int16 ZoneID, UInt16 dropGold, UInt16 dropExp, List<UnitCharacter> unitList)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_DUNGEON_RESULT_REQ);
        packet.Push(success);
        packet.Push(starCount);
        packet.Push(worldID);
        packet.Push(ZoneID);
        packet.Push(dropGold);
        packet.Push(dropExp);

        // The cast to Int16 wraps for lists longer than 32767 entries, so the count would no
        // longer match the slots that follow.
        Int16 unitCharacterCount = (Int16)unitList.Count;
        packet.Push(unitCharacterCount);
        for (int i = 0; i < unitList.Count; i++)
        {
            int unitSlot = unitList[i].GetUnitInfo().unitSlot;
            packet.Push(unitSlot);
        }
        Send(packet);
    }

    public void GAME_FRIEND_RECOMMAND_REQ()
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_FRIEND_RECOMMAND_REQ);
        Send(packet);
    }
    public void GAME_FRIEND_SEARCH_REQ(string userName)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_FRIEND_SEARCH_REQ);
        packet.Push(userName);
        Send(packet);
    }
    public void GAME_FRIEND_ADD_REQ(uint friendUserIndex)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_FRIEND_ADD_REQ);
        packet.Push(friendUserIndex);
        Send(packet);
    }
    public void GAME_FRIEND_LIST_REQ()
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_FRIEND_LIST_REQ);
        Send(packet);
    }
    public void GAME_FRIEND_ACCEPT_ADD_REQ(uint friendUserIndex)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_FRIEND_ACCEPT_ADD_REQ);
        packet.Push(friendUserIndex);
        Send(packet);
    }
    public void GAME_FRIEND_ACCEPT_DEL_REQ(uint friendUserIndex)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_FRIEND_ACCEPT_DEL_REQ);
        packet.Push(friendUserIndex);
        Send(packet);
    }
    public void GAME_FRIEND_DEL_REQ(uint friendUserIndex)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_FRIEND_DEL_REQ);
        packet.Push(friendUserIndex);
        Send(packet);
    }

    public void GAME_DUNGEON_RECORD_REQ()
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_DUNGEON_RECORD_REQ);
        Send(packet);
    }
    public void GAME_ARENA_RECORD_REQ(Byte type)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_ARENA_RECORD_REQ);
        packet.Push(type);
        Send(packet);
    }
    public void GAME_ARENA_START_REQ(int totalHeroExp)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_ARENA_START_REQ);
        packet.Push(totalHeroExp);
        Send(packet);
    }
    public void GAME_ARENA_RANKING_LIST_REQ()
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_ARENA_RANKING_LIST_REQ);
        Send(packet);
    }

    public void GAME_FRIEND_HEART_SEND_REQ(uint friendUserIndex)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_FRIEND_HEART_SEND_REQ);
        packet.Push(friendUserIndex);
        Send(packet);
    }
    public void GAME_FRIEND_VIEW_REQ(uint friendUserIndex, EGameMode eGameMode)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_FRIEND_VIEW_REQ);
        packet.Push(friendUserIndex);
        // The game mode enum is sent as one byte, so its values must lie between 0 and 255 to
        // arrive unchanged.
        packet.Push((byte)eGameMode);
        Send(packet);
    }
    public void GAME_FRIEND_CHARACTER_LIST_REQ(uint friendUserIndex)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_FRIEND_CHARACTER_LIST_REQ);
        packet.Push(friendUserIndex);
        Send(packet);
    }

    public void GAME_POST_LIST_REQ()
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_POST_LIST_REQ);
        Send(packet);
    }
    /// <summary>
    /// The post is identified by sender name, item type as one byte, and remaining time; the server
    /// must match on these three fields.
    /// </summary>
    public void GAME_POST_RECV_REQ(UserPost post)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_POST_RECV_REQ);
        packet.Push(post.m_friendName);
        packet.Push((byte)post.m_itemType);
        packet.Push(post.m_remainTime);
        Send(packet);
    }

    public void GAME_REVIEW_REQ()
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_REVIEW_REQ);
        Send(packet);
    }
    
    /// <summary>
    /// The coupon text is sent as a 2-byte byte length followed by its UTF-8 bytes.
    /// </summary>
    public void GAME_COUPON_REQ(string coupon)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGame.GAME_COUPON_REQ);
        packet.Push(coupon);
        Send(packet);
    }
}
