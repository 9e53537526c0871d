#region Header
/**
 * 名称：게임 유닛바
 * 설명 : 클래스
 *
 */
#endregion Header

#region Header
using System.Collections.Generic;
using UnityEngine;
#endregion Header


/// <summary>
/// Floating bar over a unit's head showing level, HP slider and grade stars. SetHero or SetMonster
/// binds a unit, and LateUpdate keeps the bar over that unit on screen.
/// </summary>
public class GuiGameUnitBar : MonoBehaviour
{
	Unit						m_unit;						// 유닛
	Camera						m_uiCamera;					// 유아이 카메라
	[SerializeField]
	UILabel						m_level;					// 레벨
	UISlider					m_hpProgress;				// HP 프로그레스
	GameObject					m_hpMine;		
	GameObject					m_hpEnemy;
	Vector3						m_viewPos = Vector3.zero;	// 뷰 포지션
	Vector3						m_pos = Vector3.zero;		// 포지션
	Vector3						m_spawnPos = Vector3.zero;	// 스폰 포지션
	List<GameObject>			m_starList = new List<GameObject>();		// 별 리스트


	//-------------------------------------------------------------------------------------------------------
	#region Function
	public void SetHero( UnitCharacter unit )
	{
		// If the bar was inactive, activating it runs OnEnable before m_unit is assigned below.
		// m_spawnPos therefore takes the previously bound unit's position, or zero.
		Open();
		
		m_unit = unit;
		// The slider is chosen only once per bar. The first unit bound decides between the mine
		// and enemy bars, and later SetHero or SetMonster calls keep that slider.
		if( m_hpProgress == null )
		{
			m_hpMine = gameObject.transform.Find( "HpMine" ).gameObject;
			m_hpEnemy = gameObject.transform.Find( "HpEnemy" ).gameObject;

			if( unit.IsMine() )
			{
				m_hpEnemy.SetActive( false );
				m_hpMine.SetActive( true );
				m_hpProgress = m_hpMine.GetComponent<UISlider>();
			}
			else
			{
				m_hpMine.SetActive( false );
				m_hpEnemy.SetActive( true );
				m_hpProgress = m_hpEnemy.GetComponent<UISlider>();
			}
		}

		if( m_starList.Count == 0 )
		{
			// Caches StarGroup/Star1 through Star6 once, as indexes 0–5.
			for( int ii = 0; ii < 6; ++ii )
			{
				int index = ii + 1;
				GameObject starObj = transform.Find( "StarGroup/Star" + index ).gameObject;
				m_starList.Add( starObj );
			}
		}

		// Only the star at index grade-1 is shown, e.g. grade 4 shows Star4 alone.
		SetStar( unit.DataCharacter.Grade );

		SetLevel( unit.GetLevel() );
		RefreshHp( unit.CurHp, unit.GetUnitInfo().hp );
	}

	public void SetMonster( UnitMonster unit )
	{
		Open();
		
		m_unit = unit;
		if( m_hpProgress == null )
		{
			m_hpMine = gameObject.transform.Find( "HpMine" ).gameObject;
			m_hpEnemy = gameObject.transform.Find( "HpEnemy" ).gameObject;

			m_hpMine.SetActive( false );
			m_hpEnemy.SetActive( true );
			m_hpProgress = m_hpEnemy.GetComponent<UISlider>();
		}

		if( m_starList.Count == 0 )
		{
			for( int ii = 0; ii < 6; ++ii )
			{
				int index = ii + 1;
				GameObject starObj = transform.Find( "StarGroup/Star" + index ).gameObject;
				m_starList.Add( starObj );
			}
		}

		// Grade 0 matches no index, so monsters show no stars.
		SetStar( 0 );

		SetLevel( unit.DataMonster.Level );
		// A monster's maximum HP comes from its table data rather than from GetUnitInfo.
		RefreshHp( unit.CurHp, unit.DataMonster.Hp );
	}

	public void Open( )
	{
		gameObject.SetActive( true );
	}

	public void Close()
	{
		gameObject.SetActive( false );
	}


	public void RefreshHp( int curHp, int maxHp )
	{
		// Ignored until a unit has been bound.
		if( m_unit == null )
		{
			return;
		}

		if( m_hpProgress != null )
		{
			// HP is cast to float before dividing, so 450 of 900 gives 0.5 rather than an integer
			// 0.
			m_hpProgress.value = (float)curHp / (float)maxHp;
		}
	}

	void SetLevel( int value )
	{
		m_level.text = string.Format( "{0}", value );
	}

	void SetStar( int unitGrade )
	{
		for( int ii = 0; ii < m_starList.Count; ++ii )
		{
			if( unitGrade - 1 == ii )
			{
				m_starList[ ii ].SetActive( true );
			}
			else
			{
				m_starList[ ii ].SetActive( false );
			}
		}
	}

	public bool IsOpen()
	{
		return gameObject.activeSelf;
	}
	#endregion

	

	//-------------------------------------------------------------------------------------------------------
	#region MonoBehaviour



	public void OnEnable()
	{
		if( m_uiCamera == null )
		{
			// The UI camera is found by the "UICamera" tag and cached once. LateUpdate uses it for
			// positioning.
			GameObject uiCameraObj = GameObject.FindGameObjectWithTag( "UICamera" );
			if( uiCameraObj != null )
			{
				m_uiCamera = uiCameraObj.GetComponent<Camera>();
			}
		}

		if( m_unit != null )
		{
			m_spawnPos = m_unit.GetPosition();
		}
		else
		{
			m_spawnPos = Vector3.zero;
		}
	}

	public void OnDisable()
	{

	}

	
	public void LateUpdate()
	{
		// Skipped while the bar is closed, no unit is bound, or the unit has no head transform.
		if( 	IsOpen() == true &&
				m_unit != null &&
				m_unit.TmHead != null )
		{
			// The head position goes through the main camera into viewport space (0–1), then back
			// out through the UI camera. Setting z to 0 keeps the bar on the UI plane.
			Vector3 v3 = Camera.main.WorldToViewportPoint( m_unit.TmHead.position ); 
			v3 = m_uiCamera.ViewportToWorldPoint( v3 ); 
			v3.z = 0.0f; 
			gameObject.transform.position = v3;
		}
	}
	#endregion MonoBehaviour
}
