/*
 * Screens decoded web replies. A reply without an id field is logged with any msg value, shown in
 * a message box and marked handled by returning true. A reply with an id returns false so the
 * stage handles it.
 */
using UnityEngine;

/// <summary>
/// 웹 프로세스
/// </summary>
public class WebProcess
{
    protected static WebProcess m_instance = null;
    public static WebProcess Instance() { if (m_instance == null) m_instance = new WebProcess(); return m_instance; }
    public void Destroy() { m_instance = null; }
	
    #region [ CheckPacket ] : 패킷 확인
    /// <summary>
    /// 패킷 확인
    /// </summary>
    public bool CheckPacket(WebPacket pak)
    {
        if(pak.haveKey("id") == false)
        {
            CLog.Log("error:" + (pak.haveKey("msg") ? pak.GetString("msg") : string.Empty));
			SingletonUiSystem<GuiMsgBox>.Instance.Open("패킷 에러", null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
            return true;
        }
        return false;
    }
    #endregion
}
