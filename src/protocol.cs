/// <summary>
/// Numeric message identifiers for three server connections, kept in non-overlapping bands that
/// start at GateFirst, GameFirst and MsgFirst, plus a separate enum for web requests. Each request
/// id is followed by its acknowledgement at the next number. Result codes for an exchange are small
/// explicit values placed in the same enum, framed by the shared ResultOK and DatabaseError bytes.
/// </summary>
public class Protocol
{
    /// <summary>
    /// Zero is kept apart from every band, since all gate, game and message ids start at 500 or
    /// above.
    /// </summary>
    public const ushort Disconnected = 0;
    /// <summary>
    /// Band sizes: gate ids run 500 to 527, game ids 1400 to 1551 and message ids 1800 to 1843, so
    /// a new id must stay below the next base to avoid colliding.
    /// </summary>
    public const ushort GateFirst = 500;
    public const ushort GameFirst = 1400;
    public const ushort MsgFirst = 1800;
    /// <summary>
    /// These are byte results; the per-message codes such as 1, 2, 3, 9 or 10 fall between 0 for
    /// success and 255 for a database failure.
    /// </summary>
    public const byte ResultOK = 0;
    public const byte DatabaseError = 255;

    /// <summary>
    /// The enum's underlying type is int, so GateFirst + 0 becomes an int constant here, not a
    /// ushort.
    /// </summary>
    public enum eGate
    {
        GATE_PLAYERKEY_REQ = (GateFirst + 0),
        GATE_PLAYERKEY_ACK = (GateFirst + 1),

        GATE_LOGIN_REQ = (GateFirst + 2),
        GATE_LOGIN_ACK = (GateFirst + 3),
        /// <summary>
        /// Result codes live in the same enum as message ids, so values repeat:
        /// LOGINRESULT_CANNOTFIND and GATE_USERNEW_ALREADY are both 1. A switch listing both as
        /// cases does not compile, and ToString on 1 may return either name.
        /// </summary>
        LOGINRESULT_CANNOTFIND = 1,
        LOGINRESULT_WRONGPASSWORD = 2,
        LOGINRESULT_BLOCK = 3,
        /// <summary>
        /// Login results skip 4 through 8; 9 and 10 are set explicitly.
        /// </summary>
        LOGINRESULT_DUPLICATE = 9,
        LOGINRESULT_WRONGVERSION = 10,

        GATE_USERNEW_REQ = (GateFirst + 4),
        GATE_USERNEW_ACK = (GateFirst + 5),
        GATE_USERNEW_ALREADY = 1,

        /// <summary>
        /// GateFirst + 6 through + 19 are unassigned, so the world list request is 520.
        /// </summary>
        GATE_WORLDLIST_REQ = (GateFirst + 20),
        GATE_WORLDLIST_ACK = (GateFirst + 21),

        GATE_GAMESERVERLIST_REQ = (GateFirst + 22),
        GATE_GAMESERVERLIST_ACK = (GateFirst + 23),

        GATE_PING_REQ = (GateFirst + 24),
        GATE_PING_ACK = (GateFirst + 25),

        GATE_MSGSERVER_REQ = (GateFirst + 26),
        GATE_MSGSERVER_ACK = (GateFirst + 27)
    }; // eGate

    public enum eGame
    {
        GAME_PLAYERKEY_REQ = (GameFirst + 0),
        GAME_PLAYERKEY_ACK = (GameFirst + 1),

        GAME_USERNEW_REQ = (GameFirst + 2),
        GAME_USERNEW_ACK = (GameFirst + 3),
        GAME_USERNEW_ALREADY = 1,

        GAME_LOGIN_REQ = (GameFirst + 4),
        GAME_LOGIN_ACK = (GameFirst + 5),
        /// <summary>
        /// These repeat the gate login codes 1, 2, 3 and 9, but only the gate enum has a
        /// wrong-version code (10).
        /// </summary>
        GAME_LOGIN_CANNOTFIND = 1,
        GAME_LOGIN_WRONGPASSWORD = 2,
        GAME_LOGIN_BLOCK = 3,
        GAME_LOGIN_DUPLICATE = 9,

