// Stands in for the game's servers: what one account keeps in memory.
using System.Collections.Generic;

class ServerHero
{
	public ushort m_slot, m_unitID;
	public uint m_exp;
	public byte m_team, m_teamPos, m_teamPvp, m_teamPvpPos, m_leader, m_enchant;
	public ushort[] m_items = new ushort[9];	// item slot per eItemPart 1..8
}

class ServerItem
{
	public ushort m_slot, m_itemID, m_charSlot;
	public short m_exp, m_enchantRate;
	public byte m_enchant, m_equipType;			// eItemEquiptType
}

class ServerPost
{
	public string m_sender;
	public byte m_type;							// ePostItemType
	public short m_count;
	public long m_expire;
}

class ServerAccount
{
	public uint m_index;
	public string m_id, m_pw, m_guest, m_nick = string.Empty;
	public bool m_bot, m_review;
	public int m_level = 1, m_exp, m_ticket, m_gold, m_cash, m_heart;
	public long m_ticketTime, m_adsTime, m_lastTime;
	public short m_charSlots = 30, m_lastWorld = 1;
	public byte m_itemSlots = 30;
	public int m_win, m_lose, m_score = 1000;
	public ushort m_nextSlot = 1;
	public List<ServerHero> m_heroes = new List<ServerHero>();
	public List<ServerItem> m_items = new List<ServerItem>();
	public List<ServerPost> m_posts = new List<ServerPost>();
	public Dictionary<int, byte> m_records = new Dictionary<int, byte>();		// world * 1000 + zone -> stars
	public Dictionary<uint, long> m_friends = new Dictionary<uint, long>();		// user -> accept time, 0 while their request waits
	public Dictionary<uint, long> m_heartTime = new Dictionary<uint, long>();	// user -> when a heart may be sent again
	public HashSet<string> m_coupons = new HashSet<string>();

	public ServerHero Hero(int slot) { return m_heroes.Find(h => h.m_slot == slot); }
	public ServerItem Item(int slot) { return m_items.Find(i => i.m_slot == slot); }
	public ServerHero Leader() { return m_heroes.Find(h => h.m_leader != 0); }
}
