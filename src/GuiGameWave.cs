#region Header
/**
 * 名称：게임 웨이브 UI 
 * 설명 : 클래스
 * 
 */
#endregion Header

#region Header
using UnityEngine;
#endregion Header


/// <summary>
/// Singleton label showing the current and total wave as "current / total".
/// </summary>
public class GuiGameWave : SingletonUi<GuiGameWave>
{
	UILabel						m_waveLabel;

	/// <summary>
	/// Defaults match the "1 / 3" text that Awake writes.
	/// </summary>
	int							m_currentWave = 1;
	int							m_totalWave = 3;

	#region Function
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

	public void SetWave( int current, int total )
	{
		m_currentWave = current;
		m_totalWave = total;

		// The fields update even when the label was not found; only the text update is skipped.
		if( m_waveLabel != null )
		{
			m_waveLabel.text = string.Format( "{0} / {1}", m_currentWave, m_totalWave );
		}
	}

	public void Awake()
	{
		// Awake caches the label. A SetWave call made before Awake stores the values but shows
		// nothing.
		Transform trWaveLabel = gameObject.transform.Find( "Frame/Value" );
		if( trWaveLabel != null )
		{
			m_waveLabel = trWaveLabel.GetComponent<UILabel>();

			if( m_waveLabel != null )
			{
				m_waveLabel.text = "1 / 3";
			}
		}
	}

	#endregion


}
