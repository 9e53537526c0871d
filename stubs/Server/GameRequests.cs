// Stands in for the game's servers: the game, gate and chat requests, each answered from the request, the accounts and the game's table rows.
using System;
using System.Collections.Generic;
using E = Protocol.eGame;

public partial class GameServerStub
{
	// Refusals, with protocol.cs's values; a user, friend or post not found has none there and answers 1.
	const byte ResultNotFound = 1, ResultNoTicket = (byte)E.GAME_DUNGEON_START_NOTTICKET, ResultCostError = (byte)E.GAME_BUY_PRODUCT_NOTHAVEPRICE;
	const byte ResultSlotLimit = (byte)E.GAME_BUY_ITEM_SLOT_LIMIT, ResultCouponNotExist = (byte)E.GAME_COUPON_NOTEXIST, ResultCouponAlready = (byte)E.GAME_COUPON_ALREADY;
	const int HeartCoolTime = 3600, PostLifeTime = 7 * 24 * 3600;
	static readonly int[] ItemLevelUpPrice = { 0, Common.ITEM_LEVEL_UP_PRICE_1, Common.ITEM_LEVEL_UP_PRICE_2, Common.ITEM_LEVEL_UP_PRICE_3, Common.ITEM_LEVEL_UP_PRICE_4, Common.ITEM_LEVEL_UP_PRICE_5, Common.ITEM_LEVEL_UP_PRICE_6 };
	static readonly int[] ItemMixPrice = { 0, Common.ITEM_MIX_PRICE_1, Common.ITEM_MIX_PRICE_2, Common.ITEM_MIX_PRICE_3, Common.ITEM_MIX_PRICE_4, Common.ITEM_MIX_PRICE_5, Common.ITEM_MIX_PRICE_6 };
	static readonly int[] HeroEnchantPrice = { 0, Common.HERO_EHCHANT_PRICE_1, Common.HERO_EHCHANT_PRICE_2, Common.HERO_EHCHANT_PRICE_3, Common.HERO_EHCHANT_PRICE_4, Common.HERO_EHCHANT_PRICE_5, Common.HERO_EHCHANT_PRICE_6 };
	static readonly int[] HeroMixPrice = { 0, Common.HERO_MIX_PRICE_1, Common.HERO_MIX_PRICE_2, Common.HERO_MIX_PRICE_3, Common.HERO_MIX_PRICE_4, Common.HERO_MIX_PRICE_5, Common.HERO_MIX_PRICE_6 };

	readonly List<ServerAccount> m_accounts = new List<ServerAccount>();
	uint m_nextIndex = 1001, m_chatNo;

	#region helpers
	// The client's clock (TimeManager.GetCurrentTick).
	static long Now() { return DateTime.Now.Ticks / 10000000 - 62135629200; }
	// Taken once: the client has loaded the tables before it logs in, and its logout drops its own instance only.
	TableMgr m_tables;
	TableMgr Tables { get { return m_tables ?? (m_tables = TableMgr.Instance()); } }
	int HeroGrade(int unitID) { return Tables.m_tableCharacter.FindUnit(unitID).Grade; }
	int ItemGrade(int itemID) { return Tables.m_tableItem.FindItem(itemID).Grade; }
	int ItemGroup(int itemID) { return (int)Tables.m_tableItem.FindItem(itemID).Group; }
	static int Price(int[] byGrade, int grade) { return byGrade[Math.Clamp(grade, 1, 6)]; }
	int HeroLevel(ServerHero h) { return Tables.m_tableCharacterLevel.GetExp2Level((int)h.m_exp, HeroGrade(h.m_unitID)); }
	int ItemLevel(ServerItem i) { return Tables.m_tableItemLevel.GetExp2Level(i.m_exp, ItemGrade(i.m_itemID)); }
	static bool InTeam(ServerHero h) { return h.m_team != 0 || h.m_teamPvp != 0 || h.m_leader != 0; }

