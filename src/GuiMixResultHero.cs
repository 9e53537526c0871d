/*
 * Shows a result panel for a single hero, with a live character model at a spawn point under the
 * RTCamera frame, plus the table name and a grade star. Open activates the panel and calls Reset,
 * which caches child widgets on first use, restarts the white flash tween and hides the stars.
 * SetUnitInfo must come after that, because it writes into those cached widgets. The panel holds
 * one pooled character at a time: SetUnitInfo destroys any previous one before it fetches a new
 * one, and Close destroys it before hiding the panel.
 */
using UnityEngine;
using System.Collections.Generic;


public class GuiMixResultHero : SingletonUi<GuiMixResultHero> {	

	UILabel m_name = null;
	TweenAlpha m_effectFlash = null;
	
	GameObject m_rtSpawnPoint = null;
	UnitCharacter m_rtCharacter = null;
	
	PlayerInfo m_unitInfo = null;
	List<GameObject> m_starList = new List<GameObject>();

	
	public void SetUnitInfo( PlayerInfo unitInfo )
	{
		m_unitInfo = unitInfo;
		
		//히어로 RT		
		{
			// Destroying the old character first keeps a single model under the spawn point when
			// SetUnitInfo is called again.
			if( m_rtCharacter != null )
			{
				m_rtCharacter.Destroy();
				m_rtCharacter = null;
			}
			
            m_rtCharacter = UnitManager.Instance().GetUnitCharacterFromPool( m_unitInfo.unitID );
			// When the pool returns null, no model is shown, but the name and star below are still
			// set.
			if( m_rtCharacter != null )
			{
				// The model is parented to the spawn point and set to zero local position before
				// Spawn places it facing right.
				m_rtCharacter.transform.parent = m_rtSpawnPoint.transform;
				m_rtCharacter.transform.localPosition = Vector3.zero;
				m_rtCharacter.Spawn( m_rtSpawnPoint.transform, Unit.eUnitDirection.RIGHT );
			}
		}
		
		//히어로 정보
		{
			TableCharacter.Param unitParam = TableMgr.Instance().m_tableCharacter.FindUnit( m_unitInfo.unitID );
			
			// The name always comes from the table's Name field, whatever the user's language.
			SetName( unitParam.Name );
			SetStar( unitParam.Grade );
		}
	}
		
	public void Open()
	{
		if( gameObject.activeSelf == false ) gameObject.SetActive( true );
		
		Reset();
	}
	
	public void Close()
	{
		if( m_rtCharacter != null )
		{
			m_rtCharacter.Destroy();
			m_rtCharacter = null;
		}
		
		if( gameObject.activeSelf ) gameObject.SetActive( false );
	}
	
    
    public void Reset()
    {
        if( m_name == null )
            m_name = transform.Find( "Frame/Name" ).GetComponent<UILabel>();
		if( m_starList.Count == 0 )
		{
			const int MAX_STAR = 6;
			for( int i = 0; i < MAX_STAR; ++i )
			{
				int starIndex = ( i + 1 );
				GameObject star = transform.Find( "Frame/StarList/Star" + starIndex ).gameObject;
				m_starList.Add( star );
			}
		}
		
		if( m_rtSpawnPoint == null )
			m_rtSpawnPoint = transform.Find( "Frame/RTCamera/SpawnPoint" ).gameObject;
		
		if( m_effectFlash == null )
			m_effectFlash = transform.Find( "White" ).GetComponent<TweenAlpha>();
		m_effectFlash.ResetToBeginning();
		m_effectFlash.enabled = true;
		
		SetStar( 0 );

    }

	void SetName( string name )
	{
		m_name.text = string.Format( "{0}", name );
	}
	
	/// <summary>
	/// Shows only the star at index grade-1; grade 0, as set by Reset, hides all six.
	/// </summary>
	void SetStar( int unitGrade )
	{
		for( int i = 0; i < m_starList.Count; ++i )
		{
			if( (unitGrade-1) == i )
			{
				m_starList[i].SetActive( true );
			}
			else
			{
				m_starList[i].SetActive( false );
			}
		}
	}
	
	public void OnClick_Ok()
	{
		Close();
	}
};
