/*
 * Adds no setup of its own beyond the base stage and offers a quit prompt on Escape.
 */
using UnityEngine;

public class StageSelect : StageBase
{
	public StageSelect()
	{
	}
	
	public override bool Create()
	{
		base.Create();

		return true;
	}
	
	public override void Destroy()
	{	
		base.Destroy();
	}
	
	private void Update()
	{
		// The IsOpen check stops repeated Escape presses from opening the box again while it is
		// showing.
		if (Input.GetKeyDown(KeyCode.Escape) && !SingletonUiSystem<GuiMsgBox>.Instance.IsOpen())
		{
			SingletonUiSystem<GuiMsgBox>.Instance.Open(TableMgr.Instance().GetString("TEXT_GuiMsgBox_Quit"), App.Instance().gameObject, "Quit", string.Empty, GuiMsgBox.eType.OK_CANCEL);
		}
	}
	
}
