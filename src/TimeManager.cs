/*
 * Tracks two countdowns, dungeon ticket regeneration and a shop ad wait, against
 * Time.realtimeSinceStartup. It also formats second counts as Korean text. SetDungeonTicket and
 * SetShopAds start a Timer from two second values, and Update advances both each frame. The
 * dungeon timer raises UserInfoManager's ticket count up to Common.DUNGEON_TICKET_MAX and then
 * sends a regen request to NetGameServer. The rest converts between SDateTime, DateTime and a
 * whole-second tick value.
 */
using UnityEngine;
using System;

public class Timer {
	public float m_remainTime 	= 0.0f;
	public float m_timeStamp 	= 0.0f;
	
	public void SetTimer (long now, long dest) {
		// A running timer (positive remainder) is never restarted, so repeated calls keep the
		// first countdown.
		if(m_remainTime > 0) return;

		m_remainTime 	= dest - now;
		m_timeStamp	 	= Time.realtimeSinceStartup;
	}
}

public class TimeManager : MonoBehaviour {
	#region Instance
	private static TimeManager m_instance = null;
	public static TimeManager Instance() {
		if (m_instance == null) {
			m_instance = GameObject.FindObjectOfType(typeof(TimeManager)) as TimeManager;
			if(m_instance == null) {
				GameObject obj = new GameObject("TimeManager");
				m_instance = obj.AddComponent<TimeManager>();
				DontDestroyOnLoad(obj);
			}
		}
		
		return m_instance;
	}
	
	public void Destroy() {
		m_instance = null;
	}
	#endregion
	
	private Timer m_dungeonTicketTimer 			= new Timer();
	private Timer m_shopAdsTimer 					= new Timer();
	
	/// <summary>
	/// Equals 62135629200 seconds; ConvertDateToTick subtracts it and ConvertTickToDate adds it
	/// back.
	/// </summary>
	private const long m_diffTick = 621356292000000000/10000000;
	
	/// <summary>
	/// Both timers are advanced each frame.
	/// </summary>
	void Update() {
		UpdateDungeonTicketTimer();
		UpdateShopAdsTimer();
	}
	
	public void SetDungeonTicket(long now, long dest) {
		m_dungeonTicketTimer.SetTimer(now, dest);
	}
	
	public void SetShopAds(long now, long dest) {
		m_shopAdsTimer.SetTimer(now, dest);
	}
	
	public int GetDungeonTicketRemainTime() {
		return Mathf.RoundToInt(m_dungeonTicketTimer.m_remainTime);
	}
	
	public int GetShopAdsRemainTime() {
		return Mathf.RoundToInt(m_shopAdsTimer.m_remainTime);
	}
	
	/// <summary>
	/// Returns how many regen periods have passed since the last stamp and moves the stamp to now.
	/// For example, take a remainder of 10, a coolTime of 300 and 620 seconds elapsed. The first 10
	/// seconds count one period, and two more fit into the remaining 610, so it returns 3 with a
	/// new remainder of 290.
	/// </summary>
	private int CheckRegenCount(Timer timer, float coolTime) {
		float currentTime = Time.realtimeSinceStartup;
		
		int regenCount = 0;
		float diff = currentTime - timer.m_timeStamp;
		if(diff >= timer.m_remainTime) {
			regenCount = 1;
			diff -= timer.m_remainTime;
			for(; diff >= coolTime; diff -= coolTime) {
				regenCount++;
			}
			timer.m_remainTime = coolTime - diff;
		} else {
			timer.m_remainTime -= diff;
		}
		timer.m_timeStamp = currentTime;
		
		return regenCount;
	}
	private int UpdateDungeonTicketTimer() {
		// An exactly-zero remainder means the timer is stopped, so nothing regenerates until
		// SetDungeonTicket starts it again.
		if(m_dungeonTicketTimer.m_remainTime == 0) return 0;
		if(UserInfoManager.Instance().m_dungeonTicket >= Common.DUNGEON_TICKET_MAX)
		{
			m_dungeonTicketTimer.m_remainTime = 0;
			return 0;
		}
		
		int count = CheckRegenCount(m_dungeonTicketTimer, Common.DUNGEON_TICKET_COOLTIME);
		if(count > 0)
		{
			// Clamps the credit so tickets land exactly on the cap and stops the timer. For
			// example, 3 regenerated with 4 held and a cap of 5 adds only 1.
			if(Common.DUNGEON_TICKET_MAX <= (count+UserInfoManager.Instance().m_dungeonTicket))
			{
				count = Common.DUNGEON_TICKET_MAX - UserInfoManager.Instance().m_dungeonTicket;
				m_dungeonTicketTimer.m_remainTime = 0;
			}
			
			UserInfoManager.Instance().m_dungeonTicket += count;
			NetGameServer.Instance().GAME_DUNGEON_TICKET_REGEN_REQ();
		}
		
		return Mathf.RoundToInt(m_dungeonTicketTimer.m_remainTime);
	}
	private void UpdateShopAdsTimer() {
		// A plain countdown to zero, where SetShopAds can start it again.
		if(m_shopAdsTimer.m_remainTime <= 0) return;
		float currentTime = Time.realtimeSinceStartup;
		m_shopAdsTimer.m_remainTime = Mathf.Max(0, m_shopAdsTimer.m_remainTime - (currentTime - m_shopAdsTimer.m_timeStamp));
		m_shopAdsTimer.m_timeStamp = currentTime;
	}

