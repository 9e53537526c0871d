/*
 * Collects a coupon code and sends it to the game server after two local checks. Open clears the
 * input each time. OnButton_Ok shows a string-table message box for an empty code or for one that
 * fails the English-and-number check, and otherwise passes the raw input to the coupon request.
 */
using UnityEngine;

public class GuiCoupon : SingletonUi<GuiCoupon>
{
    #region SERIALIZE_PROPERTY
    [SerializeField]
    private UIInput m_couponInput;
    #endregion

	#region PUBLIC_FUNC
	public void Open()
	{
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        // Cleared on every Open so a code typed on an earlier visit is not sent again.
        m_couponInput.value = string.Empty;
	}

	public void Close()
	{
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
	}
	#endregion
    
    #region BUTTON
    public void OnButton_Ok()
    {
        if(string.IsNullOrEmpty(m_couponInput.value))
        {
            string text = TableMgr.Instance().GetString("text_coupon_notInput");
            SingletonUiSystem<GuiMsgBox>.Instance.Open(text, null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
            return;
        }
        
        // A code with any other characters gets the not-exist message and is never sent.
        if (TextManager.Instance().IsEnglishNumber(m_couponInput.value) == false)
        {
            SingletonUiSystem<GuiMsgBox>.Instance.Open(TableMgr.Instance().GetString("text_coupon_notExist"), null, string.Empty, string.Empty, GuiMsgBox.eType.OK);
            return;
        }
        
        NetGameServer.Instance().GAME_COUPON_REQ(m_couponInput.value);
    }
    #endregion
}
