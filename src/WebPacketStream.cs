/*
 * Posts an already encoded WebPacket to the web server from a coroutine and routes the reply.
 * HttpSend shows the loading overlay, sends m_data as form field pak, and waits up to m_TimeOut
 * seconds. On success OnHttpRecv decodes and parses the reply, then offers it to WebProcess first
 * and to the current stage otherwise. On failure an error box appears, and the packet stays in
 * m_sendPacket so that OnReSend can post it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebPacketStream : MonoBehaviour
{
    /// <summary>
    /// 비밀키
    /// </summary>
    protected const string m_Key = "YOUR_WEB_PACKET_KEY";

    private const float m_TimeOut = 30f;

    private WebPacket m_sendPacket = null;

    protected IEnumerator HttpSend(WebPacket pak)
    {
        // Kept until a reply arrives; a failed or timed-out post leaves it set for OnReSend.
        m_sendPacket = pak;
        SingletonUiSystem<GuiLoadingNetwork>.Instance.Open();

        WWWForm form = new WWWForm();
        // Posted as is, so the packet must already be serialized and encoded, as WebServer.Send
        // does.
        form.AddField("pak", pak.GetData());

        string webUrl = string.Format("{0}{1}", AppDef.WEB_SERVER_URL, "Main.php");

        WWW www = new WWW(webUrl, form);

        float tempTime = 0;
        // Checks once per frame, and tempTime sums Time.deltaTime, so the limit is measured in
        // scaled game time. At the limit the request is disposed rather than aborted.
        while (www.isDone == false && tempTime < m_TimeOut) 
        { 
            tempTime += Time.deltaTime;
            yield return null;
        }

        OnHttpRecvDelegate httpRecv = new OnHttpRecvDelegate(OnHttpRecv);

        if (www.isDone == false || string.IsNullOrEmpty(www.error) == false || tempTime >= m_TimeOut)
        {
            SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();

            // Shows the server's error text when there is one, otherwise a table string.
            string error = string.IsNullOrEmpty(www.error) ? TableMgr.Instance().GetString("TEXT_GuiMsgBox_Disconnect") : www.error;
            SingletonUiSystem<GuiMsgBox>.Instance.Open(error, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);

            www.Dispose();
        }
        else
        {
            m_sendPacket = null;

            WebPacket recvPak = new WebPacket();
            recvPak.SetData(www.text);

            httpRecv(recvPak);

            www.Dispose();
        }

        yield return null;
    }

    private void OnHttpRecv(WebPacket pak)
    {
        try
        {
            pak.Decode(m_Key);
            pak.Deserialize();

            if (WebProcess.Instance().CheckPacket(pak) == false)
            {
                StageBase stage = StageManager.Instance().CurrentStage;
                if (stage != null)
                    stage.DispatchWebPacket(pak);
            }
        }
        finally
        {
            // A reply that does not decode still closes the overlay.
            SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();
        }
    }

    /// <summary>
    /// 웹 재전송
    /// </summary>
    private void OnReSend()
    {
        if (m_sendPacket == null)
            return;

        // Reposts the same encoded packet without encoding it again.
        StartCoroutine(HttpSend(m_sendPacket));
    }

    /// <summary>
    /// 웹 재전송 취소
    /// </summary>
    private void OnReSend_Cancel()
    {
        StageManager.Instance().Logout();
    }
}
