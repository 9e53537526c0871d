/*
 * Only shows or hides its panel; each call skips the change when the panel is already in that
 * state.
 */
using UnityEngine;

public class GuiGamePotion : SingletonUi< GuiGamePotion >
{
    public void Open()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void Close()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
}
