/*
 * Keeps one gate-server connection component alive across scene loads, built the same way as the
 * other server singletons. As soon as a connection succeeds it asks the gate for message-server
 * information, before any other request goes out. Update drains events, then packets, then runs
 * Process, which counts a timer down from 10 seconds and resets it without sending anything. The
 * three private cancel handlers all end the session through StageManager.Logout.
 */
using UnityEngine;

public class NetGateServer : NetStreamSocket
{
    private uint m_userID;
    /// <summary>
    /// Length of the countdown period in seconds; Process reloads the countdown from this value.
    /// </summary>
    private float m_authPingSecond = 10.0f;
    /// <summary>
    /// Remaining seconds in the current countdown; it starts full at 10.
    /// </summary>
    private float m_authPingCurrentSecond = 10.0f;
    public NetGateServer() { }      // default constructor
    protected static NetGateServer m_instance = null;

    public void SetUserID(uint userID)
    {
        m_userID = userID;
    }

    // Get Instance
    public static NetGateServer Instance()
    {
        if (m_instance == null)
        {
            m_instance = GameObject.FindObjectOfType(typeof(NetGateServer)) as NetGateServer;
            if (m_instance == null)
            {
                GameObject instanceObj = new GameObject("NetGateServer");
                m_instance = instanceObj.AddComponent<NetGateServer>();
                GameObject.DontDestroyOnLoad(instanceObj);
            }
        }
        return m_instance;
    }
    // ---------------------------------------------------
    public override void Destroy()
    {
        base.Destroy();

        if (m_instance)
        {
            GameObject.DestroyImmediate(m_instance.gameObject);
            m_instance = null;
        }
    }
    override public void onConnectSuccess(NetStreamSocket netSocket)
    {
        Debug.Log("gate onConnectSuccess");
        base.onConnectSuccess(netSocket);
        // The message-server request is sent on every successful connect, including reconnects,
        // and is the first packet after the base handler runs.
        GATE_MSGSERVER_REQ();
    }
    override public void onConnectFail(NetStreamSocket netSocket)
    {
        Debug.Log("gate onConnectFail");        
        base.onConnectFail(netSocket);
    }
    override public void onDisconnect(NetStreamSocket netSocket)
    {
        Debug.Log("gate onDisconnect");
        base.onDisconnect(netSocket);
    }
    // ---------------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        GameObject.DontDestroyOnLoad(gameObject);
        m_enableLoadingNetwork = true;
    }
    public override void Create()
    {
        base.Create();
    }
    void OnApplicationQuit()
    {
        Disconnect();
    }
    void Update()
    {
        DispatchEvent();
        DispatchPacket();
        Process();
    }
    protected override void Process()
    {
        base.Process();        
        // Time.deltaTime is the last frame's length in seconds; at 60 frames per second the
        // counter passes below zero after about 600 frames and is then refilled.
        m_authPingCurrentSecond -= Time.deltaTime;
        if (m_authPingCurrentSecond < 0.0f)
        {
            // reset
            m_authPingCurrentSecond = m_authPingSecond;
        }
    }

    /// <summary>
    /// This and the two handlers below behave the same: each logs the user out through
    /// StageManager.
    /// </summary>
    private void OnReConnect_Cancel()
    {
        StageManager.Instance().Logout();
    }
    private void OnReSend_Cancel()
    {
        StageManager.Instance().Logout();
    }
    private void OnReRecv_Cancel()
    {
        StageManager.Instance().Logout();
    }

    // 게이트서버 요청
    public void GATE_LOGIN_REQ(string id, string pw, uint version)
    {
        // Layout is id and pw as length-prefixed UTF-8 strings, then a 4-byte version.
        NetPacket packet = new NetPacket((short)Protocol.eGate.GATE_LOGIN_REQ);
        packet.Push(id);
        packet.Push(pw);
        packet.Push(version);
        Send(packet);
    }
    /// <summary>
    /// New-user request sends only the id and pw strings, with no version.
    /// </summary>
    public void GATE_USERNEW_REQ(string id, string pw)
    {
        NetPacket packet = new NetPacket((short)Protocol.eGate.GATE_USERNEW_REQ);
        packet.Push(id);
        packet.Push(pw);
        Send(packet);
    }
    public void GATE_GAMESERVERLIST_REQ()
    {
        NetPacket packet = new NetPacket((short)Protocol.eGate.GATE_GAMESERVERLIST_REQ);
        Send(packet);
    }
    public void GATE_MSGSERVER_REQ()
    {
        NetPacket packet = new NetPacket((short)Protocol.eGate.GATE_MSGSERVER_REQ);
        Send(packet);
    }

    public void GATE_PING_REQ()
    {
        NetPacket packet = new NetPacket((short)Protocol.eGate.GATE_PING_REQ);
        Send(packet);
    }
}