	static byte U8(NetPacket p) { byte v = 0; p.Pop(ref v); return v; }
	static short I16(NetPacket p) { short v = 0; p.Pop(ref v); return v; }
	static ushort U16(NetPacket p) { ushort v = 0; p.Pop(ref v); return v; }
	static int I32(NetPacket p) { int v = 0; p.Pop(ref v); return v; }
	static uint U32(NetPacket p) { uint v = 0; p.Pop(ref v); return v; }
	static long I64(NetPacket p) { long v = 0; p.Pop(ref v); return v; }
	static string Str(NetPacket p) { string v = string.Empty; p.Pop(ref v); return v; }

	static NetPacket Result(E id, byte result)
	{
		NetPacket p = new NetPacket((short)id);
		p.Push(result);
		return p;
	}

	T Pick<T>(List<T> rows, Predicate<T> match)
	{
		List<T> found = rows.FindAll(match);
		return found.Count == 0 ? default(T) : found[m_random.Next(found.Count)];
	}

	TableCharacter.Param PickHero(int minGrade, int maxGrade)
	{
		return Pick(Tables.m_tableCharacter.m_list, r => r.Grade >= minGrade && r.Grade <= maxGrade) ?? Pick(Tables.m_tableCharacter.m_list, r => true);
	}

	TableItem.Param PickItem(int group, int minGrade, int maxGrade)
	{
		return Pick(Tables.m_tableItem.m_list, r => (group == 0 || (int)r.Group == group) && r.Grade >= minGrade && r.Grade <= maxGrade);
	}

	ServerAccount Find(uint index) { return m_accounts.Find(x => x.m_index == index); }

	static ServerHero AddHero(ServerAccount a, int unitID)
	{
		ServerHero h = new ServerHero { m_slot = a.m_nextSlot++, m_unitID = (ushort)unitID };
		a.m_heroes.Add(h);
		return h;
	}

	// On both teams at that position; the first leads.
	static ServerHero AddTeamHero(ServerAccount a, int unitID, byte pos)
	{
		ServerHero h = AddHero(a, unitID);
		h.m_team = h.m_teamPvp = 1;
		h.m_teamPos = h.m_teamPvpPos = pos;
		h.m_leader = (byte)(pos == 1 ? 1 : 0);
		return h;
	}

	static ServerItem AddItem(ServerAccount a, int itemID)
	{
		ServerItem i = new ServerItem { m_slot = a.m_nextSlot++, m_itemID = (ushort)itemID };
		a.m_items.Add(i);
		return i;
	}

	static void RemoveHero(ServerAccount a, ServerHero h)
	{
		foreach (ServerItem i in a.m_items)
			if (i.m_equipType == (byte)eItemEquiptType.ItemEquiptType_Unit && i.m_charSlot == h.m_slot)
			{
				i.m_equipType = (byte)eItemEquiptType.ItemEquiptType_Inven;
				i.m_charSlot = 0;
			}
		a.m_heroes.Remove(h);
	}

	static int InvenCount(ServerAccount a) { return a.m_items.FindAll(i => i.m_equipType == (byte)eItemEquiptType.ItemEquiptType_Inven).Count; }

	// Tickets come back one per cool time while under the cap; the next one is due at m_ticketTime (0: at the cap).
	static void Regen(ServerAccount a)
	{
		if (a.m_ticketTime == 0 && a.m_ticket < Common.DUNGEON_TICKET_MAX)
			a.m_ticketTime = Now() + (long)Common.DUNGEON_TICKET_COOLTIME;
		while (a.m_ticket < Common.DUNGEON_TICKET_MAX && a.m_ticketTime <= Now())
		{
			a.m_ticket++;
			a.m_ticketTime += (long)Common.DUNGEON_TICKET_COOLTIME;
		}
		if (a.m_ticket >= Common.DUNGEON_TICKET_MAX)
			a.m_ticketTime = 0;
	}

	int Rank(ServerAccount a) { return 1 + m_accounts.FindAll(x => x.m_nick.Length > 0 && x.m_score > a.m_score).Count; }

