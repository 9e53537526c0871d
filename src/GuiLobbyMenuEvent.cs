/*
 * Event menu panel that shows and hides itself and opens the attendance panel or the package shop
 * from its buttons; the event button has no action.
 */
using UnityEngine;

public class GuiLobbyMenuEvent : SingletonUi<GuiLobbyMenuEvent>
{
    public void Open()
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
    }

	public void Close()
    {
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
	}

	public void OnClick_Attendance()
	{
		GuiLobbyAttendance.Instance.Open();
	}
	
	public void OnClick_Event()
	{
	}
	
	public void OnClick_Package()
    {
        GuiShopPackage.Instance.Open();
    }
}