        GAME_LOADAVATAR_REQ = (GameFirst + 6),
        GAME_LOADAVATAR_ACK = (GameFirst + 7),
        GAME_LOADAVATAR_LOADERROR = 1,

        GAME_ITEMLIST_REQ = (GameFirst + 8),
        GAME_ITEMLIST_ACK = (GameFirst + 9),

        /// <summary>
        /// GameFirst + 10 and + 11 are skipped, so logout is 1412 and 1413; the logout reason codes
        /// 1 to 4 share values with the login results above.
        /// </summary>
        GAME_LOGOUT_REQ = (GameFirst + 12),
        GAME_LOGOUT_ACK = (GameFirst + 13),
        GAME_LOGOUT_PLAYER = 1,
        GAME_LOGOUT_DUPLICATE = 2,
        GAME_LOGOUT_MASTERKICK = 3,
        GAME_LOGOUT_GAMEGUARD = 4,

        GAME_WORLDLIST_REQ = (GameFirst + 14),
        GAME_WORLDLIST_ACK = (GameFirst + 15),

        GAME_GAMESERVERLIST_REQ = (GameFirst + 16),
        GAME_GAMESERVERLIST_ACK = (GameFirst + 17),

        GAME_PING_REQ = (GameFirst + 18),
        GAME_PING_ACK = (GameFirst + 19),

        GAME_KNOCKSERVER_REQ = (GameFirst + 20),
        GAME_KNOCKSERVER_ACK = (GameFirst + 21),
        GAME_KNOCKSERVER_FULL = 1,

        GAME_CHAT_NOTICE_REQ = (GameFirst + 22),
        GAME_CHAT_NOTICE_ACK = (GameFirst + 23),

        GAME_CHAT_TARGETNOTICE_REQ = (GameFirst + 24),
        GAME_CHAT_TARGETNOTICE_ACK = (GameFirst + 25),

        GAME_USERNICKNAME_REQ = (GameFirst + 28),
        GAME_USERNICKNAME_CANNOTFINDID = 1,
        GAME_USERNICKNAME_DUPLICATE = 2,
        GAME_USERNICKNAME_ACK = (GameFirst + 29),

        GAME_DUNGEON_START_REQ = (GameFirst + 30),
        GAME_DUNGEON_START_NOTFINDID = 1,
        GAME_DUNGEON_START_NOTTICKET = 2,
        GAME_DUNGEON_START_ACK = (GameFirst + 31),


        GAME_DUNGEON_TICKET_REGEN_REQ = (GameFirst + 32),
        GAME_DUNGEON_TICKET_REGEN_ACK = (GameFirst + 33),


        GAME_CHARACTER_TEAM_CHANGE_REQ = (GameFirst + 34),
        GAME_CHARACTER_TEAM_CHANGE_ACK = (GameFirst + 35),

        GAME_CHARACTER_LEADER_CHANGE_REQ = (GameFirst + 36),
        GAME_CHARACTER_LEADER_CHANGE_ACK = (GameFirst + 37),

        GAME_BUY_PRODUCT_REQ = (GameFirst + 38),
        GAME_BUY_PRODUCT_ACK = (GameFirst + 39),
        /// <summary>
        /// The purchase result starts at 2; value 1 here resolves only to names from other
        /// exchanges.
        /// </summary>
        GAME_BUY_PRODUCT_NOTHAVEPRICE = 2,

        GAME_BUY_USER_CHARACTER_SLOT_REQ = (GameFirst + 40),
        GAME_BUY_USER_CHARACTER_SLOT_ACK = (GameFirst + 41),
        GAME_BUY_USER_CHARACTER_SLOT_NOTPRICETYPE = 2,
        GAME_BUY_USER_CHARACTER_SLOT_NOTHAVEPRICE = 3,

        GAME_SELL_CHARACTER_REQ = (GameFirst + 42),
        GAME_SELL_CHARACTER_ACK = (GameFirst + 43),

        GAME_ITEM_EQUIP_CHANGE_REQ = (GameFirst + 44),
        GAME_ITEM_EQUIP_CHANGE_ACK = (GameFirst + 45),

