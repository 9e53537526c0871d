/*
 * Shows the company logo on creation and, after about half a second of frame time, asks the stage
 * manager to switch to the title stage. Destroy closes the logo first.
 */
using UnityEngine;

public class StageLogo : StageBase
{
	private float m_currentSecond;
	private float m_second = 0.5f;
	
	public StageLogo()
	{
	}
	
	void Start()
	{
		Create();
	}
	
	public override bool Create()
	{
		base.Create();
		
		m_currentSecond = 0.0f;

		SingletonUiSystem<GuiCompanyLogo>.Instance.Open();

		return true;
	}
	
	public override void Destroy()
	{
		SingletonUiSystem<GuiCompanyLogo>.Instance.Destroy();

		base.Destroy();
	}
	
	private void Update()
	{
		// The check runs before the time is added, so the switch comes one frame after the time
		// passes 0.5 seconds.
		if (m_currentSecond >= m_second )
		{
			StageManager.Instance().ChangeStage(eStage.Title, false);
		}

		m_currentSecond +=  Time.deltaTime;
		
	}
}
