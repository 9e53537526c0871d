/*
 * Lobby panel that shows and hides itself and, from its buttons, opens either the arena panel or
 * the day-dungeon panel; it keeps no state of its own.
 */
using UnityEngine;

public class GuiLobbyBattleList : SingletonUi<GuiLobbyBattleList>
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

// Btn-Fun
	public void OnClick_Arena()
    {
        GuiLobbyArena.Instance.Open();
    }
    
    public void OnClick_DayDungeon()
    {
        GuiLobbyDayDungeon.Instance.Open();
    }
}
