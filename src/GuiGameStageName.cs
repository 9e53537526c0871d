#region Header
/**
 * 名称：게임 스테이지 이름 UI 
 * 설명 : 클래스
 * 
 */
#endregion Header

#region Header
using UnityEngine;
#endregion Header


/// <summary>
/// Singleton label that shows the localized area text followed by the world and zone numbers.
/// </summary>
public class GuiGameStageName : SingletonUi<GuiGameStageName>
{
	UILabel						m_stageName;

	#region Function
	public void SetStageName( int worldID, int zoneID )
	{
		string areaText = TableMgr.Instance().GetString( "ui_dungeonArea" );
		// For example, worldID 2 and zoneID 5 give the area text followed by "2-5".
		m_stageName.text = string.Format( "{0} {1}-{2}", areaText, worldID, zoneID );
	}

	//-------------------------------------------------------------------------------------------------------
	// 생성 / 파괴
	//-------------------------------------------------------------------------------------------------------
	public void Open( )
	{
		if( 	gameObject.activeSelf == false )
		{
			gameObject.SetActive( true );
		}

		// Clear caches the label. SetStageName uses m_stageName directly, so Open must run before
		// it.
		Clear();
	}

	public void Close()
	{
		if( 	gameObject.activeSelf == true )
		{
			gameObject.SetActive( false );
		}
	}


	private void Clear()
	{
		if( m_stageName == null )
		{
			m_stageName = transform.Find( "Frame/Name" ).GetComponent<UILabel>();
		}
	}
	#endregion

}
