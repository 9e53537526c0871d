#region Header
/**
 *
 * 名称 : 출석체크 일일 그리드 아이템
 * 설명 : 클래스
 *
 */
#endregion Header

#region Header
using UnityEngine;
#endregion Header


/// <summary>
/// One day cell of the attendance grid, with a day-number label and an attendance mark.
/// </summary>
public class GuiLobbyAttendance_Day : MonoBehaviour
{
	//-------------------------------------------------------------------------------------------------------
	//
	// 필드
	//
	//-------------------------------------------------------------------------------------------------------
	#region Field
	UISprite			m_icon;
	UILabel				m_day;
	UILabel				m_value;
	GameObject			m_attendance;
	#endregion





	//-------------------------------------------------------------------------------------------------------
	//
	// 이벤트
	// 
	//-------------------------------------------------------------------------------------------------------
	#region Function
	public void Reset()
	{
		// Child lookups are cached on the first call and must come before SetDay, which uses m_day
		// and m_attendance.
		if( m_day == null )
		{
			m_day = transform.Find( "Day" ).GetComponent<UILabel>();
		}
		if( m_icon == null )
		{
			m_icon = transform.Find( "Icon" ).GetComponent<UISprite>();
		}
		if( m_value == null )
		{
			m_value = transform.Find( "Value" ).GetComponent<UILabel>();
		}
		if( m_attendance == null )
		{
			m_attendance = transform.Find( "Attendance" ).gameObject;
		}
	}

	public void SetDay( int day )
	{
		m_day.text = day.ToString();

		// Only day 1 shows the attendance mark; days 2 to 28 hide it.
		if( day == 1 )
		{
			m_attendance.SetActive( true );
		}
		else
		{
			m_attendance.SetActive( false );
		}
	}
	#endregion Function
}