        GAME_SELL_ITEM_REQ = (GameFirst + 46),
        GAME_SELL_ITEM_ACK = (GameFirst + 47),

        GAME_ITEM_LEVELUP_REQ = (GameFirst + 48),
        GAME_ITEM_LEVELUP_ACK = (GameFirst + 49),

        GAME_PUSH_ID_REQ = (GameFirst + 50),
        GAME_PUSH_ID_ACK = (GameFirst + 51),

        GAME_ITEM_ENCHANTUP_REQ = (GameFirst + 52),
        GAME_ITEM_ENCHANTUP_ACK = (GameFirst + 53),

        GAME_BUY_ITEM_SLOT_REQ  = (GameFirst + 54),
        GAME_BUY_ITEM_SLOT_ACK = (GameFirst + 55),
        GAME_BUY_ITEM_SLOT_LIMIT = 1,

        GAME_ITEM_MIX_REQ = (GameFirst + 56),
        GAME_ITEM_MIX_ACK = (GameFirst + 57),

        GAME_ITEM_UPGRADE_REQ = (GameFirst + 58),
        GAME_ITEM_UPGRADE_ACK = (GameFirst + 59),

        GAME_CHAT_REQ = (GameFirst + 60),
        GAME_CHAT_ACK = (GameFirst + 61),

        GAME_DUNGEON_RESULT_REQ = (GameFirst + 62),
        GAME_DUNGEON_RESULT_ACK = (GameFirst + 63),

        GAME_FRIEND_RECOMMAND_REQ = (GameFirst + 64),
        GAME_FRIEND_RECOMMAND_ACK = (GameFirst + 65),

        GAME_FRIEND_SEARCH_REQ = (GameFirst + 66),
        GAME_FRIEND_SEARCH_ACK = (GameFirst + 67),

        GAME_FRIEND_ADD_REQ = (GameFirst + 68),
        GAME_FRIEND_ADD_ACK = (GameFirst + 69),

        GAME_FRIEND_LIST_REQ = (GameFirst + 70),
        GAME_FRIEND_LIST_ACK = (GameFirst + 71),

        GAME_FRIEND_ACCEPT_ADD_REQ = (GameFirst + 72),
        GAME_FRIEND_ACCEPT_ADD_ACK = (GameFirst + 73),

        GAME_FRIEND_ACCEPT_DEL_REQ = (GameFirst + 74),
        GAME_FRIEND_ACCEPT_DEL_ACK = (GameFirst + 75),

        GAME_FRIEND_DEL_REQ = (GameFirst + 76),
        GAME_FRIEND_DEL_ACK = (GameFirst + 77),

        GAME_DUNGEON_RECORD_REQ = (GameFirst + 78),
        GAME_DUNGEON_RECORD_ACK = (GameFirst + 79),

        GAME_FRIEND_HEART_SEND_REQ = (GameFirst + 80),
        GAME_FRIEND_HEART_SEND_ACK = (GameFirst + 81),

        GAME_FRIEND_VIEW_REQ = (GameFirst + 82),
        GAME_FRIEND_VIEW_ACK = (GameFirst + 83),

        GAME_FRIEND_CHARACTER_LIST_REQ = (GameFirst + 84),
        GAME_FRIEND_CHARACTER_LIST_ACK = (GameFirst + 85),

        GAME_FRIEND_ACCEPT_LIST_REQ = (GameFirst + 86),
        GAME_FRIEND_ACCEPT_LIST_ACK = (GameFirst + 87),

        GAME_ARENA_RECORD_REQ = (GameFirst + 88),
        GAME_ARENA_RECORD_ACK = (GameFirst + 89),

        GAME_USERNEW_GUEST_REQ = (GameFirst + 90),
        GAME_USERNEW_GUEST_ACK = (GameFirst + 91),
        GAME_USERNEW_GUEST_ALREADY = 1,

        /// <summary>
        /// Guest login uses 1492; GameFirst + 93 through + 99 are unassigned, so the post messages
        /// start at 1500.
        /// </summary>
        GAME_LOGIN_GUEST_REQ = (GameFirst + 92),



