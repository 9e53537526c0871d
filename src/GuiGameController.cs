/*
 * Exposes the on-screen joystick, which Awake finds among the children, and its position to other
 * code.
 */
using UnityEngine;

public class GuiGameController : SingletonUi< GuiGameController >
{
    private UIJoystick m_joyStick = null;

    public UIJoystick GetJoyStick()
    {
        return m_joyStick;
    }

    /// Gets the joystick position.
    public Vector2 GetPosition()
    {
        // With no joystick found, callers get a zero vector instead of a null reference.
        if (m_joyStick == null)
        {
            return Vector2.zero;
        }

        return m_joyStick.position;
    }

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

    public void Awake()
    {
        m_joyStick = GetComponentInChildren<UIJoystick>();
    }
}
