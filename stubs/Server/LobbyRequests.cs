// Stands in for the game's servers: the lobby and battle requests of a logged-in account.
using System;
using System.Collections.Generic;
using E = Protocol.eGame;

public partial class GameServerStub
{
	NetPacket Lobby(ServerSession s, ServerAccount a, E id, NetPacket pak)
	{
		const byte OK = Protocol.ResultOK, DbError = Protocol.DatabaseError;
		byte inven = (byte)eItemEquiptType.ItemEquiptType_Inven, onUnit = (byte)eItemEquiptType.ItemEquiptType_Unit;
		NetPacket p;
		switch (id)
		{
			#region heroes and items
			case E.GAME_CHARACTER_TEAM_CHANGE_REQ:
				{
					I32(pak);
					ServerHero h = a.Hero(U16(pak));
					byte teamType = U8(pak), team = U8(pak), pos = U8(pak);
					if (h == null)
						return Result(E.GAME_CHARACTER_TEAM_CHANGE_ACK, DbError);
					bool pvp = teamType == (byte)ETeamType.TeamType_Pvp, dungeon = teamType == (byte)ETeamType.TeamType_Dungeon;
					// ALL sets both teams, as the client's handler does.
					Action<ServerHero, byte, byte> set = (x, t, ps) =>
					{
						if (!pvp) { x.m_team = t; x.m_teamPos = ps; }
						if (!dungeon) { x.m_teamPvp = t; x.m_teamPvpPos = ps; }
					};
					p = Result(E.GAME_CHARACTER_TEAM_CHANGE_ACK, OK);
					p.Push(teamType);
					ServerHero o = team == 0 ? null : a.m_heroes.Find(x => x != h && (pvp ? x.m_teamPvp == 1 && x.m_teamPvpPos == pos : x.m_team == 1 && x.m_teamPos == pos));
					if (team == 0)
						pos = 0;
					if (o != null)
					{
						set(o, 0, 0);
						p.Push((byte)2); p.Push(o.m_slot);
					}
					else
						p.Push((byte)1);
					set(h, team, pos);
					p.Push(h.m_slot); p.Push(team); p.Push(pos);
					return p;
				}
			case E.GAME_CHARACTER_LEADER_CHANGE_REQ:
				{
					I32(pak);
					ServerHero h = a.Hero(I32(pak));
					if (h == null)
						return Result(E.GAME_CHARACTER_LEADER_CHANGE_ACK, DbError);
					a.m_heroes.ForEach(x => x.m_leader = 0);
					h.m_leader = 1;
					p = Result(E.GAME_CHARACTER_LEADER_CHANGE_ACK, OK);
					p.Push((int)h.m_slot);
					return p;
				}
			case E.GAME_SELL_CHARACTER_REQ:
				{
					ServerHero h = a.Hero(I32(pak));
					if (h == null || InTeam(h))
						return Result(E.GAME_SELL_CHARACTER_ACK, DbError);
					a.m_gold += Tables.m_tableCharacter.FindUnit(h.m_unitID).SellPrice;
					RemoveHero(a, h);
					p = Result(E.GAME_SELL_CHARACTER_ACK, OK);
					p.Push(h.m_slot);
					return p;
				}
			case E.GAME_ITEM_EQUIP_CHANGE_REQ:
				{
					ServerHero h = a.Hero(I32(pak));
					ServerItem i = a.Item(I32(pak));
					byte type = U8(pak), part = U8(pak);
					if (h == null || i == null || part < 1 || part > 8)
						return Result(E.GAME_ITEM_EQUIP_CHANGE_ACK, DbError);
					p = Result(E.GAME_ITEM_EQUIP_CHANGE_ACK, OK);
					ServerItem old = a.Item(h.m_items[part]);
					if (type == onUnit && old != null && old != i)
					{
						old.m_equipType = inven;
						old.m_charSlot = 0;
						p.Push((byte)2); p.Push(old.m_slot);
					}
					else
						p.Push((byte)1);
					foreach (ServerHero x in a.m_heroes)
						for (int k = 1; k <= 8; ++k)
							if (x.m_items[k] == i.m_slot) x.m_items[k] = 0;
					i.m_equipType = type == onUnit ? onUnit : inven;
					i.m_charSlot = type == onUnit ? h.m_slot : (ushort)0;
					if (type == onUnit) h.m_items[part] = i.m_slot;
					p.Push(i.m_slot); p.Push(i.m_equipType); p.Push(part);
					return p;
				}
			case E.GAME_SELL_ITEM_REQ:
				{
					ServerItem i = a.Item(I32(pak));
					if (i == null || i.m_equipType != inven)
						return Result(E.GAME_SELL_ITEM_ACK, DbError);
					a.m_gold += Tables.m_tableItem.FindItem(i.m_itemID).SellPrice;
					a.m_items.Remove(i);
					p = Result(E.GAME_SELL_ITEM_ACK, OK);
					p.Push(i.m_slot);
					return p;
				}
			case E.GAME_BUY_ITEM_SLOT_REQ:
				{
					TableShop.Param row = Tables.m_tableShop.FindProduct(I32(pak));
					if (row == null)
						return Result(E.GAME_BUY_ITEM_SLOT_ACK, DbError);
					// The client answers this refusal with the not-enough-luby or heart message.
					if (a.m_itemSlots + row.Size > Common.ITEM_SLOT_MAX || !Pay(a, row))
						return Result(E.GAME_BUY_ITEM_SLOT_ACK, ResultSlotLimit);
					a.m_itemSlots += (byte)row.Size;
					return Result(E.GAME_BUY_ITEM_SLOT_ACK, OK);
				}
			case E.GAME_ITEM_LEVELUP_REQ:
			case E.GAME_ITEM_ENCHANTUP_REQ:
				{
					bool levelUp = id == E.GAME_ITEM_LEVELUP_REQ;
					E ack = levelUp ? E.GAME_ITEM_LEVELUP_ACK : E.GAME_ITEM_ENCHANTUP_ACK;
					if (levelUp) U16(pak);
					ServerItem d = a.Item(U16(pak));
					List<ServerItem> src = new List<ServerItem>();
					for (int n = I32(pak); n > 0; --n)
						src.Add(a.Item(U16(pak)));
					if (d == null || src.Count == 0 || src.Exists(x => x == null || x == d || x.m_equipType != inven))
						return Result(ack, DbError);
					if (!levelUp)
					{
						if (d.m_enchant >= Tables.m_tableItem.FindItem(d.m_itemID).EnchantMax)
							return Result(ack, DbError);
						d.m_enchant++;
						d.m_enchantRate = 0;
						src.ForEach(x => a.m_items.Remove(x));
						return Result(ack, OK);
					}
					int cost = src.Count * Price(ItemLevelUpPrice, ItemGrade(d.m_itemID));
					if (a.m_gold < cost)
						return Result(ack, ResultCostError);
					a.m_gold -= cost;
					int exp = d.m_exp;
					// Each material gives its grade times 300, as the smithy's preview counts.
					src.ForEach(x => { exp += ItemGrade(x.m_itemID) * 300; a.m_items.Remove(x); });
					d.m_exp = (short)Math.Min(exp, short.MaxValue);
					p = Result(ack, OK);
					p.Push(a.m_gold); p.Push(ItemLevel(d)); p.Push((int)d.m_exp);
					return p;
				}
			case E.GAME_ITEM_MIX_REQ:
			case E.GAME_ITEM_UPGRADE_REQ:
				{
					bool mix = id == E.GAME_ITEM_MIX_REQ;
					E ack = mix ? E.GAME_ITEM_MIX_ACK : E.GAME_ITEM_UPGRADE_ACK;
					if (mix) U16(pak);
					ServerItem d = a.Item(U16(pak));
					ServerItem src = mix ? a.Item(U16(pak)) : null;
					if (d == null || d.m_equipType != inven || (mix && (src == null || src == d || src.m_equipType != inven)))
						return Result(ack, DbError);
					int grade = ItemGrade(d.m_itemID), cost = mix ? Price(ItemMixPrice, grade) : 0;
					// Both make an item of the same group one grade up; mixing costs gold and a second item.
					TableItem.Param row = PickItem(ItemGroup(d.m_itemID), grade + 1, grade + 1);
					if (row == null)
						return Result(ack, DbError);
					if (a.m_gold < cost)
						return Result(ack, ResultCostError);
					a.m_gold -= cost;
					a.m_items.Remove(d);
					a.m_items.Remove(src);
					ServerItem made = AddItem(a, row.Index);
					p = Result(ack, OK);
					if (mix) p.Push(a.m_gold);
					p.Push((int)made.m_itemID); p.Push(made.m_slot);
					return p;
				}
			case E.GAME_HERO_ENCHANTUP_REQ:
			case E.GAME_HERO_MIX_REQ:
				{
					bool mix = id == E.GAME_HERO_MIX_REQ;
					E ack = mix ? E.GAME_HERO_MIX_ACK : E.GAME_HERO_ENCHANTUP_ACK;
					U16(pak);
					ServerHero d = a.Hero(U16(pak)), src = a.Hero(U16(pak));
					if (d == null || src == null || d == src || InTeam(src) || (mix && InTeam(d)) || (!mix && d.m_enchant >= Common.UNIT_ENCHANT_MAX))
						return Result(ack, DbError);
					int grade = HeroGrade(d.m_unitID), cost = Price(mix ? HeroMixPrice : HeroEnchantPrice, grade);
					if (a.m_gold < cost)
						return Result(ack, ResultCostError);
					a.m_gold -= cost;
					RemoveHero(a, src);
					p = Result(ack, OK);
					if (mix)
					{
						RemoveHero(a, d);
						int next = Math.Min(grade + 1, Common.HERO_GRADE_MAX);
						ServerHero made = AddHero(a, PickHero(next, next).Index);
						p.Push(a.m_gold); p.Push((int)made.m_unitID); p.Push((short)made.m_slot); p.Push(d.m_slot); p.Push(src.m_slot);
						return p;
					}
					// Sure with a material of the same grade or higher, 25 points less per grade below.
					bool success = m_random.Next(100) < 100 - 25 * Math.Max(0, grade - HeroGrade(src.m_unitID));
					if (success)
						d.m_enchant++;
					p.Push((byte)(success ? 1 : 0)); p.Push(a.m_gold); p.Push((short)d.m_slot); p.Push(d.m_enchant); p.Push((short)src.m_slot);
					return p;
				}
			#endregion

			#region shop, post, coupon
			case E.GAME_BUY_PRODUCT_REQ:
				{
					int index = I32(pak);
					TableShop.Param row = Tables.m_tableShop.FindProduct(index);
					bool hero = row != null && Tables.m_tableShop.isCharacter(row), equip = row != null && Tables.m_tableShop.isEquipment(row);
					byte result = row == null ? DbError
						: (hero && a.m_heroes.Count >= a.m_charSlots) || (equip && InvenCount(a) >= a.m_itemSlots) ? ResultSlotLimit
						: !Pay(a, row) ? ResultCostError : OK;
					p = Result(E.GAME_BUY_PRODUCT_ACK, result);
					p.Push((byte)index);
					if (result != OK)
						return p;
					eShopProductType type = row.Type;
					if (hero)
					{
						bool advanced = type == eShopProductType.ShopProductType_HeroAdvance;
						ServerHero h = AddHero(a, PickHero(advanced ? 3 : 1, advanced ? 4 : 2).Index);
						p.Push((int)h.m_unitID); p.Push((short)h.m_slot);
					}
					else if (equip)
					{
						eItemGroup group = type == eShopProductType.ShopProductType_Weapon ? eItemGroup.ITEMGROUP_WEAPON : type == eShopProductType.ShopProductType_Armor ? eItemGroup.ITEMGROUP_ARMOR : eItemGroup.ITEMGROUP_ACCESSORY;
						ServerItem i = AddItem(a, (PickItem((int)group, 1, 2) ?? PickItem((int)group, 1, Common.ITEM_GRADE_MAX)).Index);
						p.Push((int)i.m_itemID); p.Push(i.m_slot);
					}
					else if (type == eShopProductType.ShopProductType_Luby)
						a.m_cash += row.Size;
					else if (type == eShopProductType.ShopProductType_Gold)
						a.m_gold += row.Size;
					else if (type == eShopProductType.ShopProductType_DungeonTicket)
					{
						a.m_ticket += row.Size;
						p.Push(a.m_adsTime);
					}
					return p;
				}
			case E.GAME_POST_RECV_REQ:
				{
					string sender = Str(pak);
					byte type = U8(pak);
					long expire = I64(pak);
					ServerPost post = a.m_posts.Find(x => x.m_sender == sender && x.m_type == type && x.m_expire == expire);
					if (post == null)
						return Result(E.GAME_POST_RECV_ACK, ResultNotFound);
					a.m_posts.Remove(post);
					switch ((ePostItemType)type)
					{
						case ePostItemType.PostItemType_Heart: a.m_heart += 2; break;	// as the client counts a heart post
						case ePostItemType.PostItemType_Gold: a.m_gold += post.m_count; break;
						case ePostItemType.PostItemType_Luby: a.m_cash += post.m_count; break;
						case ePostItemType.PostItemType_DungeonTicket: a.m_ticket += post.m_count; break;
					}
					p = Result(E.GAME_POST_RECV_ACK, OK);
					p.Push(type);
					return p;
				}
			case E.GAME_COUPON_REQ:
				{
					string code = Str(pak);
					int[] gift;
					if (!Coupons.TryGetValue(code, out gift))
						return Result(E.GAME_COUPON_ACK, ResultCouponNotExist);
					if (!a.m_coupons.Add(code.ToUpperInvariant()))
						return Result(E.GAME_COUPON_ACK, ResultCouponAlready);
					a.m_cash += gift[0];
					a.m_gold += gift[1];
					a.m_ticket += gift[2];
					p = Result(E.GAME_COUPON_ACK, OK);
					p.Push(gift[0]); p.Push(gift[1]); p.Push((ushort)gift[2]);
					return p;
				}
			case E.GAME_REVIEW_REQ:
				if (a.m_review)
					return Result(E.GAME_REVIEW_ACK, DbError);
				a.m_review = true;
				a.m_gold += 10000;
				return Result(E.GAME_REVIEW_ACK, OK);
			#endregion

			#region friends
			case E.GAME_FRIEND_RECOMMAND_REQ:
				{
					List<ServerAccount> users = m_accounts.FindAll(x => x != a && x.m_nick.Length > 0 && !a.m_friends.ContainsKey(x.m_index) && !x.m_friends.ContainsKey(a.m_index));
					p = Result(E.GAME_FRIEND_RECOMMAND_ACK, OK);
					int count = Math.Min(users.Count, 10);
					p.Push((byte)count);
					for (int k = 0; k < count; ++k)
					{
						ServerAccount x = users[m_random.Next(users.Count)];
						users.Remove(x);
						PushUser(p, x);
					}
					return p;
				}
			case E.GAME_FRIEND_SEARCH_REQ:
				{
					string nick = Str(pak);
					ServerAccount x = m_accounts.Find(u => u != a && u.m_nick.Length > 0 && string.Equals(u.m_nick, nick, StringComparison.OrdinalIgnoreCase));
					if (x == null)
						return Result(E.GAME_FRIEND_SEARCH_ACK, ResultNotFound);
					p = Result(E.GAME_FRIEND_SEARCH_ACK, OK);
					PushUser(p, x);
					return p;
				}
			case E.GAME_FRIEND_ADD_REQ:
			case E.GAME_FRIEND_ACCEPT_ADD_REQ:
			case E.GAME_FRIEND_ACCEPT_DEL_REQ:
			case E.GAME_FRIEND_DEL_REQ:
			case E.GAME_FRIEND_HEART_SEND_REQ:
				{
					uint index = U32(pak);
					ServerAccount x = Find(index);
					long accepted;
					bool known = a.m_friends.TryGetValue(index, out accepted), ok = x != null && x != a;
					E ack = id + 1;
					if (id == E.GAME_FRIEND_ADD_REQ && ok && !known && !x.m_friends.ContainsKey(a.m_index))
					{
						// Another user of the stand-in takes the request at once; a player sees it waiting.
						x.m_friends[a.m_index] = x.m_bot ? Now() : 0;
						if (x.m_bot) a.m_friends[index] = x.m_friends[a.m_index];
					}
					else if (id == E.GAME_FRIEND_ACCEPT_ADD_REQ && ok && known && accepted == 0)
						a.m_friends[index] = x.m_friends[a.m_index] = Now();
					else if (id == E.GAME_FRIEND_ACCEPT_DEL_REQ && known && accepted == 0)
						a.m_friends.Remove(index);
					else if (id == E.GAME_FRIEND_DEL_REQ && known && accepted != 0)
					{
						a.m_friends.Remove(index);
						if (x != null) x.m_friends.Remove(a.m_index);
					}
					else if (id == E.GAME_FRIEND_HEART_SEND_REQ && ok && known && accepted != 0 && (!a.m_heartTime.ContainsKey(index) || a.m_heartTime[index] <= Now()))
					{
						a.m_heartTime[index] = Now() + HeartCoolTime;
						a.m_heart++;
						x.m_posts.Add(new ServerPost { m_sender = a.m_nick, m_type = (byte)ePostItemType.PostItemType_Heart, m_count = 1, m_expire = Now() + PostLifeTime });
					}
					else
						return Result(ack, ResultNotFound);
					p = Result(ack, OK);
					p.Push((int)index);
					if (id == E.GAME_FRIEND_HEART_SEND_REQ)
						p.Push(a.m_heartTime[index]);
					return p;
				}
			case E.GAME_FRIEND_VIEW_REQ:
				{
					ServerAccount x = Find(U32(pak));
					bool arena = U8(pak) == (byte)EGameMode.GameMode_Arena;
					if (x == null)
						return Result(E.GAME_FRIEND_VIEW_ACK, ResultNotFound);
					// The arena view shows the PvP team in the dungeon team's fields.
					List<ServerHero> team = x.m_heroes.FindAll(h => (arena ? h.m_teamPvp : h.m_team) == 1);
					p = Result(E.GAME_FRIEND_VIEW_ACK, OK);
					p.Push((byte)team.Count);
					foreach (ServerHero h in team)
					{
						p.Push(h.m_unitID); p.Push(h.m_exp); p.Push((byte)1); p.Push(arena ? h.m_teamPvpPos : h.m_teamPos); p.Push(h.m_leader);
					}
					return p;
				}
			case E.GAME_FRIEND_CHARACTER_LIST_REQ:
				{
					// This reply has no result byte: the count comes first. Item slots are the friend's, so none are sent.
					ServerAccount x = Find(U32(pak));
					List<ServerHero> heroes = x == null ? new List<ServerHero>() : x.m_heroes;
					p = new NetPacket((short)E.GAME_FRIEND_CHARACTER_LIST_ACK);
					p.Push((byte)heroes.Count);
					foreach (ServerHero h in heroes)
					{
						p.Push(h.m_slot); p.Push(h.m_unitID); p.Push((byte)HeroLevel(h)); p.Push(h.m_exp);
						p.Push(h.m_team); p.Push(h.m_teamPos); p.Push(h.m_teamPvp); p.Push(h.m_teamPvpPos); p.Push(h.m_leader); p.Push(h.m_enchant);
						PushItems(p, null);
					}
					return p;
				}
			#endregion

			#region dungeon and arena
			case E.GAME_DUNGEON_START_REQ:
				{
					short world = I16(pak), zone = I16(pak);
					Regen(a);
					if (Tables.m_tableWorld.FindZone(world, zone) == null)
						return Result(E.GAME_DUNGEON_START_ACK, DbError);
					if (a.m_ticket < 1)
						return Result(E.GAME_DUNGEON_START_ACK, ResultNoTicket);
					a.m_ticket -= 1;
					Regen(a);
					s.m_world = world;
					s.m_zone = zone;
					a.m_lastWorld = world;
					p = Result(E.GAME_DUNGEON_START_ACK, OK);
					p.Push(a.m_ticket); p.Push(a.m_ticketTime);
					return p;
				}
			case E.GAME_DUNGEON_RESULT_REQ:
				{
					// The gold and exp the client counted, up to the zone's row; a loss keeps its gold only.
					byte success = U8(pak), stars = U8(pak);
					short world = I16(pak), zone = I16(pak);
					int gold = U16(pak), exp = U16(pak);
					List<ServerHero> heroes = new List<ServerHero>();
					for (int n = I16(pak); n > 0; --n)
					{
						ServerHero h = a.Hero(I32(pak));
						if (h != null) heroes.Add(h);
					}
					TableWorld.Param row = Tables.m_tableWorld.FindZone(world, zone);
					if (row == null || world != s.m_world || zone != s.m_zone)
						return Result(E.GAME_DUNGEON_RESULT_ACK, DbError);
					s.m_world = s.m_zone = 0;
					int key = world * 1000 + zone;
					byte best;
					a.m_records.TryGetValue(key, out best);
					exp = success == 0 ? 0 : Math.Min(exp, row.ResultExp);
					a.m_gold += Math.Min(gold, row.ResultGold);
					a.m_exp += exp;
					a.m_level = Tables.m_tableUserLevel.GetExp2Level(a.m_exp);
					heroes.ForEach(h => h.m_exp += (uint)exp);
					ServerItem drop = null;
					if (success != 0)
					{
						a.m_records[key] = best = (byte)Math.Max(best, Math.Clamp((int)stars, 1, 3));
						TableItem.Param item = m_random.Next(2) == 0 && InvenCount(a) < a.m_itemSlots ? PickItem(0, 1, 1) : null;
						if (item != null)
							drop = AddItem(a, item.Index);
					}
					p = Result(E.GAME_DUNGEON_RESULT_ACK, OK);
					p.Push(a.m_level); p.Push(a.m_exp); p.Push(a.m_gold);
					p.Push((short)heroes.Count);
					foreach (ServerHero h in heroes)
					{
						p.Push(h.m_slot); p.Push(h.m_exp);
					}
					p.Push(drop == null ? 0 : (int)drop.m_itemID); p.Push(drop == null ? (ushort)0 : drop.m_slot);
					p.Push(world); p.Push(zone); p.Push(best);
					return p;
				}
			case E.GAME_ARENA_RANKING_LIST_REQ:
				{
					List<ServerAccount> users = m_accounts.FindAll(x => x.m_nick.Length > 0);
					users.Sort((x, y) => y.m_score - x.m_score);
					if (users.Count > 50) users.RemoveRange(50, users.Count - 50);
					p = Result(E.GAME_ARENA_RANKING_LIST_ACK, OK);
					p.Push((byte)users.Count);
					foreach (ServerAccount x in users)
					{
						p.Push((int)x.m_index); p.Push(x.m_nick); p.Push(x.m_score);
					}
					return p;
				}
			case E.GAME_ARENA_START_REQ:
				{
					I32(pak);
					Regen(a);
					if (a.m_ticket < 2)
						return Result(E.GAME_ARENA_START_ACK, ResultNoTicket);
					// The opponent is one of the three other users nearest in score.
					List<ServerAccount> users = m_accounts.FindAll(x => x != a && x.m_nick.Length > 0 && x.m_heroes.Exists(h => h.m_teamPvp == 1));
					users.Sort((x, y) => Math.Abs(x.m_score - a.m_score) - Math.Abs(y.m_score - a.m_score));
					if (users.Count == 0 || !a.m_heroes.Exists(h => h.m_teamPvp == 1))
						return Result(E.GAME_ARENA_START_ACK, ResultNotFound);
					ServerAccount enemy = s.m_enemy = users[m_random.Next(Math.Min(3, users.Count))];
					a.m_ticket -= 2;
					Regen(a);
					List<ServerHero> team = enemy.m_heroes.FindAll(h => h.m_teamPvp == 1);
					p = Result(E.GAME_ARENA_START_ACK, OK);
					p.Push(enemy.m_nick);
					p.Push((byte)team.Count);
					foreach (ServerHero h in team)
					{
						p.Push(h.m_slot); p.Push(h.m_unitID); p.Push(h.m_exp); p.Push(h.m_teamPvp); p.Push(h.m_teamPvpPos); p.Push(h.m_leader); p.Push(h.m_enchant);
						PushItems(p, null);
					}
					p.Push(a.m_ticket); p.Push(a.m_ticketTime);
					return p;
				}
			case E.GAME_ARENA_RECORD_REQ:
				{
					// type 1: won against the opponent of the last start; otherwise lost.
					bool win = U8(pak) == 1;
					if (s.m_enemy == null)
						return Result(E.GAME_ARENA_RECORD_ACK, DbError);
					if (win) { a.m_win++; s.m_enemy.m_lose++; } else { a.m_lose++; s.m_enemy.m_win++; }
					a.m_score = Math.Max(0, a.m_score + (win ? 20 : -10));
					s.m_enemy.m_score = Math.Max(0, s.m_enemy.m_score + (win ? -10 : 20));
					s.m_enemy = null;
					p = Result(E.GAME_ARENA_RECORD_ACK, OK);
					p.Push(a.m_win); p.Push(a.m_lose); p.Push(a.m_score); p.Push(Rank(a));
					return p;
				}
			case E.GAME_CHAT_REQ:
				U32(pak);
				Chat(Str(pak), a);
				return null;
			#endregion
		}
		return null;
	}
}
