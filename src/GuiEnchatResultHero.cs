/*
 * Shows a result panel for one hero: Open activates the panel and restarts the flash tween on the
 * "White" child, and SetUnit resets the hero card, shows the success or fail label to match the
 * flag, then fills the card from the unit info.
 */
using UnityEngine;

public class GuiEnchatResultHero : SingletonUi<GuiEnchatResultHero>
{
	[SerializeField] GuiEnchatResultHero_Hero m_hero;
	
	[SerializeField] GameObject m_labelSuccess;
	[SerializeField] GameObject m_labelFail;

	TweenAlpha m_effectFlash;

	public void Open()
	{
		if( gameObject.activeSelf == false ) gameObject.SetActive( true );

		if( m_effectFlash == null )
			m_effectFlash = transform.Find( "White" ).GetComponent<TweenAlpha>();

		m_effectFlash.ResetToBeginning();
		m_effectFlash.enabled = true;
	}
	
	public void Close()
	{
		if( gameObject.activeSelf ) gameObject.SetActive( false );
	}
	
	public void SetUnit( PlayerInfo unitInfo, bool success )
	{
		// Both labels are hidden first, so only the one chosen below stays visible.
		m_hero.Reset();
		m_labelSuccess.SetActive( false );
		m_labelFail.SetActive( false );
		
		if( success == true )
		{
			m_labelSuccess.SetActive( true );
		}
		else
		{
			m_labelFail.SetActive( true );
		}
		
		m_hero.SetUnitInfo( unitInfo );
	}
}
