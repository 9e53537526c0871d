/*
 * Each table is read from a JSON text asset under Resources/Table at the first Instance() call and
 * then kept in memory. Load fills each table's rows through LoadList, and TableFsm also gets
 * Create called so that its Character and State map exists. GetString combines the string table
 * with UserInfoManager's language setting.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Holds every data table. Nothing calls a load step, so Instance() loads the tables on first use,
/// and again after Destroy() (logout).
/// </summary>
public class TableMgr
{
	#region Instance
	private static TableMgr m_instance = null;
	public static TableMgr Instance()
	{
		if (m_instance == null)
		{
			m_instance = new TableMgr();
			m_instance.Load();
		}
		return m_instance;
	}
	#endregion
	
	public TableCharacter m_tableCharacter;
	public TableCharacterLevel m_tableCharacterLevel;
	public TableItem m_tableItem;
	public TableItemLevel m_tableItemLevel;
	public TableMonster m_tableMonster;
	public TableFsm m_tableFsm;
	public TableEffect m_tableEffect;
	public TableProjectile m_tableProjectile;
	public TableCameraFx m_tableCameraFx;
	public TableBgColor m_tableBgColor;
	public TableShop m_tableShop;
	public TableSound m_tableSound;
	public TableSpawn m_tableSpawn;
	public TableWorld m_tableWorld;
	public TableString m_tableString;
	public TableUserLevel m_tableUserLevel;
	
	public void Destroy()
	{
		// Only the static reference is cleared; callers still holding this object or its tables
		// keep the old data until they call Instance() again.
		m_instance = null;
	}
	
	void Load()
	{
		m_tableCharacter = new TableCharacter() { m_list = LoadList<TableCharacter.Param>("TableCharacter") };
		m_tableCharacterLevel = new TableCharacterLevel() { m_list = LoadList<TableCharacterLevel.Param>("TableCharacterLevel") };
		m_tableItem = new TableItem() { m_list = LoadList<TableItem.Param>("TableItem") };
		m_tableItemLevel = new TableItemLevel() { m_list = LoadList<TableItemLevel.Param>("TableItemLevel") };
		m_tableMonster = new TableMonster() { m_list = LoadList<TableMonster.Param>("TableMonster") };
		m_tableFsm = new TableFsm() { m_list = LoadList<TableFsm.Param>("TableFsm") };
		// This must follow the m_list assignment above, because Create builds m_listMap from those
		// rows; a repeated Character and State pair keeps the last row.
		m_tableFsm.Create();
		m_tableEffect = new TableEffect() { m_list = LoadList<TableEffect.Param>("TableEffect") };
		m_tableProjectile = new TableProjectile() { m_list = LoadList<TableProjectile.Param>("TableProjectile") };
		m_tableCameraFx = new TableCameraFx() { m_list = LoadList<TableCameraFx.Param>("TableCameraFx") };
		m_tableBgColor = new TableBgColor() { m_list = LoadList<TableBgColor.Param>("TableBgColor") };
		m_tableShop = new TableShop() { m_list = LoadList<TableShop.Param>("TableShop") };
		m_tableSound = new TableSound() { m_list = LoadList<TableSound.Param>("TableSound") };
		m_tableSpawn = new TableSpawn() { m_list = LoadList<TableSpawn.Param>("TableSpawn") };
		m_tableWorld = new TableWorld() { m_list = LoadList<TableWorld.Param>("TableWorld") };
		m_tableString = new TableString() { m_list = LoadList<TableString.Param>("TableString") };
		m_tableUserLevel = new TableUserLevel() { m_list = LoadList<TableUserLevel.Param>("TableUserLevel") };
	}
	
	/// <summary>
	/// Rows of Resources/Table/<name>.json, a JSON array of Param objects.
	/// </summary>
	static List<P> LoadList<P>(string name)
	{
		// The path is relative to a Resources folder and has no extension; if the asset is
		// missing, textAsset is null and reading text throws a NullReferenceException.
		TextAsset textAsset = Resources.Load("Table/" + name, typeof(TextAsset)) as TextAsset;
		// The JSON array is deserialized into a P array and copied into a new List that the table
		// then holds.
		return new List<P>(JsonReader.Deserialize<P[]>(textAsset.text));
	}
	
	/// <summary>
	/// The text of that key in the user's language; the key itself when no row has it.
	/// </summary>
	public string GetString(string key)
	{
		TableString.Param param = m_tableString.GetData(key);
		if (param == null)
		{
			return key;
		}
		
		// KOREAN and JAPAN pick their own columns; any other language value falls through to the
		// engrlish column.
		switch (UserInfoManager.Instance().m_language)
		{
		case TableString.ELauange.KOREAN:
			return param.korean;
		case TableString.ELauange.JAPAN:
			return param.japan;
		}
		return param.engrlish;
	}
}