	public DateTime ConvertSDateToDate(SDateTime sDate)
	{
		return new DateTime(sDate.year, sDate.month, sDate.day, sDate.hour, sDate.minute, sDate.second);
	}
	public long ConvertDateToTick(DateTime date)
	{
		// Integer division drops sub-second parts, since a DateTime tick is 100 nanoseconds and
		// 10000000 of them make one second.
		long tick = date.Ticks / 10000000;
		tick -= m_diffTick;

		return tick;
	}
	public long ConvertSDateToTick(SDateTime sDate)
	{
		return ConvertDateToTick(ConvertSDateToDate(sDate));
	}
	public DateTime ConvertTickToDate(long tick)
	{
		// Reverses ConvertDateToTick, so a round trip keeps whole seconds only, and the result has
		// DateTimeKind Unspecified.
		tick += m_diffTick;
		tick *= 10000000;
		
		return new DateTime(tick);
	}
	public long GetCurrentTick()
	{
		return ConvertDateToTick(DateTime.Now);
	}
	
	/// A Day 3'H Hour 24'M Minute 30'S Second
	/// -> 1Day 3Hour 24Minute 30Second
	/// A Hour 24'M Minute 30'S Second
	/// -> 3Hour 24Minute 30Second
	/// A Minute 30'S Second
	/// -> 24Minute 30Second
	/// A Second
	/// -> 30Second
	public string GetKoreanTimeString(int remainTime)
	{
		// Zero gives an empty string. Once a larger unit is nonzero, every smaller unit is written
		// even when it is zero, and seconds always close the text; 3600 gives 1시간 0분 0초.
		if(0 == remainTime)
			return string.Empty;
		
		int day = remainTime/86400;
		remainTime %= 86400;
		int hour = remainTime/3600;
		remainTime %= 3600;
		int minute = remainTime/60;
		int second = remainTime%60;
		
		string retVal = string.Empty;
		if(0 != day)
		{
			retVal += day.ToString()+"일 "+hour.ToString()+"시간 "+minute.ToString()+"분 ";
		}
		else if(0 != hour)
		{
			retVal += hour.ToString()+"시간 "+minute.ToString()+"분 ";
		}
		else if(0 != minute)
		{
			retVal += minute.ToString()+"분 ";
		}
		retVal += second.ToString()+"초";
		
		return retVal;
	}	
	public string GetShortKoreanTimeString(int remainTime)
	{
		// Writes the largest nonzero unit, plus the next unit only if it is nonzero; 90000 gives
		// 1일 1시간 with a trailing space, while 3600 gives 1시간 and a space.
		if(0 == remainTime)
			return string.Empty;
		
		int day = remainTime/86400;
		remainTime %= 86400;
		int hour = remainTime/3600;
		remainTime %= 3600;
		int minute = remainTime/60;
		int second = remainTime%60;
		
		string retVal = string.Empty;
		if(0 != day)
		{
			retVal += day.ToString()+"일 ";
			
			if(0 != hour)
			{
				retVal += hour.ToString()+"시간 ";
			}
		}
		else if(0 != hour)
		{
			retVal += hour.ToString()+"시간 ";
			
			if(0 != minute)
			{
				retVal += minute.ToString()+"분 ";
			}
		}
		else if(0 != minute)
		{
			retVal += minute.ToString()+"분 ";

			if(0 != second)
			{
				retVal += second.ToString()+"초";
			}
		}
		else
		{
			retVal += second.ToString()+"초";
		}
		
		return retVal;
	}	
	
	public string GetVeryShortKoreanTimeString(int remainTime)
	{
		if(0 == remainTime)
			return string.Empty;
		
		// Rounds to the nearest hour before dividing into days, so 84600 seconds (23.5 hours)
		// rounds to 24 and shows as 1일. Only the largest nonzero unit is written.
		int day = Mathf.RoundToInt(remainTime/3600.0f)/24;
		remainTime = Mathf.Max(0, remainTime - day*86400);
		int hour = Mathf.RoundToInt(remainTime/60.0f)/60;
		remainTime = Mathf.Max(0, remainTime - hour*3600);
		int minute = Mathf.RoundToInt(remainTime/60.0f);
		remainTime = Mathf.Max(0, remainTime - minute*60);
		int second = remainTime;
		
		string retVal = string.Empty;
		
		if(0 != day)
		{
			retVal += day.ToString()+"일";
		}
		else if(0 != hour)
		{
			retVal += hour.ToString()+"시간";
		}
		else if(0 != minute)
		{
			retVal += minute.ToString()+"분";
		}
		else retVal += second.ToString()+"초";
		
		return retVal;
	}	
	
	/// 5'M 20'S Second
	/// -> 05:20
	/// 2' Hour 5'M 20'S Second
	/// -> 2:05:20
	public string GetTimeString(int remainTime)
	{
		// Minutes are not zero-padded when there are no hours: 320 gives 5:20, and 0 gives 0:00.
		int hour = remainTime/3600;
		remainTime -= hour*3600;
		int minute = remainTime/60;
		int second = remainTime%60;
		
		if(hour > 0)
			return string.Format("{0}:{1:00}:{2:00}",hour,minute,second);
		else 
			return string.Format("{0}:{1:00}",minute,second);
	}
	
	public string GetHourTimeString(int remainTime)
	{
		if(0 == remainTime)
			return string.Empty;
		
		// Rounds to the nearest minute, then floors to whole hours: 5399 seconds gives 1시간, and
		// 3500 gives 0시간.
		int hour = Mathf.RoundToInt(remainTime/60.0f)/60;
		remainTime = Mathf.Max(0, remainTime - hour*3600);
		
		string retVal = string.Empty;
		
		return retVal+hour.ToString()+"시간";
	}
}
