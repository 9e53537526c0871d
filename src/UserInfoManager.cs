/*
 * Holds the logged-in user's account fields, currencies, timers, dungeon records and social lists
 * in one lazily created instance reached through Instance(). Most members are plain field
 * accessors; the record queries scan m_recordDungeonList, and vibration, auto-start and login
 * details are persisted to PlayerPrefs. Create loads the stored vibration flag, and Destroy drops
 * the instance so the next Instance() call builds a fresh one with default values.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UserFriendInfo
{
	public int m_userIndex;	// 유저 고유번호
	public int m_userLevel;	// 친구 레벨
	public string m_userName;// 친구이름
	public long m_lastTime; // 마지막 접속시간(ms)	
	public int m_leaderUnitID;	// 리더유닛 타입
	public long m_acceptTime; // 친구 요청 승낙 타입 (ms)
	public long m_heartRemainTime;	// 하트 보낸지 경과시간
}

/// <summary>
/// One cleared world and zone pair; the record queries below search a list of these.
/// </summary>
public class UserRecordDungeonInfo
{
	public short m_worldID;
	public short m_zoneID;
	public byte m_starCount;
}

public class UserPost
{
	public string m_friendName;
	public ePostItemType		m_itemType;
	public short				m_itemCount;
	public long					m_remainTime; // 우편이 남은 시간(ms)
}

public class UserInfoManager
{
	public int m_msgServerPort;
	public string m_msgServerIP = string.Empty;
	
	// 유저 기본 정보
	public bool			m_login;	// 로그인 상태
	public EUserAccountType m_eUserAccountType = EUserAccountType.NORMAL;// 유저 로그인 타입
	public string		m_fb_CallbackID = string.Empty; // FB login 타입일 경우 FB로부터 받는 callbackID(string)
	public string		m_userName = string.Empty;	// 계정이름(이메일은 포함되지 않음)
	public string		m_userPW = string.Empty;	// 계정 비밀번호
	public uint			m_userIndex;				// 고유번호
	public string		m_userNickName = string.Empty;// 닉네임
	public int			m_userLevel = 1;			// 레벨
	public int			m_userExp;					// 현 경험치
	public string		m_pushID = string.Empty;	// 푸쉬 등록 아이디

	public short		m_lastWorld = 1;			// 마지막 스테이지 진행한 월드번호
	public int			m_curWorld = 1;				// 진행중인 월드번호
	public int			m_curZone = 1;				// 진행중인 존번호

	// 유저 재화
	public int			m_dungeonTicket;			// 일반 던전 보유 갯수
	public int			m_gold;						// 골드
	public int			m_cash;						// 캐시
	public int			m_heart;					// 하트

	// 유저 사용 타임 로직
	public long			m_lastTime;					// 마지막으로 저장된 서버 타임(ms)
	public long			m_dungeonTicketRemainTime;	// 일반 스테이지 갯수 늘어나는 남은 시간(ms)
	public long			m_shopAdsRemainTime;		// 상점 광고 남은 시간(ms)

	public short		m_characterSlotSize;		// 유저 보유 캐릭터 슬롯 구매현황
	public byte			m_equipmentSlotSize;		// 유저 보유 장비 슬롯 구매 현황
	public int			m_upgradeStone;				// 유저 보유 강화석 현황

	// 리뉴얼
	public System.DateTime		m_lastReviewTime;
	public bool			m_isOpenReview		= false;

	public bool			m_storeReview = false;


	public DateTime		m_serverTime;

	public int			m_recordWin;
	public int			m_recordLose;
	public int			m_recordScore;
	public int			m_recordRank;
	
	public string		m_enemyNickName		= string.Empty;
	public EGameMode	m_eGameMode;

	public bool			m_optionVibration	= true;
	public string		m_appVersion		= string.Empty;

	/// <summary>
	/// Subtracts TimeManager's current tick from the stored m_shopAdsRemainTime and rounds; a
	/// negative result means the current tick is already past the stored value.
	/// </summary>
	public int			ShopAdsRemainTime { get { return UnityEngine.Mathf.RoundToInt( m_shopAdsRemainTime - TimeManager.Instance().GetCurrentTick() ); } }

	public TableString.ELauange m_language;

	// 유저 등록 스테이지 정보
	public List< UserRecordDungeonInfo > m_recordDungeonList = new List< UserRecordDungeonInfo >();
    
	public List< UserFriendInfo > m_friendList = new List< UserFriendInfo >();
	public List< UserPost >	m_postList = new List< UserPost >();
	public List< UserQuest >	m_questList = new List< UserQuest >();
	
	public List< ArenaRankInfo > m_arenaRankInfoList = new List<ArenaRankInfo>();

	public UserInfoManager()
	{}
	
	private static UserInfoManager m_instance = null;
	public static UserInfoManager Instance()
	{
		if ( m_instance == null )
			m_instance = new UserInfoManager();
		
		return m_instance;
	}
	
	/// <summary>
	/// Clears only the static reference; holders of the old object keep its data.
	/// </summary>
	public void Destroy()
	{
		m_instance = null;
	}

	/// <summary>
	/// Highest m_worldID in the records, or 0 when the list is empty.
	/// </summary>
	public int GetLastWorldID()
	{
		int lastWorld = 0;
		for ( int i = 0; i < m_recordDungeonList.Count; i++ )
		{
			if ( lastWorld < m_recordDungeonList[ i ].m_worldID )
				lastWorld = m_recordDungeonList[ i ].m_worldID;
		}
		return lastWorld;
	}

	/// <summary>
	/// Highest zone within the highest world: records (1,5), (2,1) and (2,4) give world 2 and zone
	/// 4, ignoring zone 5 of world 1; 0 when empty.
	/// </summary>
	public int GetLastZoneID()
	{
		int lastWorld = GetLastWorldID();
		int lastZone = 0;
		for ( int i = 0; i < m_recordDungeonList.Count; i++ )
		{
			if ( lastWorld == m_recordDungeonList[ i ].m_worldID && lastZone < m_recordDungeonList[ i ].m_zoneID )
				lastZone = m_recordDungeonList[ i ].m_zoneID;
		}
		return lastZone;
	}

	/// <summary>
	/// Returns the first record matching both IDs, or null when none does.
	/// </summary>
	public UserRecordDungeonInfo GetRecordDungeon( int worldID, int zoneID )
	{
		for ( int i = 0; i < m_recordDungeonList.Count; i++ )
		{
			if ( worldID == m_recordDungeonList[ i ].m_worldID && zoneID == m_recordDungeonList[ i ].m_zoneID )
				return m_recordDungeonList[ i ];
		}
		return null;
	}

	public string GetMsgServerIP()
    {
        return m_msgServerIP;
    }

    public int GetMsgServerPort()
    {
        return m_msgServerPort;
    }

    public void SetMsgServerInfo( string ip, int port )
    {
        m_msgServerIP = ip;
        m_msgServerPort = port;
    }

    public string GetUserName()
    {
        return m_userName;
    }

    public string GetUserNickName()
    {
        return m_userNickName;
    }

	public void SetUserNickName( string name )
    {
        m_userNickName = name;
    }

    public int GetUserLevel()
    {
        return m_userLevel;
    }

    public void SetUserLevel( int value )
    {
        m_userLevel = value;
    }

    public int GetUserExp()
    {
        return m_userExp;
    }

    public void SetUserExp( int value )
    {
        m_userExp = value;
    }

	public void SetServerTime( DateTime time )
	{
		m_serverTime = time;
	}
    
	/// <summary>
	/// Copies the four currency amounts into the caller's variables; the timers are not returned.
	/// </summary>
	public void GetUserInfo( ref int dungeonTicket, ref int gold, ref int cash, ref int heart )
    {
		dungeonTicket = m_dungeonTicket;
		gold = m_gold;
		cash = m_cash;
		heart = m_heart;
    }
    
	/// <summary>
	/// Overwrites all currencies and the three timers at once; nothing is added or checked.
	/// </summary>
	public void SetUserInfo( int dungeonTicket, int gold, int cash, int heart, long lastTime, long dungeonTicketRemainTime, long shopAdsRemainTime )
	{
		m_dungeonTicket = dungeonTicket;
		m_gold = gold;
		m_cash = cash;
		m_heart = heart;

		m_lastTime = lastTime;
		m_dungeonTicketRemainTime = dungeonTicketRemainTime;
		m_shopAdsRemainTime = shopAdsRemainTime;
    }
    
    /// <summary>
    /// Stores 1 or 0 under "vibration" and mirrors it in m_optionVibration; Create reads the same
    /// key.
    /// </summary>
    public void SetVibration( bool value )
    {
        if ( value == true )
        {
            PlayerPrefs.SetInt( "vibration", 1 );
            m_optionVibration = true;
        }
        else
        {
            PlayerPrefs.SetInt( "vibration", 0 );
            m_optionVibration = false;
        }
    }

	public bool	Create()
	{
		// A missing key defaults to 1, so vibration is on when nothing has been stored.
		if ( PlayerPrefs.GetInt( "vibration", 1 ) == 1 )
			m_optionVibration = true;
		else
			m_optionVibration = false;
		
		return true;
	}
		
	public void Logout()
	{
		// Only clears the flag; stored credentials and user data remain.
		m_login = false;
	}

	public bool GetAutoStartDungeon()
	{
		// A missing key reads as 0, so auto-start is off until SetAutoStartDungeon(true) runs.
		int autoStart = PlayerPrefs.GetInt( UserDef.autoStartDungeon, 0 );
		if ( 0 == autoStart )
			return false;
		else
			return true;
	}

	public void SetAutoStartDungeon( bool enable )
	{
		if ( enable )
			PlayerPrefs.SetInt( UserDef.autoStartDungeon, 1 );
		else
			PlayerPrefs.SetInt( UserDef.autoStartDungeon, 0 );
	}
	
	/// <summary>
	/// loginType is always written, defaulting to NULL; the guest ID is written only for GUEST with
	/// a non-empty value, so other calls leave any stored guest ID in place. The id and pw are also
	/// copied into m_userName and m_userPW.
	/// </summary>
	public void SetLocalInfo( string id, string pw, string guest, EUserAccountType loginType = EUserAccountType.NULL )
	{
		PlayerPrefs.SetInt( UserDef.loginType, ( int )loginType );
		if ( loginType == EUserAccountType.GUEST && string.IsNullOrEmpty( guest ) == false )
			PlayerPrefs.SetString( UserDef.guestID, guest );
		PlayerPrefs.SetString( UserDef.userID, id );
		PlayerPrefs.SetString( UserDef.userPW, pw );
		
		m_userName = id;
		m_userPW = pw;
	}
	
	/// <summary>
	/// Reads stored values into the caller's variables without touching the in-memory fields;
	/// absent keys give login type 0 and empty strings.
	/// </summary>
	public void GetLocalInfo( ref string id, ref string pw, ref string guestID, ref EUserAccountType loginType )
	{
		loginType	= ( EUserAccountType )PlayerPrefs.GetInt( UserDef.loginType, 0 );
		id			= PlayerPrefs.GetString( UserDef.userID, string.Empty );
		pw			= PlayerPrefs.GetString( UserDef.userPW, string.Empty );
		guestID		= PlayerPrefs.GetString( UserDef.guestID, string.Empty );
	}
}
