/*
 * Central compile-time constants for the client: a version number, cooldowns, slot and list
 * capacities, level, enchant and grade caps, stat rates, and six-tier exp and price tables. It
 * also holds a small record for one arena ranking row. Every value is a const, so code that reads
 * them has the number built in at compile time, and any assembly using them must be rebuilt after
 * a change.
 */
using UnityEngine;

public class Common
{
    /// <summary>
    /// Declared uint, unlike the int limits below, so comparing it with a signed value needs a
    /// cast.
    /// </summary>
    public const uint CLIENT_VERSION = 7;

    public const int DUNGEON_TICKET_MAX = 20;
    public const float DUNGEON_TICKET_COOLTIME = 600.0f;

    public const float SHOP_ADS_COOLTIME = 3600.0f;

    public const int CHARACTER_SLOT_MAX = 100;
    public const int ITEM_SLOT_MAX = 100;
    public const int TEAM_SLOT_MAX = 5;

    public const int FRIEND_LIST_MAX = 50;
    public const int FRIEND_ACCEPT_MAX = 50;

    public const int UNIT_LEVEL_MAX = 30;
    public const int ITEM_LEVEL_MAX = 30;
    public const int UNIT_ENCHANT_MAX = 5;
    public const int HERO_GRADE_MAX = 6;
    public const int ITEM_GRADE_MAX = 6;

    public const float HERO_ENCHANT_STAT_RATE = 9.0f;
    public const float HERO_LEVEL_STAT_RATE = 1.5f;
    public const float ITEM_LEVEL_STAT_RATE = 5.0f;

    /// <summary>
    /// Each of these five tables has six numbered tiers, the same count as ITEM_GRADE_MAX and
    /// HERO_GRADE_MAX.
    /// </summary>
    public const int ITEM_MATERIAL_EXP_1 = 300;
    public const int ITEM_MATERIAL_EXP_2 = 600;
    public const int ITEM_MATERIAL_EXP_3 = 900;
    public const int ITEM_MATERIAL_EXP_4 = 1200;
    public const int ITEM_MATERIAL_EXP_5 = 15000;
    public const int ITEM_MATERIAL_EXP_6 = 18000;

    public const int ITEM_LEVEL_UP_PRICE_1 = 500;
    public const int ITEM_LEVEL_UP_PRICE_2 = 1000;
    public const int ITEM_LEVEL_UP_PRICE_3 = 5000;
    public const int ITEM_LEVEL_UP_PRICE_4 = 10000;
    public const int ITEM_LEVEL_UP_PRICE_5 = 20000;
    public const int ITEM_LEVEL_UP_PRICE_6 = 30000;

    public const int ITEM_MIX_PRICE_1 = 10000;
    public const int ITEM_MIX_PRICE_2 = 20000;
    public const int ITEM_MIX_PRICE_3 = 50000;
    public const int ITEM_MIX_PRICE_4 = 100000;
    public const int ITEM_MIX_PRICE_5 = 300000;
    public const int ITEM_MIX_PRICE_6 = 500000;

    public const int HERO_EHCHANT_PRICE_1 = 500;
    public const int HERO_EHCHANT_PRICE_2 = 1000;
    public const int HERO_EHCHANT_PRICE_3 = 5000;
    public const int HERO_EHCHANT_PRICE_4 = 10000;
    public const int HERO_EHCHANT_PRICE_5 = 20000;
    public const int HERO_EHCHANT_PRICE_6 = 30000;

    public const int HERO_MIX_PRICE_1 = 10000;
    public const int HERO_MIX_PRICE_2 = 20000;
    public const int HERO_MIX_PRICE_3 = 50000;
    public const int HERO_MIX_PRICE_4 = 100000;
    public const int HERO_MIX_PRICE_5 = 300000;
    public const int HERO_MIX_PRICE_6 = 500000;
    
}; // Common

/// <summary>
/// Plain data row with public fields; m_userNickName starts null until assigned, while index and
/// score start at zero.
/// </summary>
public class ArenaRankInfo
{
    public int m_userIndex = 0;
    public string m_userNickName;
    public int m_score = 0;
};
