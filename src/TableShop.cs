using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Shop products. NameID is the store's product id for cash products; Size is the amount one
/// purchase gives (gold, luby, tickets or slots).
/// </summary>
public class TableShop : ScriptableObject 
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public eShopProductGroup Category;
		public eShopProductType Type;
		public eShopPriceType PriceType;
		public int Price;
		public string PriceEng;
		public string PriceiOS;
		public int Size;
		public string Name;
		public string NameEng;
		public string NameID;
		public string Info;
		public string IconPath;
		public string Icon;
	};
	
	public List<Param> m_list = new List<Param>();
	
	public Param FindProduct(int index)
	{
		foreach (Param param in m_list)
		{
			if (param.Index == index)
			{
				return param;
			}
		}
		return null;
	}
	
	/// <summary>
	/// By the store's product id, as the purchase receipt names it.
	/// </summary>
	public Param FindProduct(string nameID)
	{
		foreach (Param param in m_list)
		{
			if (nameID.Equals(param.NameID))
			{
				return param;
			}
		}
		return null;
	}
	
	/// <summary>
	/// The first product of that type.
	/// </summary>
	public Param FindProduct(eShopProductType type)
	{
		foreach (Param param in m_list)
		{
			if (param.Type == type)
			{
				return param;
			}
		}
		return null;
	}
	
	public bool isCharacter(Param param)
	{
		return param.Type == eShopProductType.ShopProductType_HeroNormal || param.Type == eShopProductType.ShopProductType_HeroAdvance;
	}
	
	public bool isEquipment(Param param)
	{
		return param.Type == eShopProductType.ShopProductType_Weapon || param.Type == eShopProductType.ShopProductType_Armor || param.Type == eShopProductType.ShopProductType_Accessory;
	}
}