	static void PushUser(NetPacket p, ServerAccount x)
	{
		ServerHero leader = x.Leader();
		p.Push((int)x.m_index); p.Push(x.m_level); p.Push(x.m_nick); p.Push(x.m_lastTime); p.Push(leader == null ? 0 : (int)leader.m_unitID);
	}

	static void PushItems(NetPacket p, ServerHero h)
	{
		for (int part = 1; part <= 8; ++part)
			p.Push(h == null ? (ushort)0 : h.m_items[part]);
	}

	// Pays a shop row's price from the account; a cash product must have passed a receipt check.
	bool Pay(ServerAccount a, TableShop.Param row)
	{
		int price = row.Price;
		switch (row.PriceType)
		{
			case eShopPriceType.ShopPriceType_Luby: if (a.m_cash < price) return false; a.m_cash -= price; return true;
			case eShopPriceType.ShopPriceType_Heart: if (a.m_heart < price) return false; a.m_heart -= price; return true;
			case eShopPriceType.ShopPriceType_Gold: if (a.m_gold < price) return false; a.m_gold -= price; return true;
			case eShopPriceType.ShopPriceType_Cash: return m_paid.Remove(row.NameID);
			case eShopPriceType.ShopPriceType_Ads: if (a.m_adsTime > Now()) return false; a.m_adsTime = Now() + (long)Common.SHOP_ADS_COOLTIME; return true;
		}
		return false;
	}
	#endregion

	#region accounts
	static readonly string[] OtherNames = { "Aria", "Borin", "Cyra", "Dax", "Elka" };

	// A few other users for friends, the arena and the chat.
	void EnsureOthers()
	{
		if (m_accounts.Exists(x => x.m_bot))
			return;
		foreach (string name in OtherNames)
		{
			ServerAccount b = new ServerAccount { m_index = m_nextIndex++, m_nick = name, m_bot = true };
			b.m_level = m_random.Next(3, 20);
			b.m_score = m_random.Next(800, 1400);
			b.m_win = m_random.Next(30);
			b.m_lose = m_random.Next(30);
			b.m_lastTime = Now() - m_random.Next(60, 86400);
			int count = m_random.Next(3, 6);
			for (byte pos = 1; pos <= count; ++pos)
				AddTeamHero(b, PickHero(1, 3).Index, pos).m_exp = (uint)m_random.Next(0, 5000);
			m_accounts.Add(b);
		}
	}

	// A new account: a starter team of three of the lowest-grade heroes (the first the leader), one item of each group,
	// and from the other users a friend, two friend requests and a heart in the post.
	ServerAccount NewAccount()
	{
		EnsureOthers();
		ServerAccount a = new ServerAccount { m_index = m_nextIndex++, m_lastTime = Now(), m_gold = StartGold, m_cash = StartLuby, m_heart = StartHearts, m_ticket = StartTickets };
		if (a.m_ticket < Common.DUNGEON_TICKET_MAX)
			a.m_ticketTime = Now() + StartTicketWait;
		List<TableCharacter.Param> heroes = new List<TableCharacter.Param>(Tables.m_tableCharacter.m_list);
		heroes.Sort((x, y) => x.Grade != y.Grade ? x.Grade - y.Grade : x.Index - y.Index);
		for (byte pos = 1; pos <= 3 && pos <= heroes.Count; ++pos)
			AddTeamHero(a, heroes[pos - 1].Index, pos);
		foreach (eItemGroup group in new[] { eItemGroup.ITEMGROUP_WEAPON, eItemGroup.ITEMGROUP_ARMOR, eItemGroup.ITEMGROUP_ACCESSORY })
		{
			TableItem.Param row = PickItem((int)group, 1, 1);
			if (row != null)
				AddItem(a, row.Index);
		}
		StartHeroes.ForEach(x => { ServerHero h = AddHero(a, x[0]); h.m_exp = (uint)x[1]; h.m_enchant = (byte)x[2]; });
		StartItems.ForEach(x => { ServerItem i = AddItem(a, x[0]); i.m_exp = (short)x[1]; i.m_enchant = (byte)x[2]; });
		List<ServerAccount> others = m_accounts.FindAll(x => x.m_bot);
		a.m_friends[others[0].m_index] = others[0].m_friends[a.m_index] = Now();
		a.m_friends[others[1].m_index] = a.m_friends[others[3].m_index] = 0;
		a.m_posts.Add(new ServerPost { m_sender = others[2].m_nick, m_type = (byte)ePostItemType.PostItemType_Heart, m_count = 1, m_expire = Now() + PostLifeTime });
		m_accounts.Add(a);
		return a;
	}

