/*
 * Keeps one message-server connection component and reconnects it on its own. Once login is done,
 * Process calls TryConnect while the app is not paused, the socket is down, nothing is being sent,
 * and more than 10 seconds have passed since the last disconnect. Going to the background
 * disconnects it, and resuming clears the pause flag so Process can reconnect. Awake leaves the
 * loading-network flag off for this connection, and only the Instance path marks the object to
 * survive scene loads.
 */
using UnityEngine;
using System;

public class NetMsgServer : NetStreamSocket
{
    private uint m_userID;
    public NetMsgServer() { }      // default constructor
    protected static NetMsgServer m_instance = null;

    // Get Instance
    public static NetMsgServer Instance()
    {
        if (m_instance == null)
        {
            m_instance = GameObject.FindObjectOfType(typeof(NetMsgServer)) as NetMsgServer;
            if (m_instance == null)
            {
                GameObject instanceObj = new GameObject("NetMsgServer");
                m_instance = instanceObj.AddComponent<NetMsgServer>();
                GameObject.DontDestroyOnLoad(instanceObj);
            }
        }
        return m_instance;
    }

    public void SetUserID(uint userID)
    {
        m_userID = userID;
    }

    override public void onConnectSuccess(NetStreamSocket netSocket)
    {
        Debug.Log("msg onConnectSuccess");        
        base.onConnectSuccess(netSocket);
    }
    override public void onConnectFail(NetStreamSocket netSocket)
    {
        Debug.Log("msg onConnectFail");        
        base.onConnectFail(netSocket);
    }
    override public void onDisconnect(NetStreamSocket netSocket)
    {
        Debug.Log("msg onDisconnect");
        base.onDisconnect(netSocket);
    }
    // ---------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        // Off here, while the game and gate servers turn it on.
        m_enableLoadingNetwork = false;
    }
    public override void Create()
    {
        base.Create();
    }
    public override void Destroy()
    {
        base.Destroy();

        if (m_instance)
        {
            GameObject.DestroyImmediate(m_instance.gameObject);
            m_instance = null;
        }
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

        // All four conditions must hold together; a pause or an unfinished login stops reconnect
        // attempts entirely.
        if (m_isApplicationPause == false &&
            IsConnect() == false &&
            isSending() == false &&
            UserInfoManager.Instance().m_login) // 로그인 완료된 후 재접속
        {            
            // m_lastDisconnectTime comes from the base class, and the wait is measured from it.
            TimeSpan spanDisconnect = System.DateTime.Now - m_lastDisconnectTime;

            // Strictly greater than 10: at 10.0 seconds nothing happens, at 10.5 seconds
            // TryConnect is called.
            if (spanDisconnect.TotalSeconds > 10) 
            {
                TryConnect();       
            }
        }
    }

    public void OnApplicationPause(bool pause)
    {
        // While billing, both the pause flag and the disconnect are skipped, so the connection
        // stays open.
        if (PluginManager.Instance().isBilling() == true)
        {
            // 결제 중엔 disconnect되면 안된다.
            return;
        }

        m_isApplicationPause = pause;
        CLog.Log("OnApplicationPause");
        // Only a pause disconnects; a resume just clears the flag and leaves reconnecting to
        // Process.
        if (pause)
        {
            Disconnect();
        }
    }

    public void MSG_LOGIN_REQ(uint id)
    {
        NetPacket packet = new NetPacket((short)Protocol.eMsg.MSG_LOGIN_REQ);
        // Body is the 4-byte user ID.
        packet.Push(id);
        Send(packet);
    }    
    public void MSG_CHAT_REQ(uint recverID, string msg)
    {
        NetPacket packet = new NetPacket((short)Protocol.eMsg.MSG_CHAT_REQ);
        packet.Push(recverID);
        packet.Push(msg);
        Send(packet);
    }
}
