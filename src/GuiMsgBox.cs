/*
 * Shows a single modal message with one of three button layouts and, when a button is pressed,
 * closes itself and forwards the press by name to a caller-supplied GameObject. Open stores the
 * receiver, the method names and an optional argument in fields that the click handlers read
 * later, so each Open overwrites whatever the previous caller set. Close hides the object, sets
 * Time.timeScale back to 1 and runs the popup and backdrop tweens in reverse, and both click
 * handlers call it before sending their message.
 */
using UnityEngine;

public class GuiMsgBox : SingletonUiSystem<GuiMsgBox>
{
    /// <summary>
    /// 대응되는 TYPE
    /// OK -> type_Ok
    /// OK_CANCEL -> type_OkCancel
    /// CANCEL -> type_Cancel
    /// </summary>
    public enum eType
    {
        OK,
        OK_CANCEL,
        CANCEL
    }

    [SerializeField]
    private UILabel m_Msg;                      // 메시지
    [SerializeField]
    private TweenScale m_popupTweenScale;            // 팝업창 트윈
    [SerializeField]
    private TweenAlpha m_blackTweenAlpha;            // 배경 트윈

    [SerializeField]
    private GameObject m_typeOk;                // OK
    [SerializeField]
    private GameObject m_typeOkCancel;          // OK, 취소
    [SerializeField]
    private GameObject m_typeCancel;            // 취소

    /// <summary>
    /// Receiver and method names are kept from one Open until the next Open; Close does not clear
    /// them.
    /// </summary>
    private GameObject m_eventReceiver;
    private string m_OkMethod;                  // Ok 버튼 이벤트 수신 함수명
    private string m_cancelMethod;              // 취소가 있을 때, 취소 버튼 이벤트 수신 함수명
    /// <summary>
    /// Passed only with the OK message, never with cancel.
    /// </summary>
    private GameObject m_arg;

    //----------------------------------------------------------------------
    public void Open(string msg, GameObject eventReceiver = null, string okMethod = "", string cancelMethod = "", eType type = eType.OK, GameObject arg = null)
    {
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }

        // The layout is switched only when all three button roots are assigned; otherwise the
        // previously active layout stays as it is.
        if (m_typeOk && m_typeOkCancel && m_typeCancel)
        {
            if (eType.OK == type)
            {
                m_typeOk.SetActive(true);
                m_typeOkCancel.SetActive(false);
                m_typeCancel.SetActive(false);
            }
            else if (eType.OK_CANCEL == type)
            {
                m_typeOk.SetActive(false);
                m_typeOkCancel.SetActive(true);
                m_typeCancel.SetActive(false);
            }
            else if (eType.CANCEL == type)
            {
                m_typeOk.SetActive(false);
                m_typeOkCancel.SetActive(false);
                m_typeCancel.SetActive(true);
            }
        }

        // m_Msg has no null check, so it must be assigned in the inspector.
        m_Msg.text = msg;

        m_eventReceiver = eventReceiver;
        m_OkMethod = okMethod;
        m_cancelMethod = cancelMethod;
        m_arg = arg;
        
        // 팝업 및 배경에 트윈 등록
        if (m_popupTweenScale)
        {
            // PlayForward sets the direction and ResetToBeginning rewinds to the start of that
            // direction, so the pop-in replays from scratch on every Open, even if one is already
            // running.
            m_popupTweenScale.PlayForward();
            m_popupTweenScale.ResetToBeginning();
            m_popupTweenScale.enabled = true;
        }

        if (m_blackTweenAlpha)
        {
            m_blackTweenAlpha.PlayForward();
            m_blackTweenAlpha.ResetToBeginning();
            m_blackTweenAlpha.enabled = true;
        }
    }

    //------------------------------------------------------------------------
    public void Close()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }

        Time.timeScale = 1f;

        // 팝업 및 배경에 트윈 등록
        if (m_popupTweenScale)
        {
            m_popupTweenScale.PlayReverse();
            m_popupTweenScale.ResetToBeginning();
            m_popupTweenScale.enabled = true;
        }

        if (m_blackTweenAlpha)
        {
            m_blackTweenAlpha.PlayReverse();
            m_blackTweenAlpha.ResetToBeginning();
            m_blackTweenAlpha.enabled = true;
        }
    }

    //-------------------------------------------------------------------------
    public void OnFinish_Alpha()
    {
        if (IsOpen() == false)
        {
            Close();
        }
    }

    //------------------------------------------------------------------------
    public void Click_Ok()
    {
        // Closing before sending means that a handler which opens the box again is not hidden
        // right afterwards.
        Close();

        SoundManager.Instance().PlaySfx("Click");

        // With Open's defaults nothing is sent. For example, Open(msg, go, "OnYes", "",
        // eType.OK_CANCEL) sends OnYes on OK and nothing on cancel, and DontRequireReceiver keeps
        // a missing method from raising an error.
        if (m_eventReceiver && false == string.IsNullOrEmpty(m_OkMethod))
        {
            if(m_arg != null)
                m_eventReceiver.SendMessage(m_OkMethod, m_arg, SendMessageOptions.DontRequireReceiver);
            else
                m_eventReceiver.SendMessage(m_OkMethod, SendMessageOptions.DontRequireReceiver);
        }
    }

    //-------------------------------------------------------------------------
    public void Click_Cancel()
    {
        Close();
        
        SoundManager.Instance().PlaySfx("Click");

        if (null != m_eventReceiver && false == string.IsNullOrEmpty(m_cancelMethod) )
        {
            m_eventReceiver.SendMessage(m_cancelMethod, SendMessageOptions.DontRequireReceiver);
        }
    }

}
