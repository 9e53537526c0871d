/*
 * Plain data holders for a unit's stats, its sync message and its skill input. Clear and Copy work
 * field by field and hold no other logic, so a new field must be added to them by hand.
 */
using JsonFx.Json;


public class SyncInput
{
    public byte skillSlot = 0;

    public SyncInput()
    {
    }

    /// <summary>
    /// Returns the slot to 0, the same value the field starts with.
    /// </summary>
    public void Clear()
    {
        this.skillSlot = 0;
    }
}

public class SyncData
{
    public int userIndex = 0;
    public SyncType syncType = SyncType.None;

    public SyncData()
    {
    }

    public void Clear()
    {
        this.userIndex = 0;
        this.syncType = SyncType.None;
    }
}

public class PlayerInfo
{
    public int level = 1;
    public int hp = 0;
    public int atk = 0;
    public int def = 0;
    public int criRate = 0;
    public ushort unitSlot = 0;
    public int unitID = 0;
    public int exp = 0;
    public int enchant = 0;
    /// <summary>
    /// Ten item slots, sized when the object is built; the constructor sets each one to 0.
    /// </summary>
    public ushort[] m_itemList = new ushort[10];
    public byte team = 0;
    public byte teamPos = 0;
    public byte teamPvp = 0;
    public byte teamPvpPos = 0;
    public byte leader = 0;
    public byte m_lock = 0;

    public PlayerInfo()
    {
        for (int i = 0; i < m_itemList.Length; i++)
            m_itemList[i] = 0;
    }
}

public class MonsterInfo
{
    public int hp = 0;
    public int atk = 0;
    public int def = 0;
    public int criRate = 0;
    public ushort unitSlot = 0;

    /// <summary>
    /// Copies all five stat fields from other onto this instance; other must not be null, since
    /// each read dereferences it.
    /// </summary>
    public void Copy(MonsterInfo other)
    {
        this.hp = other.hp;
        this.atk = other.atk;
        this.def = other.def;
        this.criRate = other.criRate;
        this.unitSlot = other.unitSlot;
    }
}