	NetPacket Login(ServerSession s, ServerAccount a)
	{
		s.m_account = a;
		a.m_lastTime = Now();
		Regen(a);
		NetPacket p = Result(E.GAME_LOGIN_ACK, Protocol.ResultOK);
		p.Push(a.m_index); p.Push(a.m_nick); p.Push(a.m_level); p.Push(a.m_exp);
		// StageTitle pops these as lastTime, dungeonTicket, gold, cash, heart and hands them on to SetUserInfo.
		p.Push(a.m_lastTime); p.Push(a.m_ticket); p.Push(a.m_gold); p.Push(a.m_cash); p.Push(a.m_heart);
		p.Push(a.m_ticketTime); p.Push(a.m_adsTime); p.Push(Now());
		p.Push(a.m_charSlots); p.Push(a.m_itemSlots); p.Push(0); p.Push(a.m_lastWorld); p.Push((byte)(a.m_review ? 1 : 0));
		p.Push(a.m_win); p.Push(a.m_lose); p.Push(a.m_score); p.Push(Rank(a));
		p.Push((byte)a.m_heroes.Count);
		foreach (ServerHero h in a.m_heroes)
		{
			p.Push(h.m_slot); p.Push(h.m_unitID); p.Push((byte)0); p.Push(h.m_exp);
			p.Push(h.m_team); p.Push(h.m_teamPos); p.Push(h.m_teamPvp); p.Push(h.m_teamPvpPos); p.Push(h.m_leader); p.Push(h.m_enchant);
			PushItems(p, h);
		}
		return p;
	}
	#endregion

