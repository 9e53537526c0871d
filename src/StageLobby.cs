/*
 * Runs the lobby scene. It takes game-server replies and web purchase-verification replies, writes
 * their results into the shared managers (UserInfoManager, UnitManager, ItemManager) and redraws
 * whichever UI singletons show that data. Create collects spawn points and one unit bar per team
 * slot, places the player's own team, and picks the opening menu from the previous stage and the
 * stored game mode. ChangeMenu decides which lobby panels are open. ChangeState switches the map
 * between the player's team and a friend's or opponent's team, and both paths place units through
 * RefreshUnitList. The dungeon and arena start replies store the game mode and ticket count before
 * switching to the Game stage, and Create reads that mode again when the lobby loads on return.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StageLobby : StageBase
{
	/// <summary>
	/// Lower-area state last set by ChangeState and exposed read-only through eState;
	/// RefreshUnitList takes its own state argument instead of reading this field.
	/// </summary>
	private eStageLobbyState m_state;
	/// <summary>
	/// Menu last passed to ChangeMenu. GAME_FRIEND_VIEW_ACK reads it to choose between the Friend
	/// and FriendArena states.
	/// </summary>
	private EStageLobbyMenu m_eStageMenu;

	public eStageLobbyState eState { get { return m_state; } }
	public EStageLobbyMenu EStageMenu { get { return m_eStageMenu; } }


	/// <summary>
	/// Set in Start by finding the object tagged "UICamera". Create has already run by then.
	/// </summary>
	protected Camera m_uiCamera = null;

	/// <summary>
	/// Child transforms of the map's "SpawnGroup" in child order. Entry i is where RefreshUnitList
	/// spawns the unit at team position i+1.
	/// </summary>
	private List<Transform> m_spawnPointList = new List<Transform>();
	
	/// <summary>
	/// Bars created in Create, one per team slot. Index i serves team position i+1, and
	/// RefreshUnitList lends each bar to the unit standing there.
	/// </summary>
	protected List<GuiLobbyUnitBar> m_uiLobbyUnitBarList = new List<GuiLobbyUnitBar>();
	
	/// <summary>
	/// Routes each game-server reply by id to its handler. True means this stage consumed the
	/// packet; false means the id is not handled here. Every handler pops fields in the exact order
	/// the server wrote them, so reading one field out of order shifts every field after it.
	/// </summary>
	public override bool DispatchPacket(NetPacket packet)
	{
		short id = packet.GetID();
		
		switch(id)
		{			
		case (short)Protocol.eGame.GAME_DUNGEON_START_ACK:
			GAME_DUNGEON_START_ACK(packet);
			return true;
		// Team
		case (short)Protocol.eGame.GAME_CHARACTER_TEAM_CHANGE_ACK:
			GAME_CHARACTER_TEAM_CHANGE_ACK(packet);
			return true;
		case (short)Protocol.eGame.GAME_CHARACTER_LEADER_CHANGE_ACK:
			GAME_CHARACTER_LEADER_CHANGE_ACK(packet);
			return true;
		// Shop
		case (short)Protocol.eGame.GAME_BUY_PRODUCT_ACK:
			GAME_BUY_PRODUCT_ACK(packet);
			return true;
		case (short)Protocol.eGame.GAME_BUY_USER_CHARACTER_SLOT_ACK:
			GAME_BUY_USER_CHARACTER_SLOT_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_BUY_CHARACTER_ACK:
			GAME_BUY_CHARACTER_ACK(packet);
			return true;
		// Inven
		case (short)Protocol.eGame.GAME_SELL_CHARACTER_ACK:
			GAME_SELL_CHARACTER_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_ITEM_EQUIP_CHANGE_ACK:
			GAME_ITEM_EQUIP_CHANGE_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_SELL_ITEM_ACK:
			GAME_SELL_ITEM_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_ITEM_LEVELUP_ACK:
			GAME_ITEM_LEVELUP_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_ITEM_ENCHANTUP_ACK:
			GAME_ITEM_ENCHANTUP_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_BUY_ITEM_SLOT_ACK:
			GAME_BUY_ITEM_SLOT_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_ITEM_MIX_ACK:
			GAME_ITEM_MIX_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_ITEM_UPGRADE_ACK:
			GAME_ITEM_UPGRADE_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_HERO_ENCHANTUP_ACK:
			GAME_HERO_ENCHANTUP_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_HERO_MIX_ACK:
			GAME_HERO_MIX_ACK(packet);
			return true;

		// Friend
		case (short)Protocol.eGame.GAME_FRIEND_RECOMMAND_ACK:
			GAME_FRIEND_RECOMMAND_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_FRIEND_SEARCH_ACK:
			GAME_FRIEND_SEARCH_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_FRIEND_ADD_ACK:
			GAME_FRIEND_ADD_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_FRIEND_ACCEPT_ADD_ACK:
			GAME_FRIEND_ACCEPT_ADD_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_FRIEND_ACCEPT_DEL_ACK:
			GAME_FRIEND_ACCEPT_DEL_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_FRIEND_DEL_ACK:
			GAME_FRIEND_DEL_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_FRIEND_HEART_SEND_ACK:
			GAME_FRIEND_HEART_SEND_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_FRIEND_VIEW_ACK:
			GAME_FRIEND_VIEW_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_FRIEND_CHARACTER_LIST_ACK:
			GAME_FRIEND_CHARACTER_LIST_ACK(packet);
			return true;

		// Post
		case (short)Protocol.eGame.GAME_POST_RECV_ACK:
			GAME_POST_RECV_ACK(packet);
			return true;

		//Arena
		case (short)Protocol.eGame.GAME_ARENA_START_ACK:
			GAME_ARENA_START_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_ARENA_RANKING_LIST_ACK:
			GAME_ARENA_RANKING_LIST_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_REVIEW_ACK:
			GAME_REVIEW_ACK(packet);
			return true;

		case (short)Protocol.eGame.GAME_COUPON_ACK:
			GAME_COUPON_ACK(packet);
			return true;
		}
		return false;
	}

	public override bool DispatchWebPacket(WebPacket pak)
	{
		// For web replies the id is an integer field inside the payload rather than a packet
		// header. Only ids 7 and 9 are routed, and any other id returns false.
		int id = pak.GetInt("id");
		switch(id)
		{
		case 7:
			WEB_VERITY_GOOGLE_ACK(pak);
			return true;
		case 9:
			WEB_VERITY_APPLE_ACK(pak);
			return true;
		}
		return false;
	}

	/// <summary>
	/// On a verified receipt, the product is found by its store name and the game server is asked
	/// to grant it by its shop-table index. GAME_BUY_PRODUCT_ACK then applies the grant when the
	/// server answers.
	/// </summary>
	private void WEB_VERITY_GOOGLE_ACK(WebPacket pak)
	{
		int verify = pak.GetInt("verify");
		// A verify value of 0 ends the purchase with a message. Any other value counts as
		// verified.
		if (verify == 0)
		{
			SingletonUiSystem<GuiMsgBox>.Instance.Open("Buying the wrong information");
		}
		else
		{
			string product_name = pak.GetString("productName");
			
			TableShop.Param param = TableMgr.Instance().m_tableShop.FindProduct(product_name);
			NetGameServer.Instance().GAME_BUY_PRODUCT_REQ(param.Index);
		}
	}

	/// <summary>
	/// Follows the same flow as the other verification handler. Here the failure text comes from
	/// the string table, and the product name is read before the verify flag.
	/// </summary>
	private void WEB_VERITY_APPLE_ACK(WebPacket pak)
	{
		string product_name = pak.GetString("productName");

		int verify = pak.GetInt("verify");
		if (verify == 0)
		{
			string text = TableMgr.Instance().GetString("text_iap_verify_failed");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(text);
		}
		else
		{

			TableShop.Param param = TableMgr.Instance().m_tableShop.FindProduct(product_name);
			NetGameServer.Instance().GAME_BUY_PRODUCT_REQ(param.Index);
		}
	}

	/// <summary>
	/// Only a ResultOK reply carries the ticket count and server time. The two failure codes carry
	/// nothing more, and any other result code is ignored without a message.
	/// </summary>
	void GAME_DUNGEON_START_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);

		if (result == Protocol.ResultOK)
		{
			int ticket = 0;
			long server_time = 0;
			pak.Pop(ref ticket);
			pak.Pop(ref server_time);

			// The mode is stored before the stage change because Create reads it on the way back
			// to the lobby. Dungeon mode reopens the dungeon menu; anything else opens the arena.
			UserInfoManager.Instance().m_eGameMode = EGameMode.GameMode_Dungeon;
			UserInfoManager.Instance().m_lastWorld = (short)UserInfoManager.Instance().m_curWorld;
			// The server's ticket count replaces the local value instead of the lobby subtracting
			// one itself.
			UserInfoManager.Instance().m_dungeonTicket = ticket;

			// Pairs the local tick with the server time so ticket timing runs from the moment this
			// reply arrived.
			TimeManager.Instance().SetDungeonTicket(TimeManager.Instance().GetCurrentTick(), server_time);
	
			StageManager.Instance().ChangeStage(eStage.Game, false);
		}
		else if (result == Protocol.DatabaseError)
		{
            string text = TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotFoundID");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(text);
		}
		else if ((int)Protocol.eGame.GAME_DUNGEON_START_NOTTICKET == result)
		{
            string text = TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotDungeonTicket");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(text);
			// Clearing the auto flag on the dungeon info panel goes with the no-ticket message, so
			// the player is not sent into another automatic start attempt.
			SingletonUi<GuiDungeonInfo>.Instance.checkAuto = false;
		}
	}

	/// <summary>
	/// Applies a team change. After the result byte the reply holds teamType and changeType. For
	/// changeType 1 it then holds the incoming slot, team and position; changeType 2 puts an
	/// outgoing slot before those three. teamType decides whether the dungeon fields, the pvp
	/// fields or both are written.
	/// </summary>
	void GAME_CHARACTER_TEAM_CHANGE_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
     
		if (result == Protocol.ResultOK)
		{
			byte teamType = 0;
			byte changeType = 0;
			ushort out_slot = 0;
			ushort in_slot = 0;
			byte in_team = 0;
			byte in_pos = 0;

			pak.Pop(ref teamType);
			pak.Pop(ref changeType);

			PlayerInfo player_info = null;

			List<PlayerInfo> listPlayerInfo = UnitManager.Instance().GetMyAllCharacaterInfoList();
		
			// changeType 1 places a hero without displacing anyone, and changeType 2 takes one out
			// first. Any other value reads neither, so in_slot stays 0 and only a hero in slot 0
			// would match below.
			if (changeType == 1)
			{
				pak.Pop(ref in_slot);
				pak.Pop(ref in_team);
				pak.Pop(ref in_pos);
			}
			else if (changeType == 2)
			{
				pak.Pop(ref out_slot);
				pak.Pop(ref in_slot);
				pak.Pop(ref in_team);
				pak.Pop(ref in_pos);
	
				// Only the first spawned unit whose slot matches is removed, and only for a
				// dungeon or all-teams change.
				List<UnitCharacter> list = UnitManager.Instance().GetMyCharacaterList();
	
				for (int i = 0; i<list.Count; ++i)
				{
					UnitCharacter unit = list[i];
		
					// The outgoing unit's spawned character is removed first, so the lobby never
					// shows both the old and the new unit at one position; as below, only the
					// dungeon team is shown in the lobby.
					if (unit.GetUnitInfo().unitSlot == out_slot && (teamType == (byte)ETeamType.TeamType_Dungeon || teamType == (byte)ETeamType.TeamType_All))
					{
						UnitManager.Instance().RemoveMyPlayer(unit);
						break;
					}
				}
                // Zeroes the outgoing hero's team and position in whichever fields teamType
                // selects, so it no longer counts as a member of that team.
                for (int i = 0; i<listPlayerInfo.Count; ++i)
                {
                    player_info = listPlayerInfo[i];

                    if (player_info.unitSlot == out_slot)
                    {
                        if (teamType == (byte)ETeamType.TeamType_Dungeon)
                        {
                            player_info.team = 0;
                            player_info.teamPos = 0;
                        }
                        else if (teamType == (byte)ETeamType.TeamType_Pvp)
                        {
                            player_info.teamPvp = 0;
                            player_info.teamPvpPos = 0;
                        }
                        else if (teamType == (byte)ETeamType.TeamType_All)
                        {
                            player_info.team = 0;
                            player_info.teamPos = 0;
                            player_info.teamPvp = 0;
                            player_info.teamPvpPos = 0;
                        }
                        break;
                    }
                }
			}

			// Writes the server's team and position into the incoming hero's info; TeamType_All
			// writes the same pair into both dungeon and pvp fields. The loop stops at the first
			// slot match, leaving player_info on that hero for the spawn step below.
			for (int i = 0; i<listPlayerInfo.Count; ++i)
			{
				player_info = listPlayerInfo[i];
	
				if (player_info.unitSlot == in_slot)
				{
					if (teamType == (byte)ETeamType.TeamType_Dungeon)
					{
						player_info.team = in_team;
						player_info.teamPos = in_pos;
					}
					else if (teamType == (byte)ETeamType.TeamType_Pvp)
					{
						player_info.teamPvp = in_team;
						player_info.teamPvpPos = in_pos;
					}
					else if (teamType == (byte)ETeamType.TeamType_All)
					{
						player_info.team = in_team;
						player_info.teamPos = in_pos;
						player_info.teamPvp = in_team;
						player_info.teamPvpPos = in_pos;
					}
					break;
				}
			}

			// Only dungeon changes touch lobby units, because the lobby map shows the dungeon
			// team. A pvp-only change updates data alone.
			if (teamType == (byte)ETeamType.TeamType_Dungeon || teamType == (byte)ETeamType.TeamType_All)
			{
				// in_team 1 means the hero joined and needs a spawned unit. Any other value means
				// it left, so its unit is removed by slot.
				if (in_team == 1)
				{
					// A hero already on the team only moves and keeps its one unit.
					if (UnitManager.Instance().GetMyCharacaterList().Exists(unit => unit.GetUnitInfo() == player_info) == false)
					{
						// The new unit is bound to the roster's own PlayerInfo object, so later
						// edits to that info show through the unit.
						UnitCharacter player = UnitManager.Instance().AddMyPlayer(player_info.unitID);
						player.SetUnitInfo(player_info);
					}
				}
				else
				{
					List<UnitCharacter> list = UnitManager.Instance().GetMyCharacaterList();
					
					for (int i = 0; i<list.Count; ++i)
					{
						UnitCharacter unit = list[i];
						
						if (unit.GetUnitInfo().unitSlot == in_slot)
						{
							UnitManager.Instance().RemoveMyPlayer(unit);
							break;
						}
					}
				}
			}

			// The lists are redrawn first. RefreshUnitList then respawns team units at their new
			// positions and reassigns bars, and finally the inventory closes.
			SingletonUi<GuiInventory>.Instance.Refresh_Unit();
			SingletonUi<GuiMyCharacterList>.Instance.Refresh();
			RefreshUnitList(eStageLobbyState.My);
			SingletonUi<GuiInventory>.Instance.Close();
		}
	}

	/// <summary>
	/// The leader slot arrives as an int. SetUnitInfo is called again with the panel's own current
	/// info only to redraw it with the new leader.
	/// </summary>
	void GAME_CHARACTER_LEADER_CHANGE_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			int			unit_slot = 0; 

			pak.Pop(ref unit_slot);

			UnitManager.Instance().SetLeaderCharacter(unit_slot);
			SingletonUi<GuiInventory>.Instance.SetUnitInfo(SingletonUi<GuiInventory>.Instance.GetUnitInfo());
			SingletonUi<GuiMyCharacterList>.Instance.Refresh();
		}
	}

	/// <summary>
	/// Grants a shop purchase. The product id byte is popped before the result check, so the
	/// failure branch can also use the product row. The fields after it depend on the product's
	/// table type. Characters and equipment carry an id and a slot, dungeon tickets carry an ad
	/// timer, and Luby or gold products carry nothing more.
	/// </summary>
	void GAME_BUY_PRODUCT_ACK(NetPacket pak)
	{
		byte result = 0;
		byte product_id = 0;

		pak.Pop(ref result);
		pak.Pop(ref product_id);

		TableShop.Param param = TableMgr.Instance().m_tableShop.FindProduct((int)product_id);

		if (result == Protocol.ResultOK)
		{
			if (param != null)
			{
				// A character purchase builds a new level 1 hero outside any team, adds it to the
				// roster and shows it on the character result panel.
				if (TableMgr.Instance().m_tableShop.isCharacter(param))
				{
					int unit_id = 0;
					short unit_slot = 0;
					pak.Pop(ref unit_id);
					pak.Pop(ref unit_slot);

					PlayerInfo info = new PlayerInfo();
					info.unitSlot = (ushort)unit_slot;
					info.unitID = unit_id;
					info.level = 1; // 레벨 1
					info.exp = 0;   // 레벨 1 경험치 0
					info.team = 0;  // 셋팅 된 유닛이 아니다
					info.leader = 0; // default
					info.enchant = 0; // default
					
					UnitManager.Instance().AddMyCharacterInfo(info);
				
					SingletonUi<GuiShopResultCharacter>.Instance.Open();
					SingletonUi<GuiShopResultCharacter>.Instance.SetProduct(param);	
					SingletonUi<GuiShopResultCharacter>.Instance.SetUnitInfo(info);
				}
				else if (TableMgr.Instance().m_tableShop.isEquipment(param))
				{
					// Equipment arrives unequipped in the inventory with character slot 0, level 1
					// and no enchant. The item's table row is attached to the info so later
					// screens have it at hand.
					int item_id = 0;
					ushort item_slot = 0;
					pak.Pop(ref item_id);
					pak.Pop(ref item_slot);

					ItemInfo info = new ItemInfo();
					
					info.m_itemID = item_id;
					info.m_itemSlot = item_slot;				
					info.m_characterSlot = 0;
					info.m_equipType = eItemEquiptType.ItemEquiptType_Inven;

					TableItem.Param param_item = TableMgr.Instance().m_tableItem.FindItem(info.m_itemID);

					info.m_dbItem = param_item;
					info.m_level = 1;
					info.m_exp = 0;
					info.m_enchant = 0;
					
					ItemManager.Instance().AddItemInfo(info);
					
					SingletonUi<GuiShopResultEquipment>.Instance.Open();
					SingletonUi<GuiShopResultEquipment>.Instance.SetProduct(param);
					SingletonUi<GuiShopResultEquipment>.Instance.SetItemInfo(info);
				}
				else if (param.Type == eShopProductType.ShopProductType_Luby)
				{
					// Luby and gold products add the table Size locally instead of taking a new
					// total from the server.
					UserInfoManager.Instance().m_cash += param.Size;
                    string text = TableMgr.Instance().GetString("text_purchaseCompleted");
                    string message = string.Format(text, param.Name);
					SingletonUiSystem<GuiMsgBox>.Instance.Open(message);
				}
				else if (param.Type == eShopProductType.ShopProductType_DungeonTicket)
				{
					// The ad remain time is read only for ticket products, because it is the one
					// extra field their reply carries.
					long shopTicketTime = 0;
					pak.Pop(ref shopTicketTime);
					UserInfoManager.Instance().m_shopAdsRemainTime = shopTicketTime;

					UserInfoManager.Instance().m_dungeonTicket += param.Size;
					string text = TableMgr.Instance().GetString("text_purchaseCompleted");
					string message = string.Format(text, param.Name);
					SingletonUiSystem<GuiMsgBox>.Instance.Open(message);
					
					// Redraws the shop on its current tab so ticket-related entries reflect the
					// purchase.
					SingletonUi<GuiShop>.Instance.Refresh(SingletonUi<GuiShop>.Instance.CurTab);
				}
				else if (param.Type == eShopProductType.ShopProductType_Gold)
				{
					UserInfoManager.Instance().m_gold += param.Size;
					string text = TableMgr.Instance().GetString("text_purchaseCompleted");
					string message = string.Format(text, param.Name);
					SingletonUiSystem<GuiMsgBox>.Instance.Open(message);
				}
				
				// The price is charged after the grant, in the currency PriceType names. Example:
				// a gold product with Size 1000, PriceType Luby and Price 10 adds 1000 gold and
				// then takes 10 Luby. A Luby product priced in Luby changes cash by Size minus
				// Price.
				if (param.PriceType == eShopPriceType.ShopPriceType_Luby)
					UserInfoManager.Instance().m_cash -= param.Price;
				else if (param.PriceType == eShopPriceType.ShopPriceType_Heart)
					UserInfoManager.Instance().m_heart -= param.Price;
				else if (param.PriceType == eShopPriceType.ShopPriceType_Gold)
					UserInfoManager.Instance().m_gold -= param.Price;
				
				SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
				SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();
			}
		}
		else if ((param != null) && (result == (byte)Protocol.eGame.GAME_BUY_PRODUCT_NOTHAVEPRICE))
		{
			// When the player lacks currency, a message is shown for Luby and heart prices. Other
			// price types, and result codes other than ResultOK and NOTHAVEPRICE, show nothing.
			if (param.PriceType == eShopPriceType.ShopPriceType_Luby)
			{
                string text = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotHaveLuby");
				SingletonUiSystem<GuiMsgBox>.Instance.Open(text);
			}
			else if (param.PriceType == eShopPriceType.ShopPriceType_Heart)
			{
                string text = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotHaveHeart");
				SingletonUiSystem<GuiMsgBox>.Instance.Open(text);
			}
		}
	}

	/// <summary>
	/// Buying a character for gold. The reply carries the hero id, its slot and the player's new
	/// gold total, and that total replaces local gold. Stats are copied from the hero's
	/// character-table row at level 1.
	/// </summary>
	void GAME_BUY_CHARACTER_ACK(NetPacket pak)
	{
		byte result = 0;
		ushort unit_id = 0;
		ushort unit_slot = 0;
		int gold = 0;
		
		pak.Pop(ref result);

		if (result == Protocol.ResultOK)
		{		
			pak.Pop(ref unit_id);
			pak.Pop(ref unit_slot);
			pak.Pop(ref gold);

			PlayerInfo info = new PlayerInfo();
			info.unitID = unit_id;
			info.unitSlot = unit_slot;
			info.level = 1; // 레벨 1
			info.exp = 0;   // 레벨 1 경험치 0
			info.team = 0;  // 셋팅 된 유닛이 아니다
			info.leader = 0; // 0 이상이면 리더
			// The stat copy expects the unit id to have a row in the character table.
			TableCharacter.Param param = TableMgr.Instance().m_tableCharacter.FindUnit(info.unitID);
			info.hp = param.Hp;
			info.atk = param.Atk;
			info.def = param.Def;
			info.criRate = param.CriRate;

			UserInfoManager.Instance().m_gold = gold;
			
			SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
			SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();

			UnitManager.Instance().AddMyCharacterInfo(info);

			SingletonUi<GuiMyCharacterList>.Instance.Refresh();
		}
	}

	void GAME_BUY_USER_CHARACTER_SLOT_ACK(NetPacket pak)
	{

	}

	/// <summary>
	/// Item-slot expansion. The product row is looked up by product type rather than id, so the
	/// shop table's ItemSlot entry supplies both the added size and the price.
	/// </summary>
	void GAME_BUY_ITEM_SLOT_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);

		TableShop.Param param = TableMgr.Instance().m_tableShop.FindProduct(eShopProductType.ShopProductType_ItemSlot);

		if (result == Protocol.ResultOK)
		{
			if (param != null)
			{
				// Size is cast to byte before it is added, which keeps only its low eight bits.
				// For example, Size 300 would add 44.
				UserInfoManager.Instance().m_equipmentSlotSize += (byte)param.Size;

				if (param.PriceType == eShopPriceType.ShopPriceType_Luby)
					UserInfoManager.Instance().m_cash -= param.Price;
				else if (param.PriceType == eShopPriceType.ShopPriceType_Heart)
					UserInfoManager.Instance().m_heart -= param.Price;

				SingletonUi<GuiInventory>.Instance.Refresh_Item(SingletonUi<GuiInventory>.Instance.GetCurItemGroup());
				SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
				SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();

                string text = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_BuyComplete");
				SingletonUiSystem<GuiMsgBox>.Instance.Open(text);
		
			}
			// The slot-purchase dialog closes on any ResultOK reply, including one where no
			// product row was found.
			SingletonUi<GuiBuyCharacterSlot>.Instance.Close();
		}
		else if (result == (byte)Protocol.eGame.GAME_BUY_ITEM_SLOT_LIMIT)
		{
			// For the slot-limit code, the message shown is still chosen by the product's price
			// type.
			if (param.PriceType == eShopPriceType.ShopPriceType_Luby)
			{
                string text = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotHaveLuby");
				SingletonUiSystem<GuiMsgBox>.Instance.Open(text);
			}
			else if (param.PriceType == eShopPriceType.ShopPriceType_Heart)
			{
                string text = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotHaveHeart");
				SingletonUiSystem<GuiMsgBox>.Instance.Open(text);
			}
		}
	}

	/// <summary>
	/// Selling a hero credits its table SellPrice to gold locally, then removes it by slot. The
	/// dialogs close and the bars redraw on ResultOK even when no hero was found in that slot.
	/// </summary>
	void GAME_SELL_CHARACTER_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			ushort slot = 0;
			pak.Pop(ref slot);

			PlayerInfo info = UnitManager.Instance().FindMyCharacterInfo(slot);
			
			if (info != null)
			{
				TableCharacter.Param param = TableMgr.Instance().m_tableCharacter.FindUnit(info.unitID);
				if (param != null)
				{
					UserInfoManager.Instance().m_gold += param.SellPrice;
				}

				UnitManager.Instance().DelMyCharacterInfo(slot);				
			}

			SingletonUi<GuiCharacterSell>.Instance.Close();
			SingletonUi<GuiInventory>.Instance.Close();
			SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
			SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();
			SingletonUi<GuiMyCharacterList>.Instance.Refresh();
		}
	}

	/// <summary>
	/// Applies an equipment change to the hero shown in the inventory. change 1 moves one item;
	/// change 2 first sends the old item back to the inventory and clears its position, then places
	/// the new item. In m_itemList, a value of 0 marks an empty position.
	/// </summary>
	void GAME_ITEM_EQUIP_CHANGE_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			byte change = 0;
			pak.Pop(ref change);

			// 새로운 아이템 장착
			if (change == 1)
			{
				ushort inItemSlot = 0;
				byte inEquipType = 0;
				byte inEquipPos = 0;

				pak.Pop(ref inItemSlot);
				pak.Pop(ref inEquipType);
				pak.Pop(ref inEquipPos);

				ItemInfo inItem = ItemManager.Instance().FindItemInfo(inItemSlot);
				// The server's equip type is written straight into the item. Inven clears the
				// hero's position, and Unit stores the item slot there.
				inItem.m_equipType = (eItemEquiptType)inEquipType;

				PlayerInfo playerInfo = SingletonUi<GuiInventory>.Instance.GetUnitInfo();
				if (playerInfo != null)
				{
					if (inEquipType == (byte)eItemEquiptType.ItemEquiptType_Inven)
					{
						playerInfo.m_itemList[inEquipPos] = 0;
					}
					else if (inEquipType == (byte)eItemEquiptType.ItemEquiptType_Unit)
					{
						playerInfo.m_itemList[inEquipPos] = inItemSlot;
					}
				}
			}
			// 장착 아이템 교환
			else if (change == 2)
			{
				ushort outItemslot = 0;
				ushort inItemSlot = 0;
				byte inEquipType = 0;
				byte inEquipPos = 0;

				pak.Pop(ref outItemslot);
				pak.Pop(ref inItemSlot);
				pak.Pop(ref inEquipType);
				pak.Pop(ref inEquipPos);

				ItemInfo outItem = ItemManager.Instance().FindItemInfo(outItemslot);
				outItem.m_equipType = eItemEquiptType.ItemEquiptType_Inven;

				PlayerInfo playerInfo = SingletonUi<GuiInventory>.Instance.GetUnitInfo();
				if (playerInfo != null)
				{
					// The old item's position is cleared before the new item is written to the
					// same inEquipPos, so after a swap that position holds only the new slot.
					playerInfo.m_itemList[inEquipPos] = 0;
				}

				ItemInfo inItem = ItemManager.Instance().FindItemInfo(inItemSlot);
				inItem.m_equipType = (eItemEquiptType)inEquipType;

				if (playerInfo != null)
				{
					if (inEquipType == (byte)eItemEquiptType.ItemEquiptType_Inven)
					{
						playerInfo.m_itemList[inEquipPos] = 0;
					}
					else if (inEquipType == (byte)eItemEquiptType.ItemEquiptType_Unit)
					{
						playerInfo.m_itemList[inEquipPos] = inItemSlot;
					}
				}
			}
		}

		// These four calls are outside the result check, so the popups close and the lists redraw
		// after a failed change as well.
		SingletonUi<GuiInventory>.Instance.Close_ItemPopup_Character();
		SingletonUi<GuiInventory>.Instance.Close_ItemPopup_Item();
		SingletonUi<GuiInventory>.Instance.Refresh_Unit();
		SingletonUi<GuiInventory>.Instance.Refresh_Item(SingletonUi<GuiInventory>.Instance.GetCurItemGroup());
	}

	/// <summary>
	/// Sells an item by slot, crediting its table SellPrice to gold locally before deleting the
	/// item. The panels close and redraw on ResultOK even when the slot was not found.
	/// </summary>
	void GAME_SELL_ITEM_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			ushort slot = 0;
			pak.Pop(ref slot);
			
			ItemInfo info = ItemManager.Instance().FindItemInfo(slot);
			
			if (info != null)
			{
				TableItem.Param param = TableMgr.Instance().m_tableItem.FindItem(info.m_itemID);
				if (param != null)
				{
					UserInfoManager.Instance().m_gold += param.SellPrice;
				}
				
				ItemManager.Instance().DelItemInfo(info);				
			}
			
			SingletonUi<GuiItemSell>.Instance.Close();
			SingletonUi<GuiInventory>.Instance.Close_ItemPopup_Character();
			SingletonUi<GuiInventory>.Instance.Close_ItemPopup_Item();
			SingletonUi<GuiInventory>.Instance.Refresh_Item(SingletonUi<GuiInventory>.Instance.GetCurItemGroup());
			SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
			SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();
		}
	}

	/// <summary>
	/// Item level-up. The server returns the gold total, new level and new exp. The smithy's target
	/// item takes that level and exp, and every item in the smithy's source list is consumed.
	/// </summary>
	void GAME_ITEM_LEVELUP_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			int gold = 0;
			int level = 0;
			int exp = 0;

			pak.Pop(ref gold);
			pak.Pop(ref level);
			pak.Pop(ref exp);
			UserInfoManager.Instance().m_gold = gold;
			
			List<ItemInfo> listItemInfo = SingletonUi<GuiSmithy>.Instance.GetSrcItemInfoList();
			
			ItemInfo destItem = SingletonUi<GuiSmithy>.Instance.GetDestItemInfo();
			destItem.m_level = level;
			destItem.m_exp = exp;
			
			for (int i=0; i<listItemInfo.Count; ++i)
			{
				ItemInfo item = listItemInfo[i];
				ItemManager.Instance().DelItemInfo(item);
			}
			
			// Clears the smithy's source selection after the deletions so it no longer holds items
			// that are gone, then redraws the target frame and item list.
			SingletonUi<GuiSmithy>.Instance.SetSrcItemInfo(null);
			SingletonUi<GuiSmithy>.Instance.Refresh_DestFrame(SingletonUi<GuiSmithy>.Instance.GetMenu());
			SingletonUi<GuiSmithy>.Instance.Refresh_Item(SingletonUi<GuiSmithy>.Instance.GetItemGroup());
			
			SingletonUi<GuiInventory>.Instance.Refresh_Unit();
			SingletonUi<GuiInventory>.Instance.Refresh_Item(SingletonUi<GuiInventory>.Instance.GetCurItemGroup());
			SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
			SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();
		}
	}

	/// <summary>
	/// A successful enchant carries nothing beyond the result byte. The target's enchant rises by
	/// one locally, its enchant rate resets to 0, and every source item is consumed.
	/// </summary>
	void GAME_ITEM_ENCHANTUP_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);

		
		if (result == Protocol.ResultOK)
		{
			List<ItemInfo> listItemInfo = SingletonUi<GuiSmithy>.Instance.GetSrcItemInfoList();
			
			ItemInfo destItem = SingletonUi<GuiSmithy>.Instance.GetDestItemInfo();
			destItem.m_enchant++ ;
			destItem.m_enchantRate = 0;
			
			for (int i=0; i<listItemInfo.Count; ++i)
			{
				ItemInfo item = listItemInfo[i];
				ItemManager.Instance().DelItemInfo(item);
			}
			
			SingletonUi<GuiSmithy>.Instance.SetSrcItemInfo(null);
			SingletonUi<GuiSmithy>.Instance.Refresh_DestFrame(SingletonUi<GuiSmithy>.Instance.GetMenu());
			SingletonUi<GuiSmithy>.Instance.Refresh_Item(SingletonUi<GuiSmithy>.Instance.GetItemGroup());
			
			SingletonUi<GuiInventory>.Instance.Refresh_Unit();
			SingletonUi<GuiInventory>.Instance.Refresh_Item(SingletonUi<GuiInventory>.Instance.GetCurItemGroup());
		}
	}

	/// <summary>
	/// Item mix. The server returns the gold total plus the new item's id and slot. The new item is
	/// added unequipped at level 1, then the smithy target and the first source item are removed.
	/// </summary>
	void GAME_ITEM_MIX_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			int gold = 0;
			int item_id = 0;
			ushort item_slot = 0;

			pak.Pop(ref gold);
			pak.Pop(ref item_id);
			pak.Pop(ref item_slot);

			UserInfoManager.Instance().m_gold = gold;
			
			ItemInfo info = new ItemInfo();
			
			info.m_itemID = item_id;
			info.m_itemSlot = item_slot;				
			info.m_characterSlot = 0;
			info.m_equipType = eItemEquiptType.ItemEquiptType_Inven;
			
			TableItem.Param param = TableMgr.Instance().m_tableItem.FindItem(info.m_itemID);
			
			info.m_dbItem = param;
			info.m_level = 1;
			info.m_exp = 0;
			info.m_enchant = 0;
			
			ItemManager.Instance().AddItemInfo(info);



			ItemInfo destItem = SingletonUi<GuiSmithy>.Instance.GetDestItemInfo();
			ItemInfo srcItem = SingletonUi<GuiSmithy>.Instance.GetSrcItemInfoList()[0];
			
			ItemManager.Instance().DelItemInfo(destItem);
			ItemManager.Instance().DelItemInfo(srcItem);
			
			SingletonUi<GuiSmithy>.Instance.SetSrcItemInfo(null);
	
			SingletonUi<GuiSmithy>.Instance.Close();
			SingletonUi<GuiInventory>.Instance.Refresh_Item(SingletonUi<GuiInventory>.Instance.GetCurItemGroup());
			
			// The shop result panel is reused to show the mixed item, with no product set on it.
			SingletonUi<GuiShopResultEquipment>.Instance.Open();
			SingletonUi<GuiShopResultEquipment>.Instance.SetProduct(null);
			SingletonUi<GuiShopResultEquipment>.Instance.SetItemInfo(info);
			SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
			SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();
		}
	}

	/// <summary>
	/// Upgrade adds a new unequipped level 1 item and removes only the smithy target. Unlike mix,
	/// no source item is removed and gold is left unchanged here.
	/// </summary>
	void GAME_ITEM_UPGRADE_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			int item_id = 0;
			ushort item_slot = 0;

			pak.Pop(ref item_id);
			pak.Pop(ref item_slot);

			ItemInfo info = new ItemInfo();
			
			info.m_itemID = item_id;
			info.m_itemSlot = item_slot;				
			info.m_characterSlot = 0;
			info.m_equipType = eItemEquiptType.ItemEquiptType_Inven;
			
			TableItem.Param param = TableMgr.Instance().m_tableItem.FindItem(info.m_itemID);
			
			info.m_dbItem = param;
			info.m_level = 1;
			info.m_exp = 0;
			info.m_enchant = 0;
			
			ItemManager.Instance().AddItemInfo(info);
			
			ItemInfo destItem = SingletonUi<GuiSmithy>.Instance.GetDestItemInfo();
			
			ItemManager.Instance().DelItemInfo(destItem);
			
			SingletonUi<GuiSmithy>.Instance.Close();
			SingletonUi<GuiInventory>.Instance.Refresh_Item(SingletonUi<GuiInventory>.Instance.GetCurItemGroup());
			
			SingletonUi<GuiShopResultEquipment>.Instance.Open();
			SingletonUi<GuiShopResultEquipment>.Instance.SetProduct(null);
			SingletonUi<GuiShopResultEquipment>.Instance.SetItemInfo(info);
		}
	}

	/// <summary>
	/// The sacrificed hero (gift_slot) is removed whether or not the enchant succeeds. The enchant
	/// level changes only on success, and gold is replaced by the server's total in both cases.
	/// </summary>
	void GAME_HERO_ENCHANTUP_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			// After the result byte, the reply holds the success flag, gold total, target slot,
			// new enchant level and the sacrificed hero's slot, in that order.
			byte success = 0;
			int gold = 0;
			short unit_slot = 0;
			byte enchant = 0;
			short gift_slot = 0;

			pak.Pop(ref success);
			pak.Pop(ref gold);
			pak.Pop(ref unit_slot);
			pak.Pop(ref enchant);
			pak.Pop(ref gift_slot);

			UnitManager.Instance().DelMyCharacterInfo(gift_slot);

			PlayerInfo info = UnitManager.Instance().FindMyCharacterInfo(unit_slot);
			
			if (success == 1)
			{
				if (info != null)
				{
					info.enchant = enchant;
				}

				SingletonUi<GuiEnchatResultHero>.Instance.Open();
				SingletonUi<GuiEnchatResultHero>.Instance.SetUnit(info, true);

				SingletonUi<GuiInventory>.Instance.Refresh_Unit();
			}
			else
			{
				SingletonUi<GuiEnchatResultHero>.Instance.Open();
				SingletonUi<GuiEnchatResultHero>.Instance.SetUnit(info, false);
			}
			
			UserInfoManager.Instance().m_gold = gold;

			// Clears the hero smithy's pick and redraws its enchant tab, so the removed hero is no
			// longer offered as a source.
			SingletonUi<GuiSmithyHero>.Instance.SrcItemInfo = null;
			SingletonUi<GuiSmithyHero>.Instance.Refresh_DestFrame(eSmithyHeroTabMenu.Enchant);
			SingletonUi<GuiSmithyHero>.Instance.Refresh_Item();
			SingletonUi<GuiMyCharacterList>.Instance.Refresh();

			SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
			SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();
		}
	}

	/// <summary>
	/// Hero mix. Two material heroes are removed by slot and one new level 1 hero outside any team
	/// is added, and gold takes the server's total.
	/// </summary>
	void GAME_HERO_MIX_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			int gold = 0;
			int new_unit_id = 0;
			short new_unit_slot = 0;
			ushort material_slot1 = 0;
			ushort material_slot2 = 0;

			pak.Pop(ref gold);
			pak.Pop(ref new_unit_id);
			pak.Pop(ref new_unit_slot);
			pak.Pop(ref material_slot1);
			pak.Pop(ref material_slot2);

			PlayerInfo info = new PlayerInfo();
			info.unitSlot = (ushort)new_unit_slot;
			info.unitID = new_unit_id;
			info.level = 1; // 레벨 1
			info.exp = 0;   // 레벨 1 경험치 0
			info.team = 0;  // 셋팅 된 유닛이 아니다
			info.leader = 0; // default
			info.enchant = 0; // default

			// Materials are deleted before the new hero is added, so the roster never holds all
			// three at once.
			UnitManager.Instance().DelMyCharacterInfo(material_slot1);
			UnitManager.Instance().DelMyCharacterInfo(material_slot2);
			UnitManager.Instance().AddMyCharacterInfo(info);

			UserInfoManager.Instance().m_gold = gold;
			
			SingletonUi<GuiSmithyHero>.Instance.SrcItemInfo = null;
			
			SingletonUi<GuiSmithyHero>.Instance.Close();
			SingletonUi<GuiInventory>.Instance.Close();
			SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
			SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();
			SingletonUi<GuiMyCharacterList>.Instance.Refresh();
			
			// The result panel opens after the smithy and inventory close, and it shows the new
			// hero's info.
			SingletonUi<GuiMixResultHero>.Instance.Open();
			SingletonUi<GuiMixResultHero>.Instance.SetUnitInfo(info);
		}
	}

	/// <summary>
	/// The recommendation list is cleared before the result check, so a failed reply leaves it
	/// empty. On success, a count byte gives how many records of index, level, name, last time and
	/// leader unit follow.
	/// </summary>
	void GAME_FRIEND_RECOMMAND_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);

		SingletonUi<GuiLobbyFriend>.Instance.ClearRecommand();
		
		if (result == Protocol.ResultOK)
		{
			byte recommand_count = 0;
			int user_index = 0;
			int user_level = 0;
			string user_name = string.Empty;
			long last_time = 0;

			int leader_unit_id = 0;

			pak.Pop(ref recommand_count);

			for(int i=0; i<recommand_count; ++i)
			{
				pak.Pop(ref user_index);
				pak.Pop(ref user_level);
				pak.Pop(ref user_name);
				pak.Pop(ref last_time);
				pak.Pop(ref leader_unit_id);

				UserFriendInfo info = new UserFriendInfo();
				info.m_userIndex = user_index;
				info.m_userLevel = user_level;
				info.m_userName = user_name;
				info.m_lastTime = last_time;
				info.m_leaderUnitID = leader_unit_id;
				
				SingletonUi<GuiLobbyFriend>.Instance.AddRecommand(info);
			}
		}

		SingletonUi<GuiLobbyFriend>.Instance.RefreshRecommand();
	}

	/// <summary>
	/// Search reuses the recommendation list and fills it with the one user the server found. On
	/// failure the list stays empty, and it is redrawn either way.
	/// </summary>
	void GAME_FRIEND_SEARCH_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);

		SingletonUi<GuiLobbyFriend>.Instance.ClearRecommand();
		
		if (result == Protocol.ResultOK)
		{
			int user_index = 0;
			int user_level = 0;
			string user_name = string.Empty;
			long last_time = 0;
			int leader_unit_id = 0;
			
			pak.Pop(ref user_index);
			pak.Pop(ref user_level);
			pak.Pop(ref user_name);
			pak.Pop(ref last_time);
			pak.Pop(ref leader_unit_id);
			
			UserFriendInfo info = new UserFriendInfo();
			info.m_userIndex = user_index;
			info.m_userLevel = user_level;
			info.m_userName = user_name;
			info.m_lastTime = last_time;
			info.m_leaderUnitID = leader_unit_id;
			
			SingletonUi<GuiLobbyFriend>.Instance.AddRecommand(info);
		}

		SingletonUi<GuiLobbyFriend>.Instance.RefreshRecommand();
	}

	/// <summary>
	/// After a friend request is sent, that user is removed from the recommendation list.
	/// </summary>
	void GAME_FRIEND_ADD_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			int user_index = 0;
			pak.Pop(ref user_index);

			SingletonUi<GuiLobbyFriend>.Instance.DelRecommand(user_index);
			SingletonUi<GuiLobbyFriend>.Instance.RefreshRecommand();
		}
	}

	/// <summary>
	/// Accepting sets m_acceptTime to 1 on the first friend entry with that user index. Both the
	/// accept list and the friend list are redrawn.
	/// </summary>
	void GAME_FRIEND_ACCEPT_ADD_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			int user_index = 0;
			pak.Pop(ref user_index);

			for(int i=0; i<UserInfoManager.Instance().m_friendList.Count; ++i)
			{
				UserFriendInfo info = UserInfoManager.Instance().m_friendList[i];
				
				if (info.m_userIndex == user_index)
				{
					info.m_acceptTime = 1;
					break;
				}
			}

			SingletonUi<GuiLobbyFriend>.Instance.RefreshAcceptList();
			SingletonUi<GuiLobbyFriend>.Instance.RefreshFriendList();
		}
	}

	/// <summary>
	/// Declining removes the pending entry. Remove is followed at once by break, so the loop never
	/// reads the list after it changes.
	/// </summary>
	void GAME_FRIEND_ACCEPT_DEL_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			int user_index = 0;
			pak.Pop(ref user_index);
			
			for(int i=0; i<UserInfoManager.Instance().m_friendList.Count; ++i)
			{
				UserFriendInfo info = UserInfoManager.Instance().m_friendList[i];
				
				if (info.m_userIndex == user_index)
				{
					UserInfoManager.Instance().m_friendList.Remove(info);
					break;
				}
			}
			
			SingletonUi<GuiLobbyFriend>.Instance.RefreshAcceptList();
			SingletonUi<GuiLobbyFriend>.Instance.RefreshFriendList();
		}
	}

	/// <summary>
	/// Removes the first friend entry with that user index; only the friend list is redrawn here.
	/// </summary>
	void GAME_FRIEND_DEL_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			int user_index = 0;
			pak.Pop(ref user_index);
			
			for(int i=0; i<UserInfoManager.Instance().m_friendList.Count; ++i)
			{
				UserFriendInfo info = UserInfoManager.Instance().m_friendList[i];
				
				if (info.m_userIndex == user_index)
				{
					UserInfoManager.Instance().m_friendList.Remove(info);
					break;
				}
			}
			
			SingletonUi<GuiLobbyFriend>.Instance.RefreshFriendList();
		}
	}

	/// <summary>
	/// Sending a heart stores the server's remaining time on that friend's entry and adds one heart
	/// to the player locally. When the friend list reports that every heart has been sent, it is
	/// marked complete.
	/// </summary>
	void GAME_FRIEND_HEART_SEND_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			int user_index = 0;
			long time = 0;

			pak.Pop(ref user_index);
			pak.Pop(ref time);

			for(int i=0; i<UserInfoManager.Instance().m_friendList.Count; ++i)
			{
				UserFriendInfo info = UserInfoManager.Instance().m_friendList[i];
				
				if (info.m_userIndex == user_index)
				{
					info.m_heartRemainTime = time;
					break;
				}
			}

			SingletonUi<GuiLobbyFriend>.Instance.RefreshFriendList();

			UserInfoManager.Instance().m_heart++;
			SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
			SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();

			GuiLobbyFriend_List frindList = SingletonUi<GuiLobbyFriend>.Instance.GetGuiFrienList();

			if (frindList.IsAllHeartSend() == true)
			{
				frindList.HeartSendingComplete();
			}
		}
	}
	
	/// <summary>
	/// Friend units from any earlier view are removed before the result check. Each record holds
	/// unit id, exp, team, team position and leader. Only records with team 1 get a spawned unit,
	/// and the state chosen afterwards depends on whether the Arena menu was last open.
	/// </summary>
	void GAME_FRIEND_VIEW_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);

		UnitManager.Instance().AllRemoveFriendPlayer();
	
		if (result == Protocol.ResultOK)
		{
			byte teamSize = 0;
			pak.Pop(ref teamSize);

			ushort unitID = 0;
			uint exp = 0;
			byte team = 0;
			byte teamPos = 0;
			byte leader = 0;

			for(int i=0; i<teamSize; ++i)
			{
				pak.Pop(ref unitID);
				pak.Pop(ref exp);
				pak.Pop(ref team);
				pak.Pop(ref teamPos);
				pak.Pop(ref leader);

				if (team == 1)
				{
					UnitCharacter unit = UnitManager.Instance().AddFriendPlayer(unitID);

					if (unit != null)
					{
						TableCharacter.Param param_char = TableMgr.Instance().m_tableCharacter.FindUnit(unitID);
						
						PlayerInfo info = unit.GetUnitInfo();
						// Level is not sent. It comes from the level table using exp and the
						// hero's grade from the character table.
						info.level = TableMgr.Instance().m_tableCharacterLevel.GetExp2Level((int)exp, param_char.Grade);
						info.exp = (int)exp;
						info.team = team;
						info.teamPos = teamPos;
						info.leader = leader;
					}
				}
			}

			if (m_eStageMenu == EStageLobbyMenu.Arena)
			{
				ChangeState(eStageLobbyState.FriendArena);
			}
			else
			{
				ChangeState(eStageLobbyState.Friend);
			}
		}
	}

	/// <summary>
	/// The first byte is used as the number of hero records that follow. Each record fills
	/// equipment indices 1 through 8, so indices 0 and 9 of the ten-element array stay 0. One
	/// temporary array serves every record, and its values are copied into each new info.
	/// </summary>
	void GAME_FRIEND_CHARACTER_LIST_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		ushort unitSlot = 0;
		ushort unitID = 0;
		byte level = 0;
		uint exp = 0;
		byte team = 0;
		byte teamPos = 0;
		byte teamPvp = 0;
		byte teamPvpPos = 0;
		byte leader = 0;
		ushort[] itemList = new ushort[10];
		byte enchant = 0;
		
		// Old friend data is cleared first, so the new list replaces it rather than adding to it.
		UnitManager.Instance().ClearFriendCharacterInfo();
		
		for(int i=0; i<result; ++i)
		{
			pak.Pop(ref unitSlot);
			pak.Pop(ref unitID);
			pak.Pop(ref level);
			pak.Pop(ref exp);
			pak.Pop(ref team);
			pak.Pop(ref teamPos);
			pak.Pop(ref teamPvp);
			pak.Pop(ref teamPvpPos);
			pak.Pop(ref leader);
			pak.Pop(ref enchant);
			pak.Pop(ref itemList[1]);
			pak.Pop(ref itemList[2]);
			pak.Pop(ref itemList[3]);
			pak.Pop(ref itemList[4]);
			pak.Pop(ref itemList[5]);
			pak.Pop(ref itemList[6]);
			pak.Pop(ref itemList[7]);
			pak.Pop(ref itemList[8]);
			
			PlayerInfo info = new PlayerInfo();
			info.unitSlot = unitSlot;
			info.unitID = unitID;
			info.level = level;
			info.exp = (int)exp;
			info.team = team;
			info.teamPos = teamPos;
			info.teamPvp = teamPvp;
			info.teamPvpPos = teamPvpPos;
			info.leader = leader;
			info.enchant = enchant;
			info.m_itemList[1] = itemList[1];
			info.m_itemList[2] = itemList[2];
			info.m_itemList[3] = itemList[3];
			info.m_itemList[4] = itemList[4];
			info.m_itemList[5] = itemList[5];
			info.m_itemList[6] = itemList[6];
			info.m_itemList[7] = itemList[7];
			info.m_itemList[8] = itemList[8];			
		
			UnitManager.Instance().AddFriendCharacterInfo(info);
		}
		
		SingletonUi<GuiLobbyFriendCharacterList>.Instance.Open();
	}

	/// <summary>
	/// Claiming a heart post adds 2 hearts locally. The claimed post comes from the post panel, and
	/// the first stored post with the same friend name, item type and remaining time is removed.
	/// </summary>
	void GAME_POST_RECV_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			byte type = 0;
			pak.Pop(ref type);

			if (type == (byte)ePostItemType.PostItemType_Heart)
			{
				UserInfoManager.Instance().m_heart += 2;
				SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
				SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();
			}

			UserPost post = SingletonUi<GuiLobbyPost>.Instance.GetRecvPost();
			if (post != null)
			{
				foreach(UserPost p in UserInfoManager.Instance().m_postList)
				{
					if ((p.m_friendName.Equals(post.m_friendName) == true)&&
					    (p.m_itemType == post.m_itemType)&&
					    (p.m_remainTime == post.m_remainTime))
					{
						// break follows Remove at once; going on would enumerate a changed list,
						// which foreach does not allow.
						UserInfoManager.Instance().m_postList.Remove(p);
						break;
					}
				}
	
				SingletonUi<GuiLobbyPost>.Instance.Refresh();
				SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
				SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();
			}

		}
	}

    /// <summary>
    /// Arena start. After the result byte, the reply holds the opponent's name and team size, then
    /// team_size hero records, then the ticket count and server time. Those last two follow the
    /// records, so every record must be popped before they are read.
    /// </summary>
    void GAME_ARENA_START_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
		
		if (result == Protocol.ResultOK)
		{
			string name = string.Empty;
			byte team_size = 0;

			pak.Pop(ref name);
			pak.Pop(ref team_size);

			ushort unitSlot = 0;
			ushort unitID = 0;
			uint exp = 0;
			byte teamPvp = 0;
			byte teamPvpPos = 0;
			byte leader = 0;
			ushort[] itemList = new ushort[10];
			byte enchant = 0;
			
			// Earlier opponent data is cleared so only the current opponent's heroes remain.
			UnitManager.Instance().ClearEnemyHeroInfo();
            UnitManager.Instance().ClearEnemyHero();
			
            UnitCharacter unit = null;

			for(int i=0; i<team_size; ++i)
			{
				pak.Pop(ref unitSlot);
				pak.Pop(ref unitID);
				pak.Pop(ref exp);
				pak.Pop(ref teamPvp);
				pak.Pop(ref teamPvpPos);
				pak.Pop(ref leader);
				pak.Pop(ref enchant);
				pak.Pop(ref itemList[1]);
				pak.Pop(ref itemList[2]);
				pak.Pop(ref itemList[3]);
				pak.Pop(ref itemList[4]);
				pak.Pop(ref itemList[5]);
				pak.Pop(ref itemList[6]);
				pak.Pop(ref itemList[7]);
				pak.Pop(ref itemList[8]);

				TableCharacter.Param param_char = TableMgr.Instance().m_tableCharacter.FindUnit(unitID);
				
				PlayerInfo info = new PlayerInfo();
				info.unitSlot = unitSlot;
				info.unitID = unitID;
				info.level = TableMgr.Instance().m_tableCharacterLevel.GetExp2Level((int)exp, param_char.Grade);
				info.exp = (int)exp;
				// Dungeon team fields and the leader flag are zeroed; only the pvp team and
				// position from the server are kept.
				info.team = 0;
				info.teamPos = 0;
				info.teamPvp = teamPvp;
				info.teamPvpPos = teamPvpPos;
				info.leader = 0;
				info.enchant = enchant;
				info.m_itemList[1] = itemList[1];
				info.m_itemList[2] = itemList[2];
				info.m_itemList[3] = itemList[3];
				info.m_itemList[4] = itemList[4];
				info.m_itemList[5] = itemList[5];
				info.m_itemList[6] = itemList[6];
				info.m_itemList[7] = itemList[7];
				info.m_itemList[8] = itemList[8];

                // RefreshStat runs on the info before it is stored as an enemy hero.
                UnitManager.Instance().RefreshStat(info);
				UnitManager.Instance().AddEnemyHeroInfo(info);
			}

			int ticket = 0;
			long server_time = 0;
			pak.Pop(ref ticket);
			pak.Pop(ref server_time);
						
			UserInfoManager.Instance().m_enemyNickName = name;
			// As with dungeon start, the mode and ticket are stored before the stage change, and
			// Create reads the mode on return to reopen the arena menu.
			UserInfoManager.Instance().m_eGameMode = EGameMode.GameMode_Arena;
			UserInfoManager.Instance().m_dungeonTicket = ticket;

			TimeManager.Instance().SetDungeonTicket(TimeManager.Instance().GetCurrentTick(), server_time);

			StageManager.Instance().ChangeStage(eStage.Game, false);
		}
	}

	/// <summary>
	/// On ResultOK only, replaces the cached ranking with count records of user index, nickname and
	/// score, then redraws the All tab.
	/// </summary>
	void GAME_ARENA_RANKING_LIST_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);

		if (result == Protocol.ResultOK)
		{
			byte count = 0;

			int user_index = 0;
			string nickname = string.Empty;
			int score = 0;

			UserInfoManager.Instance().m_arenaRankInfoList.Clear();

			pak.Pop(ref count);

			for(int i=0; i<count; ++i)
			{
				pak.Pop(ref user_index);
				pak.Pop(ref nickname);
				pak.Pop(ref score);

				ArenaRankInfo info = new ArenaRankInfo();
				info.m_userIndex = user_index;
				info.m_userNickName = nickname;
				info.m_score = score;

				UserInfoManager.Instance().m_arenaRankInfoList.Add(info);
			}

			SingletonUi<GuiLobbyArena>.Instance.Refresh(EArenaTab.All);
		}
	}

	/// <summary>
	/// A confirmed review sets the flag and adds a fixed 10000 gold locally.
	/// </summary>
	void GAME_REVIEW_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
        
		if (result == Protocol.ResultOK)
		{
            UserInfoManager.Instance().m_storeReview = true;
            UserInfoManager.Instance().m_gold += 10000;

            SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
            SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();
		}
	}

    /// <summary>
    /// Coupon rewards are added as deltas. For example, cash 0, gold 500 and ticket 3 add 500 gold
    /// and 3 tickets. Each known failure code shows its own message, and any other code shows
    /// nothing.
    /// </summary>
    void GAME_COUPON_ACK(NetPacket pak)
	{
		byte result = 0;
		pak.Pop(ref result);
        
		if (result == Protocol.ResultOK)
		{
            int cash = 0;
            int gold = 0;
            ushort tiket = 0;

            pak.Pop(ref cash);
            pak.Pop(ref gold);
            pak.Pop(ref tiket);


            UserInfoManager.Instance().m_cash += cash;
            UserInfoManager.Instance().m_gold += gold;
            UserInfoManager.Instance().m_dungeonTicket += tiket;

            SingletonUi<GuiLobbyTopBar>.Instance.Refresh();
            SingletonUi<GuiLobbyTopBarAds>.Instance.Refresh();
            
            string text = TableMgr.Instance().GetString("text_coupon_success");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(text);
		}
        else if ((int)Protocol.eGame.GAME_COUPON_NOTEXIST ==  result)
        {
            string text = TableMgr.Instance().GetString("text_coupon_notExist");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(text);
        }
        else if ((int)Protocol.eGame.GAME_COUPON_ALREADY ==  result)
        {
            string text = TableMgr.Instance().GetString("text_coupon_alreay");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(text);
        }
        else if ((int)Protocol.eGame.GAME_COUPON_FP_MILEAGE ==  result)
        {
            string text = TableMgr.Instance().GetString("text_coupon_only_accunt");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(text);
        }
	}

	void Awake()
	{
		// Registering in Awake means StageManager points at this stage before Start runs Create.
		StageManager.Instance().CurrentStage = this;
	}

	/// <summary>
	/// Create runs before the UI camera lookup, so m_uiCamera is still null while Create works.
	/// </summary>
	void Start() {
		Create();

		m_uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
	}

	// Create 아래에 로직처리
	public override bool Create()
	{
		base.Create();

		// Spawn points are rebuilt from the map each time Create runs. A map without SpawnGroup
		// leaves the list empty.
		m_spawnPointList.Clear();

		Transform spawn_group = m_stageMap.transform.Find("SpawnGroup");
		if (spawn_group != null)
		{
			for (int i=0; i<spawn_group.childCount; ++i)
			{
                m_spawnPointList.Add(spawn_group.GetChild(i));
			}
		}

		// Creates one bar per team slot, parents it under the UI camera and keeps it closed until
		// RefreshUnitList gives it a unit. A failed prefab load skips that slot, leaving the list
		// shorter than TEAM_SLOT_MAX.
		m_uiLobbyUnitBarList.Clear();

		for(int i=0; i<Common.TEAM_SLOT_MAX; ++i)
		{
			GameObject go = Instantiate(AssetBundleManager.Instance().Load("Gui/GuiLobbyUnitBar.prefab", typeof(GameObject))) as GameObject;
			if (go == null)
			{
				continue;
			}
			
			GameObject uiCameraObject = GameObject.FindGameObjectWithTag("UICamera");
			go.transform.parent = uiCameraObject.transform;
			go.transform.localScale = Vector3.one;
			
			GuiLobbyUnitBar script = go.GetComponent<GuiLobbyUnitBar>();
			script.Close();
			m_uiLobbyUnitBarList.Add(script);
		}

		// The own team is placed before a menu is chosen, so ChangeMenu can hide or show units
		// that are already spawned.
		RefreshUnitList(eStageLobbyState.My);

		// 인게임 씬에서 왔으면 던전 화면으로 가자
		if (StageManager.Instance().PrevStageID == eStage.Game)
		{
			// On return from the game, the mode stored by the start handlers picks the menu:
			// dungeon mode opens the dungeon list, and any other mode the arena.
			if (UserInfoManager.Instance().m_eGameMode == EGameMode.GameMode_Dungeon)
			{
				ChangeMenu(EStageLobbyMenu.Dungeon);

				// On a restart, the last zone's info panel is reopened. With auto start on, Ready
				// is pressed again while tickets remain, and auto is switched off when the count
				// is 0.
				if (StageManager.Instance().IsGameReStart == true)
				{
					int world = UserInfoManager.Instance().m_curWorld;
					int zone = UserInfoManager.Instance().m_curZone;
					
					TableWorld.Param param = TableMgr.Instance().m_tableWorld.FindZone(world, zone);
					if (param != null)
					{
						SingletonUi<GuiDungeonInfo>.Instance.Open();
						SingletonUi<GuiDungeonInfo>.Instance.SetZoneInfo(world, param);	
						
						if (UserInfoManager.Instance().GetAutoStartDungeon() == true)
						{
							if (UserInfoManager.Instance().m_dungeonTicket > 0)
							{
								SingletonUi<GuiDungeonInfo>.Instance.OnClick_Ready();
							}
							else
							{
								SingletonUi<GuiDungeonInfo>.Instance.checkAuto = false;
							}
						}
					}
				}
			}
			else
			{
				ChangeMenu(EStageLobbyMenu.Arena);
			}
		}
		else
		{
			ChangeMenu(EStageLobbyMenu.Main);
		}

		// The header shows the player's nickname, level, exp ratio and, when a leader exists, the
		// leader's icon.
		string nickname = UserInfoManager.Instance().GetUserNickName();
		SingletonUi<GuiLobbyUserInfo>.Instance.SetUserNickName(nickname);

		int level = UserInfoManager.Instance().GetUserLevel();
		SingletonUi<GuiLobbyUserInfo>.Instance.SetUserLevel(level);

		int exp = UserInfoManager.Instance().m_userExp;
		float ratio = TableMgr.Instance().m_tableUserLevel.GetRatioExp(exp);
		SingletonUi<GuiLobbyUserInfo>.Instance.SetExp(ratio);

		PlayerInfo leaderPlayer = UnitManager.Instance().GetLeaderCharacter();
		if (leaderPlayer != null)
		{
			TableCharacter.Param param_char = TableMgr.Instance().m_tableCharacter.FindUnit(leaderPlayer.unitID);
			SingletonUi<GuiLobbyUserInfo>.Instance.SetLeaderIcon(param_char.IconPath+param_char.Icon);
		}

		SoundManager.Instance().PlayBgm("Lobby", true);
		// Runs last, after the lobby is set up; it returns early if the message server is already
		// connected.
		ConnectMsgServer();

		return true;
	}

	// 유닛 배치 위치와 갯수 조절하기
	private void RefreshUnitList(eStageLobbyState state)
	{
		// Places one team on the lobby map. For My, friend units lose their bars, are removed, and
		// the own roster is used; any other state strips bars from own units and uses the friend
		// roster. A member at team position p spawns at point p-1 and uses bar p-1, so position 1
		// uses index 0. Units not on the team are despawned if they are spawned.
		int spawn_cnt = 0;

		List<UnitCharacter> list = null;

		if (state == eStageLobbyState.My)
		{
			List<UnitCharacter> friendList = UnitManager.Instance().GetFriendCharacaterList();			
			foreach(UnitCharacter unit in friendList)
			{
				unit.GuiLobbyUnitBar = null;
			}

			UnitManager.Instance().AllRemoveFriendPlayer();

			list = UnitManager.Instance().GetMyCharacaterList();
		}
		else
		{
			List<UnitCharacter> myList = UnitManager.Instance().GetMyCharacaterList();			
			foreach(UnitCharacter unit in myList)
			{
				unit.GuiLobbyUnitBar = null;
			}

			list = UnitManager.Instance().GetFriendCharacaterList();
		}

		// Every bar is cleared first, so a bar left over from the other roster shows nothing.
		foreach(GuiLobbyUnitBar bar in m_uiLobbyUnitBarList)
		{
			bar.Clear();
		}

		for(int i=0; i<list.Count; ++i)
		{
			UnitCharacter unit = list[i];
			
			if (unit.IsTeam() == 1)
			{
				int team_pos = unit.GetTeamPos();
				
				if (team_pos-1 < Common.TEAM_SLOT_MAX)
				{
					// A unit that already holds a bar keeps it. Only units without one take the
					// bar for their position.
					if (unit.GuiLobbyUnitBar == null)
					{
						GuiLobbyUnitBar bar = m_uiLobbyUnitBarList[team_pos-1];
			
						if (bar != null)
						{
							unit.GuiLobbyUnitBar = bar;
						}
					}

					Transform spawn_pos = m_spawnPointList[team_pos-1];
					UnitManager.Instance().SpawnCharacter(unit, spawn_pos, Unit.eUnitDirection.RIGHT);
					
					spawn_cnt++;

					if (unit.GuiLobbyUnitBar != null)
					{
						unit.GuiLobbyUnitBar.SetUnit(unit);
					}
				}
				else
				{
					// The log prints the roster size, not the position that failed the check.
					CLog.LogError("SpawnCharacter error:"+list.Count);
				}
			}
			else
			{
				if (unit.isSpawn() == true)
					UnitManager.Instance().DespawnCharacter(unit);
			}
		}
	}

	public override void Destroy()
	{
		// Spawn points are cleared after the base teardown; the bar list is left as it is.
		base.Destroy();

		m_spawnPointList.Clear();
	}

	// 상단 메뉴 변경하기 - 로비 메뉴외의 UI가 떳을때 상단 UI 가림
	public void ChangeMenu(EStageLobbyMenu eMenu)
	{
		// Records the menu first. On Android, the Main menu shows the banner, and coming back from
		// the game to Main may also show an interstitial ad.
		m_eStageMenu = eMenu;

		if (Application.platform == RuntimePlatform.Android)
		{
			if( eMenu == EStageLobbyMenu.Main)
				GoogleAdsMgr.Instance().ShowBanner(true);
				
			if (StageManager.Instance().PrevStageID == eStage.Game)
			{
				if( eMenu == EStageLobbyMenu.Main)
				{
					// Range on ints excludes its upper bound, so the draw is 0 to 100. Values 0 to
					// 30 show the ad: 31 of 101 outcomes, about 30.7 percent.
					UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
					int probability = UnityEngine.Random.Range( 0, 100 + 1 );
				
					if ( probability <= 30 )
						GoogleAdsMgr.Instance().ShowInterstitial();
				}
			}

		}
		
		// Any menu other than Main hides the main lobby panels and shows the ad top bar. The Main
		// branch below does the reverse.
		if (eMenu != EStageLobbyMenu.Main)
		{
			SingletonUi<GuiLobbyTopBarAds>.Instance.Open();

			SingletonUi<GuiLobbyMenu>.Instance.Close();
			SingletonUi<GuiLobbyTopBar>.Instance.Close();
			SingletonUi<GuiLobbyUserInfo>.Instance.Close();
			SingletonUi<GuiLobbyMenuEvent>.Instance.Close();
		}
		
		// The dungeon menu hides the map and the player's units; every other menu shows both.
		if (eMenu == EStageLobbyMenu.Dungeon)
		{
			m_stageMap.SetActive(false);
			List<UnitCharacter> myList = UnitManager.Instance().GetMyCharacaterList();
			for(int i=0; i<myList.Count; ++i)
			{
				myList[i].SetVisible(false);
			}
		}
		else
		{
			m_stageMap.SetActive(true);
			List<UnitCharacter> myList = UnitManager.Instance().GetMyCharacaterList();
			for(int i=0; i<myList.Count; ++i)
			{
				myList[i].SetVisible(true);
			}
		}
		
		// After the shared panels are set, only the panel for the chosen menu is opened. HeroArena
		// also closes both arena panels before opening the pvp team list.
		if (eMenu == EStageLobbyMenu.Main)
		{
			SingletonUi<GuiLobbyMenu>.Instance.Open();
			SingletonUi<GuiLobbyTopBar>.Instance.Open();
			SingletonUi<GuiLobbyUserInfo>.Instance.Open();
			SingletonUi<GuiLobbyMenuEvent>.Instance.Open();
			
			SingletonUi<GuiLobbyTopBarAds>.Instance.Close();
			SingletonUi<GuiChat>.Instance.Close();
			SingletonUi<GuiLobbyOption>.Instance.Close();
		}
		else if (eMenu == EStageLobbyMenu.Hero)
		{
			SingletonUi<GuiMyCharacterList>.Instance.Open(ETeamType.TeamType_Dungeon);
		}
		else if (eMenu == EStageLobbyMenu.Inven)
		{
			SingletonUi<GuiInventory>.Instance.Open();
		}
		else if (eMenu == EStageLobbyMenu.Friend)
		{
			SingletonUi<GuiLobbyFriend>.Instance.Open();
		}
		else if (eMenu == EStageLobbyMenu.Collection)
		{
			SingletonUi<GuiAllCharacterList>.Instance.Open();
		}
		else if (eMenu == EStageLobbyMenu.Post)
		{
			SingletonUi<GuiLobbyPost>.Instance.Open();
		}
		else if (eMenu == EStageLobbyMenu.Shop)
		{
			SingletonUi<GuiShop>.Instance.Open(eShopProductGroup.DungeonTicket);
		}
		else if (eMenu == EStageLobbyMenu.Dungeon)
		{
			SingletonUi<GuiDungeonList>.Instance.Open();
		}
		else if (eMenu == EStageLobbyMenu.Arena)
		{
			SingletonUi<GuiLobbyArena>.Instance.Open();
		}
		else if (eMenu == EStageLobbyMenu.ArenaReady)
		{
			SingletonUi<GuiLobbyArena>.Instance.Open();
			SingletonUi<GuiLobbyArenaReady>.Instance.Open();
		}
		else if (eMenu == EStageLobbyMenu.HeroArena)
		{
			SingletonUi<GuiLobbyArena>.Instance.Close();
			SingletonUi<GuiLobbyArenaReady>.Instance.Close();
			SingletonUi<GuiMyCharacterList>.Instance.Open(ETeamType.TeamType_Pvp);
		}
	}
	
	// 하단 메뉴 변경하기 - Main, 그 외에서 다른 Gui 하단에 갈때
	public void ChangeState(eStageLobbyState state)
	{
		// On Android the banner is hidden on every state change, and Main shows it again through
		// ChangeMenu.
		if (Application.platform == RuntimePlatform.Android)
		{
			GoogleAdsMgr.Instance().ShowBanner(false);				
		}

		m_state = state;

		// My and MyArena bring back the player's team and header. The menu is set first, then
		// RefreshUnitList removes friend units and respawns own units, and visibility is set for
		// both rosters.
		if ((state == eStageLobbyState.My)||(state == eStageLobbyState.MyArena))
		{
			if (state == eStageLobbyState.My)
				ChangeMenu(EStageLobbyMenu.Friend);
			else
				ChangeMenu(EStageLobbyMenu.Arena);

			SingletonUi<GuiLobbyMenu>.Instance.Open();
			SingletonUi<GuiLobbyTopBar>.Instance.Close();
			SingletonUi<GuiLobbyTopBarAds>.Instance.Open();

			SingletonUi<GuiLobbyFriendMenu>.Instance.Close();

			RefreshUnitList(eStageLobbyState.My);
			
			List<UnitCharacter> myList = UnitManager.Instance().GetMyCharacaterList();
			foreach(UnitCharacter unit in myList)
			{
				unit.SetVisible(true);
			}
			
			myList = UnitManager.Instance().GetFriendCharacaterList();
			foreach(UnitCharacter unit in myList)
			{
				unit.SetVisible(false);
			}

			string nickname = UserInfoManager.Instance().GetUserNickName();
			int level = UserInfoManager.Instance().GetUserLevel();
			int exp = UserInfoManager.Instance().m_userExp;
			float ratio = TableMgr.Instance().m_tableUserLevel.GetRatioExp(exp);

			SingletonUi<GuiLobbyUserInfo>.Instance.SetUserNickName(nickname);
			SingletonUi<GuiLobbyUserInfo>.Instance.SetUserLevel(level);
			SingletonUi<GuiLobbyUserInfo>.Instance.SetExp(ratio);
			
			PlayerInfo leaderPlayer = UnitManager.Instance().GetLeaderCharacter();
			if (leaderPlayer != null)
			{
				TableCharacter.Param param_char = TableMgr.Instance().m_tableCharacter.FindUnit(leaderPlayer.unitID);
				if (param_char != null)
				{
					SingletonUi<GuiLobbyUserInfo>.Instance.SetLeaderIcon(param_char.IconPath+param_char.Icon);
				}
			}
		}
		else if ((state == eStageLobbyState.Friend)||(state == eStageLobbyState.FriendArena))
		{
			// Friend states hide the lobby panels and show the friend menu, then respawn the
			// friend roster with the player's units hidden.
			SingletonUi<GuiLobbyFriend>.Instance.Close();
			SingletonUi<GuiLobbyArena>.Instance.Close();
			SingletonUi<GuiLobbyMenu>.Instance.Close();
			SingletonUi<GuiLobbyTopBar>.Instance.Close();
			SingletonUi<GuiLobbyTopBarAds>.Instance.Close();

			SingletonUi<GuiLobbyFriendMenu>.Instance.Open();
			
			RefreshUnitList(eStageLobbyState.Friend);

			List<UnitCharacter> myList = UnitManager.Instance().GetMyCharacaterList();
			foreach(UnitCharacter unit in myList)
			{
				unit.SetVisible(false);
			}
			
			myList = UnitManager.Instance().GetFriendCharacaterList();
			foreach(UnitCharacter unit in myList)
			{
				unit.SetVisible(true);
			}

			// The header shows the viewed friend's name, level and leader icon. In FriendArena it
			// shows only the ranked opponent's nickname, and the leader icon is set to null.
			if (state == eStageLobbyState.Friend)
			{
				UserFriendInfo info = SingletonUi<GuiLobbyFriend>.Instance.GetViewFriendInfo();
				if (info != null)
				{
					SingletonUi<GuiLobbyUserInfo>.Instance.SetUserNickName(info.m_userName);
					SingletonUi<GuiLobbyUserInfo>.Instance.SetUserLevel(info.m_userLevel);
				
					TableCharacter.Param param_char = TableMgr.Instance().m_tableCharacter.FindUnit(info.m_leaderUnitID);
					if (param_char != null)
					{
						SingletonUi<GuiLobbyUserInfo>.Instance.SetLeaderIcon(param_char.IconPath+param_char.Icon);
					}
				}
			}
			else if (state == eStageLobbyState.FriendArena)
			{
				ArenaRankInfo info = SingletonUi<GuiLobbyArena>.Instance.ViewRankInfo;
				if (info != null)
				{
					SingletonUi<GuiLobbyUserInfo>.Instance.SetUserNickName(info.m_userNickName);
					SingletonUi<GuiLobbyUserInfo>.Instance.SetLeaderIcon(null);
				}
			}
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// The check keeps Escape from opening a quit prompt while any message box is already
			// open.
			if (SingletonUiSystem<GuiMsgBox>.Instance.IsOpen() ==false)
			{		
				SingletonUiSystem<GuiMsgBox>.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_Quit"),App.Instance().gameObject,"Quit", string.Empty, GuiMsgBox.eType.OK_CANCEL);
			}
		}

		UpdateUnit();
	}

	/// <summary>
	/// On Android only, opens the store page and sends the review request right away, so the reward
	/// does not depend on what the user does on that page.
	/// </summary>
	private void OnGotoStoreReview()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			string url = "https://play.google.com/store/apps/details?id=com.example.devilslayer";

            PluginManager.Instance().WebPage(url);

            // 주소창으로 들어간 경우에도 Review 값 변경
            NetGameServer.Instance().GAME_REVIEW_REQ();
		}
	}

	private void UpdateUnit()
	{
	}


	public void ConnectMsgServer()
	{
		// An open connection is left as it is, so ChangeMenu-driven returns to Create do not
		// reconnect.
		if (NetMsgServer.Instance().IsConnect() == true)
		{
			return;
		}

		// The address comes from UserInfoManager. When it holds neither an IP nor a port, the gate
		// server is contacted instead.
		string ip = UserInfoManager.Instance().GetMsgServerIP();
		int port = UserInfoManager.Instance().GetMsgServerPort();

		// A connection is tried if either the IP or the port is set; otherwise the gate is asked for them.
		if ((ip.Length>0)||(port>0))
		{
			NetMsgServer.Instance().Connect(ip, port);
		}
		else
		{
			NetGateServer.Instance().Connect(AppDef.LOGIN_SERVER_IP, AppDef.GATE_SERVER_PORT);
		}
	}
}
