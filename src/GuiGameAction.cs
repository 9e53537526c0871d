/*
 * Forwards the attack button to a receiver object through SendMessage. Update polls whether the
 * button is pressed each frame, so holding it sends OnClick_Attack on every frame rather than once
 * per click.
 */
using UnityEngine;

public class GuiGameAction : SingletonUi<GuiGameAction>
{
    GameObject m_eventReceiver = null;

    [SerializeField]
    private GameObject m_buttonAttack = null;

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


    public void SetEventReceiver(GameObject obj)
    {
        m_eventReceiver = obj;
    }

    public void Update()
    {
        if (m_buttonAttack != null)
        {
            if(UICamera.IsPressed( m_buttonAttack ) )
            {

                OnClick_Attack();
            }
        }
    }

    public void OnClick_Attack()
    {
        if (m_eventReceiver != null)
        {
            // With no receiver set, nothing happens. DontRequireReceiver means a receiver without
            // an OnClick_Attack method raises no error.
            m_eventReceiver.SendMessage("OnClick_Attack", SendMessageOptions.DontRequireReceiver);
        }
    }
}
