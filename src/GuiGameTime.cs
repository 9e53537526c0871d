#region Header
/**
 * 名称：게임 시간 UI 
 * 설명 : 클래스
 * 
 */
#endregion Header

#region Header
using UnityEngine;
#endregion Header


/// <summary>
/// Singleton elapsed-time display. While enabled, Update adds up frame time and writes it as mm:ss.
/// </summary>
public class GuiGameTime : SingletonUi<GuiGameTime>
{
	UILabel						m_timeLabel;														// 시간 레이블

	float						m_currentTime;														// 현재 시간
	int							m_currentMinute;													// 현재 분
	int							m_currentSecond;													// 현재 초
	/// <summary>
	/// Starts false, so the timer does not advance until SetEnable(true) is called.
	/// </summary>
	bool						m_enable;															// 활성화 상태

	#region Function
	public void SetEnable( bool enable )
	{
		m_enable = enable;
	}

	public float GetCurrentTime()
	{
		return m_currentTime;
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
	}

	public void Close()
	{
		if( 	gameObject.activeSelf == true )
		{
			gameObject.SetActive( false );
		}
	}


	public void Awake()
	{
		Transform trLabel = gameObject.transform.Find( "Frame/TimeValue" );
		if( trLabel != null )
		{
			m_timeLabel = trLabel.GetComponent<UILabel>();

			if( m_timeLabel != null )
			{
				m_timeLabel.text = "00:00";
			}
		}
	}

	public void Reset()
	{
		m_currentTime = 0.0f;
		// Zeroes the counter and the label but leaves m_enable as it was.
		SetTime( m_currentTime );

	}

	public void SetTime( float time )
	{
		if( m_timeLabel != null )
		{
			// For example, 125.7 seconds gives minute 2 and second 5, shown as "02:05". Minutes
			// above 99 print with more digits. Nothing is stored when the label is missing.
			m_currentMinute = (int)( time / 60.0f );
			m_currentSecond = (int)( time % 60.0f );

			m_timeLabel.text = string.Format( "{0:00}:{1:00}", m_currentMinute, m_currentSecond );
		}
	}

	public void Update()
	{
		if( 	m_enable == false )
		{
			return;
		}

		// The label is written before this frame's delta is added, so it shows the time as of the
		// previous frame.
		SetTime( m_currentTime );
		m_currentTime += Time.deltaTime;
	}
	#endregion

}
