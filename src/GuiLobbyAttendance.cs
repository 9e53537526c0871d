#region Header
/**
 *
 * 名称 : 출석체크
 * 설명 : 클래스
 *
 */
#endregion Header

#region Header
using UnityEngine;
#endregion Header


/// <summary>
/// Attendance panel. Each time it opens, it rebuilds a grid of 28 day cells from a hidden template.
/// </summary>
public class GuiLobbyAttendance : SingletonUi<GuiLobbyAttendance>
{
	//-------------------------------------------------------------------------------------------------------
	//
	// 필드
	//
	//-------------------------------------------------------------------------------------------------------
	#region Field
	UIGrid						m_grid;
	GuiLobbyAttendance_Day		m_gridItemDay;
	#endregion





	//-------------------------------------------------------------------------------------------------------
	//
	// 이벤트
	// 
	//-------------------------------------------------------------------------------------------------------
	#region Function
	public void Open()
	{
		if( 	gameObject.activeSelf == false )
		{
			gameObject.SetActive( true );
		}

		// Reset caches the grid and template and hides the template. Refresh depends on both
		// fields.
		Reset();
		Refresh();
	}

	public void Close()
	{
		if( 	gameObject.activeSelf == true )
		{
			gameObject.SetActive( false );
		}
	}

	public void Reset()
	{
		if( m_grid == null )
		{
			m_grid = transform.Find( "Frame/Grid" ).GetComponent<UIGrid>();
		}
		if( m_gridItemDay == null )
		{
			m_gridItemDay = transform.Find( "Frame/GridItem" ).GetComponent<GuiLobbyAttendance_Day>();
		}
		m_gridItemDay.gameObject.SetActive( false );
	}

	public void Refresh()
	{
		if( m_grid == null )
		{
			return;
		}

		// 그리드에 있는 정보 리스트를 파괴 한다.
		System.Collections.Generic.List<Transform> childList = m_grid.GetChildList();
		for( int ii = 0; ii < childList.Count; ++ii )
		{
			// Old cells are destroyed at once, so reopening the panel does not stack copies.
			GameObject.DestroyImmediate( childList[ ii ].gameObject );
		}

		// Always 28 cells, numbered 1 to 28 through ii+1.
		for( int ii = 0; ii < 28; ++ii )
		{
			GameObject gridItemDayObj = GameObject.Instantiate( m_gridItemDay.gameObject ) as GameObject;
			if( gridItemDayObj != null )
			{
				GuiLobbyAttendance_Day gridItemDay = gridItemDayObj.GetComponent<GuiLobbyAttendance_Day>();
				if( gridItemDay != null )
				{
					// 보여지는 정보 설정
					gridItemDay.Reset();
					gridItemDay.SetDay( ii + 1 );
				}

				// 그리드에 추가
				m_grid.AddChild( gridItemDayObj.transform );
				gridItemDayObj.SetActive( true );
				// Scale is reset to one after the cell is added to the grid.
				gridItemDayObj.transform.localScale = Vector3.one;
			}
		}
	}
	#endregion Function
}
