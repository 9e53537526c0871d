#region Header
/**
 * 名称：게임 스킬 UI 
 * 설명 : 클래스
 * 
 */
#endregion Header

#region Header
using System.Collections.Generic;
using UnityEngine;
#endregion Header


/// <summary>
/// One skill slot. It shows a unit's icon, HP fill and level, and runs a cool-time fill that counts
/// down before the active marker is shown.
/// </summary>
public class GuiGameSkill_GridSkillGroup : MonoBehaviour
{
	UITexture							    m_icon;
	UISprite							    m_hpProgress;
	UILabel								    m_level;
	GameObject							    m_active;
	UISprite								m_coolTime;

	List<GameObject>					    m_starList = new List<GameObject>();
	UnitCharacter							m_unit; 


	#region Function
	//-------------------------------------------------------------------------------------------------------
	// 생성 / 파괴
	//-------------------------------------------------------------------------------------------------------
	public UnitCharacter GetUnit()
	{
		return m_unit;
	}

	public void Clear()
	{
		// Clear drops the unit and caches the child lookups on its first call. SetIcon, SetLevel
		// and Update rely on these fields, so Clear must run before SetUnit.
		m_unit = null;

		if( m_icon == null )
		{
			m_icon = transform.Find( "Frame/Icon" ).GetComponent<UITexture>();
		}
		if( m_hpProgress == null )
		{
			m_hpProgress = transform.Find( "Hp/Forground" ).GetComponent<UISprite>();
		}
		if( m_level == null )
		{
			m_level = transform.Find( "Frame/Level" ).GetComponent<UILabel>();
		}
		if( m_coolTime == null )
		{
			m_coolTime = transform.Find( "Frame/CoolTime" ).GetComponent<UISprite>();
		}
		if( m_active == null )
		{
			m_active = transform.Find( "Frame/Active" ).gameObject;
		}

		m_active.SetActive( false );
		// Hides the whole slot; SetUnit turns it back on.
		gameObject.SetActive( false );
	}

	public void Refresh()
	{
		// Needs a unit bound by SetUnit, because m_unit is null after Clear.
		SetHp( m_unit.CurHp, m_unit.GetUnitInfo().hp );
	}
	
	public void SetUnit( UnitCharacter unit )
	{
		gameObject.SetActive( true );

		m_unit = unit;

		TableCharacter.Param characterParam = unit.DataCharacter;

		
		// The asset path is IconPath followed by Icon, and it is loaded through AssetBundleManager
		// as a Texture.
		SetIcon(characterParam.IconPath + characterParam.Icon);
		SetHp( m_unit.CurHp, m_unit.GetUnitInfo().hp );
		SetLevel( m_unit.GetUnitInfo().level );
	}

	private void SetIcon( string path )
	{
		Texture iconTexture = AssetBundleManager.Instance().Load( path, typeof( UnityEngine.Texture ) ) as Texture;
		m_icon.mainTexture = iconTexture;
	}

	void SetHp( float curHp, float maxHp )
	{
		if( m_hpProgress != null )
		{
			// Fill is the ratio of current to maximum HP, e.g. 300 of 1200 gives 0.25.
			m_hpProgress.fillAmount = curHp / maxHp;
		}
	}

	void SetStar( int unitGrade )
	{
		for( int ii = 0; ii < m_starList.Count; ++ii )
		{
			// Only the entry at index grade-1 is lit, not every star up to the grade. Grade 3
			// lights only the third entry, and grade 0 or a grade above the list length lights
			// none.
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

	void SetLevel( int level )
	{
		m_level.text = string.Format( "Lv{0}", level );
	}



	public void Update()
	{
		if( m_active != null )
		{
			// Cool time only counts down while the active marker is hidden and the fill is above
			// zero.
			if( 	m_active.activeSelf == 	false &&
					m_coolTime.fillAmount > 0 )
			{
				// 쿨타임 Update
				m_coolTime.fillAmount -= ( 1f / 5f ) * Time.deltaTime;
				// The fill drops by 1/5 per second, so a full fill of 1 empties in five seconds.
				// At 60 fps each frame removes about 0.0033.
				if( m_coolTime.fillAmount <= 0f )
				{
					// Clamps any overshoot to exactly zero, then shows the active marker. Showing
					// the marker stops further countdown.
					m_coolTime.fillAmount = 0f;
					m_active.SetActive( true );
				}
			}
		}
	}

	public void OnClick_Skill()
	{
	}
	#endregion

}
