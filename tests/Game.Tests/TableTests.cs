/*
 * Checks lookups on the tables TableMgr loads: level from experience by grade for characters and
 * items, product kinds, product lookup by index, store id and type, and strings in the chosen
 * language. xUnit builds a new instance for each test, so the constructor destroys the table and
 * user singletons before every one of them.
 */
using Xunit;

public class TableTests
{
	public TableTests()
	{
		TableMgr.Instance().Destroy();
		UserInfoManager.Instance().Destroy();
	}

	[Fact]
	public void LevelFromExpDependsOnGrade()
	{
		TableMgr tableMgr = TableMgr.Instance();
		// The same 60 exp gives level 3 at grade 1 but 2 at grade 2; items at 1450 exp drop from
		// 30 to 15.
		Assert.Equal(3, tableMgr.m_tableCharacterLevel.GetExp2Level(60, 1));
		Assert.Equal(2, tableMgr.m_tableCharacterLevel.GetExp2Level(60, 2));
		Assert.Equal(0.5f, tableMgr.m_tableCharacterLevel.GetRatioExp(40, 1));
		Assert.Equal(30, tableMgr.m_tableItemLevel.GetExp2Level(1450, 1));
		Assert.Equal(15, tableMgr.m_tableItemLevel.GetExp2Level(1450, 2));
	}

	[Fact]
	public void ShopProductKind()
	{
		TableShop shop = TableMgr.Instance().m_tableShop;
		Assert.True(shop.isCharacter(shop.FindProduct(4)));
		Assert.False(shop.isEquipment(shop.FindProduct(4)));
		Assert.True(shop.isEquipment(shop.FindProduct(6)));
		Assert.False(shop.isCharacter(shop.FindProduct(9)));
		Assert.False(shop.isEquipment(shop.FindProduct(9)));
		Assert.Equal(10, shop.FindProduct("luby_60").Index);
		Assert.Equal(11, shop.FindProduct(eShopProductType.ShopProductType_ItemSlot).Index);
	}

	[Fact]
	public void StringInChosenLanguage()
	{
		UserInfoManager.Instance().m_language = TableString.ELauange.ENGLISH;
		Assert.Equal("Luby", TableMgr.Instance().GetString("ui_luby"));
		UserInfoManager.Instance().m_language = TableString.ELauange.KOREAN;
		Assert.Equal("루비", TableMgr.Instance().GetString("ui_luby"));
		UserInfoManager.Instance().m_language = TableString.ELauange.JAPAN;
		Assert.Equal("ルビー", TableMgr.Instance().GetString("ui_luby"));
	}
}
