/*
 * Day-dungeon lobby panel that only switches its own GameObject on and off, doing nothing when it
 * is already in that state.
 */
using UnityEngine;

public class GuiLobbyDayDungeon : SingletonUi<GuiLobbyDayDungeon>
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
}