        GAME_POST_ADD_REQ = (GameFirst + 100),
        GAME_POST_ADD_ACK = (GameFirst + 101),

        GAME_POST_LIST_REQ = (GameFirst + 102),
        GAME_POST_LIST_ACK = (GameFirst + 103),

        GAME_POST_RECV_REQ = (GameFirst + 104),
        GAME_POST_RECV_ACK = (GameFirst + 105),

        GAME_REVIEW_REQ = (GameFirst + 106),
        GAME_REVIEW_ACK = (GameFirst + 107),

        GAME_COUPON_REQ = (GameFirst + 108),
        GAME_COUPON_ACK = (GameFirst + 109),
        /// <summary>
        /// Coupon codes run 1 to 3 and, like the others, share their values with unrelated result
        /// names in eGame.
        /// </summary>
        GAME_COUPON_NOTEXIST = 1,
        GAME_COUPON_ALREADY = 2,
        GAME_COUPON_FP_MILEAGE = 3,

        GAME_HERO_ENCHANTUP_REQ = (GameFirst + 110),
        GAME_HERO_ENCHANTUP_ACK = (GameFirst + 111),

        GAME_HERO_MIX_REQ = (GameFirst + 112),
        GAME_HERO_MIX_ACK = (GameFirst + 113),

        GAME_ARENA_START_REQ = (GameFirst + 114),
        GAME_ARENA_START_ACK = (GameFirst + 115),

        GAME_ARENA_RANKING_LIST_REQ = (GameFirst + 116),
        GAME_ARENA_RANKING_LIST_ACK = (GameFirst + 117),

        /// <summary>
        /// Buying a character jumps to + 150, giving 1550 and 1551, the highest game ids and still
        /// below MsgFirst at 1800.
        /// </summary>
        GAME_BUY_CHARACTER_REQ = (GameFirst + 150),
        GAME_BUY_CHARACTER_ACK = (GameFirst + 151),
    }; // eGame

    /// <summary>
    /// Message server ids count from 1800; chat starts at + 40, so 1806 to 1839 are free.
    /// </summary>
    public enum eMsg
    {
        MSG_PLAYERKEY_REQ = (MsgFirst + 0),
        MSG_PLAYERKEY_ACK = (MsgFirst + 1),

        MSG_LOGIN_REQ = (MsgFirst + 2),
        MSG_LOGIN_ACK = (MsgFirst + 3),
        MSGLOGINRESULT_BADID = 1,
        MSGLOGINRESULT_DUPLICATE = 2,

        MSG_PING_REQ = (MsgFirst + 4),
        MSG_PING_ACK = (MsgFirst + 5),

        MSG_CHAT_REQ = (MsgFirst + 40),
        MSG_CHAT_ACK = (MsgFirst + 41),

        MSG_CHANNEL_CHANGE_REQ = (MsgFirst + 42),
        MSG_CHANNEL_CHANGE_ACK = (MsgFirst + 43),
    }; // eMsg
}; // Protocol

/// <summary>
/// 웹 프로토콜 정의
/// </summary>
public class WebProtocol
{
    /// <summary>
    /// Web ids start at zero with no base offset; they keep the even request, odd acknowledgement
    /// pattern, skip 2 and 3, and give iOS its own version and server check pairs at 10 to 13.
    /// </summary>
    public enum eWeb
    {
        WEB_APPVERSIONCHECK_REQ = 0,
        WEB_APPVERSIONCHECK_ACK = 1,

        WEB_SERVERCHECK_REQ = 4,
        WEB_SERVERCHECK_ACK = 5,

        WEB_VERITY_GOOGLE_REQ = 6,
        WEB_VERITY_GOOGLE_ACK = 7,

        WEB_VERITY_APPLE_REQ = 8,
        WEB_VERITY_APPLE_ACK = 9,

        WEB_IOS_APPVERSIONCHECK_REQ = 10,
        WEB_IOS_APPVERSIONCHECK_ACK = 11,

        WEB_IOS_SERVERCHECK_REQ = 12,
        WEB_IOS_SERVERCHECK_ACK = 13,
    }
};