	void Game(ServerSession s, NetPacket pak)
	{
		ServerAccount a = s.m_account;
		E id = (E)pak.GetID();
		NetPacket p = null;
		if (a == null && id != E.GAME_LOGIN_REQ && id != E.GAME_LOGIN_GUEST_REQ && id != E.GAME_USERNEW_REQ && id != E.GAME_USERNEW_GUEST_REQ && id != E.GAME_USERNICKNAME_REQ)
			return;
		if (a != null)
			a.m_lastTime = Now();
		switch (id)
		{
			#region login
			case E.GAME_LOGIN_REQ:
				{
					string user = Str(pak), pw = Str(pak);
					ServerAccount f = m_accounts.Find(x => x.m_id == user);
					p = f == null ? Result(E.GAME_LOGIN_ACK, (byte)E.GAME_LOGIN_CANNOTFIND) : f.m_pw != pw ? Result(E.GAME_LOGIN_ACK, (byte)E.GAME_LOGIN_WRONGPASSWORD) : Login(s, f);
				}
				break;
			case E.GAME_LOGIN_GUEST_REQ:
				{
					string guest = Str(pak);
					ServerAccount f = guest.Length == 0 ? null : m_accounts.Find(x => x.m_guest == guest);
					p = f == null ? Result(E.GAME_LOGIN_ACK, (byte)E.GAME_LOGIN_CANNOTFIND) : Login(s, f);
				}
				break;
			case E.GAME_USERNEW_REQ:
				{
					string user = Str(pak), pw = Str(pak);
					if (m_accounts.Exists(x => x.m_id == user))
						p = Result(E.GAME_USERNEW_ACK, (byte)E.GAME_USERNEW_ALREADY);
					else
					{
						ServerAccount f = NewAccount();
						f.m_id = user;
						f.m_pw = pw;
						// An ID account takes its ID as nickname while that is free; otherwise the client asks for one.
						if (!m_accounts.Exists(x => string.Equals(x.m_nick, user, StringComparison.OrdinalIgnoreCase)))
							f.m_nick = user;
						p = Result(E.GAME_USERNEW_ACK, Protocol.ResultOK);
						p.Push(f.m_index);
					}
				}
				break;
			case E.GAME_USERNEW_GUEST_REQ:
				{
					ServerAccount f = NewAccount();
					f.m_guest = "guest" + f.m_index + m_random.Next(1000, 10000);
					p = Result(E.GAME_USERNEW_GUEST_ACK, Protocol.ResultOK);
					p.Push(f.m_index);
					p.Push(f.m_guest);
				}
				break;
			case E.GAME_USERNICKNAME_REQ:
				{
					string nick = Str(pak);
					if (a == null)
						p = Result(E.GAME_USERNICKNAME_ACK, (byte)E.GAME_USERNICKNAME_CANNOTFINDID);
					else if (nick.Length == 0 || m_accounts.Exists(x => string.Equals(x.m_nick, nick, StringComparison.OrdinalIgnoreCase)))
						p = Result(E.GAME_USERNICKNAME_ACK, (byte)E.GAME_USERNICKNAME_DUPLICATE);
					else
					{
						a.m_nick = nick;
						p = Result(E.GAME_USERNICKNAME_ACK, Protocol.ResultOK);
					}
				}
				break;
			case E.GAME_ITEMLIST_REQ:
				{
					// The client pages by result: 0 lists the inventory and asks again, 1 lists the equipped items and moves on.
					byte type = U8(pak);
					List<ServerItem> items = a.m_items.FindAll(i => i.m_equipType == type);
					p = Result(E.GAME_ITEMLIST_ACK, type);
					p.Push((byte)items.Count);
					foreach (ServerItem i in items)
					{
						p.Push(i.m_charSlot); p.Push(i.m_slot); p.Push(i.m_itemID); p.Push((byte)ItemLevel(i));
						p.Push(i.m_exp); p.Push(i.m_enchant); p.Push(i.m_enchantRate); p.Push(i.m_equipType);
					}
				}
				break;
			case E.GAME_FRIEND_LIST_REQ:
				{
					p = Result(E.GAME_FRIEND_LIST_ACK, Protocol.ResultOK);
					List<ServerAccount> users = m_accounts.FindAll(x => a.m_friends.ContainsKey(x.m_index));
					p.Push((byte)users.Count);
					foreach (ServerAccount x in users)
					{
						long heart;
						a.m_heartTime.TryGetValue(x.m_index, out heart);
						PushUser(p, x);
						p.Push(a.m_friends[x.m_index]); p.Push(heart);
					}
				}
				break;
			case E.GAME_DUNGEON_RECORD_REQ:
				p = Result(E.GAME_DUNGEON_RECORD_ACK, Protocol.ResultOK);
				p.Push((short)a.m_records.Count);
				foreach (KeyValuePair<int, byte> r in a.m_records)
				{
					p.Push((short)(r.Key / 1000)); p.Push((short)(r.Key % 1000)); p.Push(r.Value);
				}
				break;
			case E.GAME_POST_LIST_REQ:
				{
					s.m_lobby = true;
					a.m_posts.RemoveAll(x => x.m_expire <= Now());
					p = new NetPacket((short)E.GAME_POST_LIST_ACK);
					p.Push((short)a.m_posts.Count);
					foreach (ServerPost x in a.m_posts)
					{
						p.Push(x.m_sender); p.Push(x.m_type); p.Push(x.m_count); p.Push(x.m_expire);
					}
				}
				break;
			case E.GAME_DUNGEON_TICKET_REGEN_REQ:
				Regen(a);
				p = Result(E.GAME_DUNGEON_TICKET_REGEN_ACK, Protocol.ResultOK);
				p.Push(a.m_ticket);
				break;
			case E.GAME_PING_REQ:
				Pings++;
				break;
			#endregion
			default:
				p = Lobby(s, a, id, pak);
				break;
		}
		if (p != null)
			s.Send(p);
	}

