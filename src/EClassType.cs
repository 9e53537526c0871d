/*
 * Declares the game's shared enums for stages, chat, notices, units, items, post, quests, shop,
 * smithy and lobby state. Most count up from 0, but eNoticeType, eDungeonResultGrade and
 * eDungeonDifficulty start at 1. Several end in a Max or MAX member that sits one past the last
 * real value. SyncType is a flag set meant for bitwise tests.
 */
using UnityEngine;

public enum eStage {
	Loading = 0,
	Logo,
	Title,
	Lobby,
	Game,
	/// <summary>
	/// Max equals 5, the number of stages listed before it.
	/// </summary>
	Max,
}

public enum eChatType {
	CHATTYPE_NORMAL = 0,
	CHATTYPE_GUILD,
	/// <summary>
	/// CHATTYPE_MAX is 2, the number of chat types before it.
	/// </summary>
	CHATTYPE_MAX,
}

public enum eNoticeType {
	NOTICETYPE_NORMAL = 1,
	NOTICETYPE_SYSTEM = 2,
}

public enum eUnitType {
	UNITTYPE_NULL = 0,
	UNITTYPE_CHARACTER = 1,
	UNITTYPE_MONSTER = 2,
	UNITTYPE_ITEM = 3,
}

[System.FlagsAttribute]
public enum SyncType {
	/// <summary>
	/// None has no bits set, so a test such as (value &amp; SyncType.Attack) != 0 works for any
	/// combination.
	/// </summary>
	None 		= 0,
	Attack 		= 1,
	Skill 		= 4,
	/// <summary>
	/// All is 5, the bitwise OR of Attack (1) and Skill (4), so it passes both flag tests; no
	/// member uses the value 2.
	/// </summary>
	All			= 5,
}

public enum eSoundType {
	Bgm = 0,
	Sfx = 1,
}

public enum eCamFxType {
	CamFxType_Shake = 0,
	CamFxType_Zoom,
}

public enum eCamFxShakeDirection {
	CamFxShakeDirection_H,
	CamFxShakeDirection_Y,
	CamFxShakeDirection_Both,
}

public enum eDungeonResultGrade {
	DUNGEONRESULTGRADE_1 = 1,
	DUNGEONRESULTGRADE_2 = 2,
	DUNGEONRESULTGRADE_3 = 3,
}

public enum eDungeonDifficulty {
	DUNGEON_EASY = 1,
	DUNGEON_NORMAL	= 2,
	DUNGEON_HARD	= 3,
}

public enum eGuildMemberPower {
	MEMBERPOWER_MASTER = 0,
	MEMBERPOWER_NORMAL = 1,
	MEMBERPOWER_MAX = 2,
}

public enum eItemAttrition {
	ITEMATTRITION_NULL = 0,
	ITEMATTRITION_COUNT = 1,
	ITEMATTRITION_DATE	= 2,
}

public enum eItemGroup {
	ITEMGROUP_NULL = 0,
	ITEMGROUP_WEAPON,
	ITEMGROUP_ARMOR,
	ITEMGROUP_ACCESSORY,
	ITEMGROUP_TRANSCENDENCE,
}

public enum eItemPart {
	ITEMPART_NULL = 0,
	ITEMPART_WEAPON1,
	ITEMPART_ACCESSORY1,
	ITEMPART_ACCESSORY2,
	ITEMPART_ACCESSORY3,
	ITEMPART_ARMOR1,
	ITEMPART_ARMOR2,
	ITEMPART_ARMOR3,
	ITEMPART_ARMOR4,
	/// <summary>
	/// ITEMPART_MAX is 9, one past the eight equip parts from ITEMPART_WEAPON1 (1) to
	/// ITEMPART_ARMOR4 (8).
	/// </summary>
	ITEMPART_MAX,
}

public enum eItemGrade {
	ITEMGRADE_NULL = 0,
	ITEMGRADE_1,
	ITEMGRADE_2,
	ITEMGRADE_3,
	ITEMGRADE_4,
	ITEMGRADE_5,
	ITEMGRADE_6,
	/// <summary>
	/// ITEMGRADE_MAX is 7; real grades run 1 to 6, so each grade's value matches its suffix.
	/// </summary>
	ITEMGRADE_MAX,
}
	
public enum eInventory_ItemPopupType {
	Inventory = 0,
	Character,
}

public enum eItemEquiptType {
	ItemEquiptType_Inven = 0,
	ItemEquiptType_Unit,
	ItemEquiptType_Post,
}

public enum ePostItemType {
	PostItemType_Character_Advanced 	= 0,
	PostItemType_Character_Normal 		= 1,
	PostItemType_Weapon_Advanced 		= 2,
	PostItemType_Armor_Advanced 		= 3,
	PostItemType_Accessory_Advanced 	= 4,
	PostItemType_Weapon_Normal 			= 5,
	PostItemType_Armor_Normal 			= 6,
	PostItemType_Accessory_Normal 		= 7,
	PostItemType_DungeonTicket 			= 8,
	PostItemType_Heart 					= 9,
	PostItemType_Gold					= 10,
	PostItemType_Luby					= 11,
}

public enum eSkillType {
	SKILLTYPE_ACTIVE = 0,
	SKILLTYPE_PASSIVE = 1,
}

public enum eSmithyTabMenu {
	LevelUp = 0,
	Upgrade,
	Mix,
	Transcendence,
	Enchant,
}

public enum eSmithyHeroTabMenu {
	Enchant = 0,
	Mix,
}

public enum eQuestType {
	QuestType_Day 		= 0,
	QuestType_Archivement,
}

public enum eQuestMissionType {
	QuestMissionType_GetCharacter = 0,
	QuestMissionType_SendHeart,
	QuestMissionType_DungeonClear,
}

public enum eQuestRewardType {
	QuestRewardType_CharacterNormal = 0,
	QuestRewardType_DungeonTicket,
	QuestRewardType_Heart,
	QuestRewardType_Gold,
}

public enum eShopProductGroup {
	DungeonTicket = 0,
	Hero,
	Equipment,
	Gold,
	Luby,
}

public enum eShopProductType {
	ShopProductType_Weapon 			= 0,
	ShopProductType_Armor 			= 1,
	ShopProductType_Accessory 		= 2,
	ShopProductType_Luby 			= 3,
	ShopProductType_DungeonTicket 	= 4,
	ShopProductType_Gold 			= 5,
	ShopProductType_ItemSlot 		= 6,
	ShopProductType_HeroNormal 		= 7,
	ShopProductType_HeroAdvance 	= 8,
}

public enum eShopPriceType {
	ShopPriceType_Luby 	= 0,
	ShopPriceType_Heart,
	ShopPriceType_Cash,
	ShopPriceType_Ads,
	ShopPriceType_Gold,
}

public enum eGuiPostGroup {
	DungeonTicket = 0,
	Heart,
	Present,
}

public enum eStageLobbyState {
	My = 0,
	MyArena,
	Friend,
	FriendArena,
}
