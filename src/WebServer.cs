/*
 * Builds web requests by id and sends them through the inherited HttpSend coroutine. Each request
 * method creates a packet whose id is the name of a WebProtocol.eWeb value, adds any fields and
 * calls Send. Send serializes the packet, encodes it with the shared key and starts the coroutine
 * on this component. One component is found or created on first use and kept across scene loads.
 */
using UnityEngine;

public class WebServer : WebPacketStream 
{
    protected static WebServer m_instance = null;
    public static WebServer Instance()
    {
        if (m_instance == null)
        {
            // Reuses a component already in the scene before creating a new object, which
            // DontDestroyOnLoad then keeps across scene loads.
            m_instance = FindObjectOfType(typeof(WebServer)) as WebServer;
            if (m_instance == null)
            {
                var go = new GameObject();
                go.name = typeof(WebServer).ToString();
                m_instance = go.AddComponent<WebServer>();
                DontDestroyOnLoad(go);
            }
        }
        return m_instance;
    }

    public void Destroy()
    {
        // Unity's bool test also treats an already destroyed component as false.
        if (m_instance)
        {
            DestroyImmediate(m_instance.gameObject);
            m_instance = null;
        }
    }
	
	#region [ Send ]

    private void Send(WebPacket pak)
    {
        // Serialize must come before Encode, since Encode works on the JSON text in m_data.
        pak.Serialize();
        pak.Encode(m_Key);
        StartCoroutine(HttpSend(pak));
    }

    /// <summary>
    /// 웹 서버 상태 확인
    /// </summary>
    public void WEB_SERVERCHECK_REQ()
    {
        WebPacket pak = new WebPacket(WebProtocol.eWeb.WEB_SERVERCHECK_REQ.ToString());
        Send(pak);
    }

    /// <summary>
    /// 앱 버전 확인
    /// </summary>
    public void WEB_APPVERSIONCHECK_REQ()
    {
        WebPacket pak = new WebPacket(WebProtocol.eWeb.WEB_APPVERSIONCHECK_REQ.ToString());
        Send(pak);
    }

    /// <summary>
    /// 구글 영수증 검증 요청
    /// </summary>
    public void WEB_VERITY_GOOGLE_REQ(string json)
    {
        WebPacket pak = new WebPacket(WebProtocol.eWeb.WEB_VERITY_GOOGLE_REQ.ToString());
        // Only the length is logged; a null json logs 0 and is still pushed as a null field.
        CLog.Log("json length:" + (json == null ? 0 : json.Length));
        pak.Push("jsonData", json);
        Send(pak);
    }

    /// <summary>
    /// 애플 영수증 검증 요청
    /// </summary>
    public void WEB_VERITY_APPLE_REQ(string productName, string receipt, string isBase64)
    {
        WebPacket pak = new WebPacket(WebProtocol.eWeb.WEB_VERITY_APPLE_REQ.ToString());
		pak.Push("productName", productName);
        pak.Push("receipt", receipt);
        pak.Push("isBase64", isBase64);
        Send(pak);
    }

    #region iOS Test
    /// <summary>
    /// 웹 서버 상태 확인
    /// </summary>
    public void WEB_IOS_SERVERCHECK_REQ()
    {
        WebPacket pak = new WebPacket(WebProtocol.eWeb.WEB_IOS_SERVERCHECK_REQ.ToString());
        Send(pak);
    }

    /// <summary>
    /// 앱 버전 확인
    /// </summary>
    public void WEB_IOS_APPVERSIONCHECK_REQ()
    {
        WebPacket pak = new WebPacket(WebProtocol.eWeb.WEB_IOS_APPVERSIONCHECK_REQ.ToString());
        Send(pak);
    }
    #endregion
    #endregion
}