	void Gate(ServerSession s, NetPacket pak)
	{
		switch ((Protocol.eGate)pak.GetID())
		{
			case Protocol.eGate.GATE_MSGSERVER_REQ:
				NetPacket p = new NetPacket((short)Protocol.eGate.GATE_MSGSERVER_ACK);
				p.Push(Host);
				p.Push((uint)MsgPort);
				s.Send(p);
				break;
			case Protocol.eGate.GATE_PING_REQ:
				s.Send(new NetPacket((short)Protocol.eGate.GATE_PING_ACK));
				break;
		}
	}

	void Msg(ServerSession s, NetPacket pak)
	{
		NetPacket p;
		switch ((Protocol.eMsg)pak.GetID())
		{
			case Protocol.eMsg.MSG_LOGIN_REQ:
				s.m_account = Find(U32(pak));
				p = new NetPacket((short)Protocol.eMsg.MSG_LOGIN_ACK);
				p.Push(s.m_account == null ? (byte)Protocol.eMsg.MSGLOGINRESULT_BADID : Protocol.ResultOK);
				p.Push(m_chatNo);
				s.Send(p);
				break;
			case Protocol.eMsg.MSG_CHAT_REQ:
				if (s.m_account == null)
					break;
				U32(pak);
				// The client shows its own line itself, so it goes to everyone else.
				Chat(Str(pak), s.m_account);
				break;
			case Protocol.eMsg.MSG_PING_REQ:
				s.Send(new NetPacket((short)Protocol.eMsg.MSG_PING_ACK));
				break;
		}
	}

	// A chat line to every logged-in user but its sender: on the chat socket, or on the game socket of users without one.
	void Chat(string line, ServerAccount from)
	{
		++m_chatNo;
		ChatLines.Add(line);
		foreach (ServerSession s in m_sessions)
		{
			if (s.m_account == null || s.m_account == from || s.m_kind == ServerSession.eKind.Gate || (s.m_kind == ServerSession.eKind.Game && !s.m_lobby))
				continue;
			if (s.m_kind == ServerSession.eKind.Game && m_sessions.Exists(m => m.m_kind == ServerSession.eKind.Msg && m.m_account == s.m_account))
				continue;
			NetPacket p = new NetPacket(s.m_kind == ServerSession.eKind.Msg ? (short)Protocol.eMsg.MSG_CHAT_ACK : (short)E.GAME_CHAT_ACK);
			p.Push(m_chatNo);
			p.Push(line);
			s.Send(p);
		}
	}

	// Now and then another user's leader gains experience or plays the arena, and says so.
	void ChatFromOthers()
	{
		if (!m_sessions.Exists(s => s.m_lobby || (s.m_kind == ServerSession.eKind.Msg && s.m_account != null)))
			return;
		List<ServerAccount> others = m_accounts.FindAll(x => x.m_bot);
		ServerAccount b = others[m_random.Next(others.Count)];
		ServerHero h = b.Leader();
		if (m_random.Next(2) == 0 && h != null)
		{
			h.m_exp += (uint)m_random.Next(100, 1000);
			Chat(b.m_nick + ": my " + Tables.m_tableCharacter.FindUnit(h.m_unitID).NameEng + " is level " + HeroLevel(h) + " now!", b);
		}
		else
		{
			bool win = m_random.Next(2) == 0;
			b.m_score = Math.Max(0, b.m_score + (win ? 20 : -10));
			if (win) b.m_win++; else b.m_lose++;
			Chat(b.m_nick + ": " + (win ? "won" : "lost") + " in the arena, score " + b.m_score + ", rank " + Rank(b) + ".", b);
		}
	}
}
