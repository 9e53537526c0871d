/*
 * Runs one TCP connection whose asynchronous callbacks run on other threads and hand work back
 * through two locked queues. Whole packets go to m_queuePacket, and connection events go to
 * m_queueSystemEvent. Connect opens a socket and calls BeginConnect; ConnectCallback then starts
 * the receive loop. ReceiveComplete appends bytes to one buffer, cuts out whole packets, decrypts
 * and queues them, and receives again. DispatchPacket and DispatchEvent drain the queues on the
 * caller's thread, while Send keeps a plain copy for ReSend and encrypts once SetKey has run.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 소켓 통신
/// </summary>
public class NetStreamSocket : MonoBehaviour
{
    public delegate void onDispatch(NetStreamSocket netSocket);
    protected onDispatch ConnectSuccessDispatch;
    protected onDispatch ConnectFailDispatch;
    protected onDispatch DisconnectDispatch;
    protected onDispatch SendFailDispatch;
    protected onDispatch RecvFailDispatch;

    public Socket Socket { get { return m_socket; } }
    protected Socket m_socket;

    /// <summary>
    /// Number of valid bytes held in m_recvPacket's buffer, including any partial packet; new data
    /// is received at this offset.
    /// </summary>
    private int m_recvSize = 0;
    public int RecvSize { get { return m_recvSize; } set{m_recvSize = value;} }

    /// <summary>
    /// Guards m_queuePacket between receive callbacks and DispatchPacket, as m_lockSystemEvent does
    /// for the event queue.
    /// </summary>
    protected object m_lock = new object();
    protected object m_lockSystemEvent = new object();
    protected Queue<onDispatch> m_queueSystemEvent = new Queue<onDispatch>();

    private NetPacket m_recvPacket = new NetPacket();
    private Queue<NetPacket> m_queuePacket = new Queue<NetPacket>();

    /// <summary>
    /// Set by SetKey and cleared by ClearSocket and Clear; while false, packets are sent and queued
    /// without encryption.
    /// </summary>
    private bool m_keyFlag = false;
    private uint[] m_key = new uint[NetPacketUtil.CryptoKeySize];

    protected string m_ip = string.Empty;
    protected int m_port;
    protected bool m_recvDisconnect = false;
    public bool RecvDisconnect { set { m_recvDisconnect = value; } }

    protected bool m_enableLoadingNetwork = false;
    protected bool m_isConnected = false;
    protected bool m_isSending = false;
    private bool m_isReconnect = false;
    public bool IsSending { set { m_isSending = value; } }
    protected bool m_isApplicationPause = false;

    private short m_number;

    protected DateTime m_lastDisconnectTime;
    public DateTime LastDisconnectTime { set { m_lastDisconnectTime = value; } }
    /// <summary>
    /// Seconds left before Process closes the loading overlay; reset by each Connect and Send.
    /// </summary>
    protected float m_curSendTimeout = 0.0f;

    protected float m_reconnectTime = 5.0f;
    protected float m_curReconnectTime = 5.0f;
    protected DateTime m_lastPingTime;

    /// <summary>
    /// Unencrypted copy of the last packet passed to Send, kept for ReSend.
    /// </summary>
    private NetPacket m_sendPak = new NetPacket();

    public bool IsKeyFlag()
    {
        return m_keyFlag;
    }

    public bool isSending()
    {
        return m_isSending;
    }

    public bool IsReconnect { get { return m_isReconnect; } }

    #region [ Event ]
    public virtual void onConnectSuccess(NetStreamSocket netSocket)
    {
        m_isConnected =  true;
    }

    public virtual void onConnectFail(NetStreamSocket netSocket)
    {
        SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();

        // 연결실패 
        string message = TableMgr.Instance().GetString("text_network_failed");

		// Passes this game object and the names of its TryConnect and OnLogout methods, with an
		// OK/Cancel choice.
		SingletonUiSystem<GuiMsgBox>.Instance.Open(message, this.gameObject, "TryConnect", "OnLogout", GuiMsgBox.eType.OK_CANCEL, null);
    }

    public virtual void onDisconnect(NetStreamSocket netSocket)
    {
    }

    public virtual void onSendFail(NetStreamSocket netSocket)
    {
        SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();
    }

    public virtual void onRecvFail(NetStreamSocket netSocket)
    {
        SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();
    }
    #endregion

    #region [ SystemEvent ]
    public void PushConnectSuccess()
    {
        PushSystemEvent(ConnectSuccessDispatch);
    }

    public void PushConnectFail()
    {
        PushSystemEvent(ConnectFailDispatch);
    }

    public void PushDisconnect()
    {
        PushSystemEvent(DisconnectDispatch);
    }

    public void PushSendFaild()
    {
        PushSystemEvent(SendFailDispatch);
    }

    public void PushRecvFaild()
    {
        PushSystemEvent(RecvFailDispatch);
    }

    /// <summary>
    /// Called from socket callback threads; the lock keeps Enqueue safe against the Dequeue in
    /// DispatchEvent.
    /// </summary>
    private void PushSystemEvent(onDispatch dispatch)
    {
        lock (m_lockSystemEvent)
        {
            {
                m_queueSystemEvent.Enqueue(dispatch);
            }
        }
    }

    /// <summary>
    /// Runs at most one queued event per call. The handler runs outside the lock, so callback
    /// threads are not held up meanwhile. An empty queue or a null entry does nothing.
    /// </summary>
    protected void DispatchEvent()
    {
        onDispatch dispatcher = null;
        lock (m_lockSystemEvent)
        {
            {
                if (m_queueSystemEvent.Count <= 0)
                    return;

                dispatcher = m_queueSystemEvent.Dequeue();
            }
        }

        if (dispatcher == null)
            return;

        dispatcher(this);
    }
    #endregion

    #region [ Awake ]
    /// <summary>
    /// Wraps the virtual handlers, so a subclass that overrides them changes what the queued events
    /// run.
    /// </summary>
    protected virtual void Awake()
    {
        ConnectSuccessDispatch = new onDispatch(onConnectSuccess);
        ConnectFailDispatch = new onDispatch(onConnectFail);
        DisconnectDispatch = new onDispatch(onDisconnect);
        SendFailDispatch = new onDispatch(onSendFail);
        RecvFailDispatch = new onDispatch(onRecvFail);

    }
    #endregion

    #region [ Start ]
    void Start()
    {
        // Both times start at launch; Clear resets the packet queue and keys but leaves any socket
        // alone.
        m_lastDisconnectTime = DateTime.Now;
        m_lastPingTime = DateTime.Now;

        Clear();
    }
    #endregion

    #region [ 연결 ]
    /// <summary>
    /// Resets everything tied to one connection: sending and connected flags, the buffered byte
    /// count, the socket, queued packets, the keys and m_number. Shutdown is called only while
    /// connected; Close runs either way.
    /// </summary>
    public void ClearSocket()
    {
        m_isSending = false;
        m_isConnected = false;
        m_recvSize = 0;

        if (m_socket != null)
        {
            if (IsConnect())                            m_socket.Shutdown(SocketShutdown.Both);
            m_socket.Close();
            m_socket = null;
        }

        lock (m_lock)
        {
            {
                m_queuePacket.Clear();
            }
        }

        m_keyFlag = false;
        for (int i = 0; i < NetPacketUtil.CryptoKeySize; ++i)
        {
            m_key[i] = 0;
        }
        m_number = 0;
    }

    /// <summary>
    /// Same queue and key reset as ClearSocket, without touching the socket or the flags.
    /// </summary>
    protected void Clear()
    {
        lock (m_lock)
        {
            {
                m_queuePacket.Clear();
            }
        }

        m_keyFlag = false;
        for (int i = 0; i < NetPacketUtil.CryptoKeySize; ++i)
        {
            m_key[i] = 0;
        }
        m_number = 0;
    }
    #endregion

    public virtual void Create()        { }
    /// <summary>
    /// Any exception from closing the socket is swallowed so that teardown continues.
    /// </summary>
    public virtual void Destroy()
    {
        try
        {
            Disconnect();
        }
        catch (System.Exception)
        {
        }
    }

    #region [ Connect ]
    /// <summary>
    /// IP 찾기
    /// </summary>
    private IPAddress GetIP(string ipString)
    {
        // Resolves a name or a literal address and prefers an IPv6 entry, falling back to IPv4,
        // otherwise null.
        IPHostEntry host = Dns.GetHostEntry(ipString);
        foreach (IPAddress addr in host.AddressList)
        {
            if (addr.AddressFamily == AddressFamily.InterNetworkV6)
            {
                return addr;
            }
        }

        foreach (IPAddress addr in host.AddressList)
        {
            if (addr.AddressFamily == AddressFamily.InterNetwork)
            {
                return addr;
            }
        }

        return null;
    }
    /// <summary>
    /// 연결
    /// </summary>
    public void Connect(string ip, int port)
    {
        // A null or empty address returns before any state or UI changes.
        if (string.IsNullOrEmpty(ip))
            return;

		if (m_enableLoadingNetwork == true)
			SingletonUiSystem<GuiLoadingNetwork>.Instance.Open();

        Debug.Log(string.Format("Connect: {0}, {1}", ip, port));

        m_ip = ip;
        m_port = port;

        try
        {
            // A socket whose connect failed cannot connect again, so a retry starts on a new one.
            if (IsConnect() == true)
                Disconnect();
            else
                ClearSocket();

            // Parse accepts only literal IPv4 or IPv6 text, and the new socket's family follows
            // the parsed address.
            IPAddress ipAddr = IPAddress.Parse(m_ip);

            IPEndPoint ep = new IPEndPoint(ipAddr, m_port);

            // Always null here after Disconnect or ClearSocket, so every attempt gets a new
            // socket.
            if (m_socket == null)
            {                
                if (ipAddr.AddressFamily == AddressFamily.InterNetworkV6)
                    
                    m_socket = new Socket(System.Net.Sockets.AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
                else                
                    m_socket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }


            // Completion, failures included, arrives in ConnectCallback on another thread with
            // this component as state.
            m_socket.BeginConnect(ep, ConnectCallback, this);

            // Starts the overlay countdown that Process runs; in the Windows editor it is one
            // second.
            m_curSendTimeout = NetDef.PacketTimeout;
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                m_curSendTimeout = 1f;
            }
        }
        catch (SocketException se)
        {
            // Cleans up the half-made socket and closes the overlay; this path queues no
            // ConnectFail event.
            Debug.Log("not internet SocketException");
            Debug.Log(se.Message);
            Disconnect();
            
            if (m_enableLoadingNetwork == true)
                SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();

        }
    }

    /// <summary>
    /// Marks the attempt as a reconnect and retries the address and port stored by the last
    /// Connect.
    /// </summary>
    public void TryConnect()
    {
        m_isReconnect = true;
        Connect(m_ip, m_port);
    }

    public bool IsConnect()
    {
        if (m_socket == null)
            return false;

        try
        {
            // Connected reflects the last operation on the socket, not a fresh probe of the link.
            return (m_socket.Connected);
        }
        catch (SocketException)
        {
            return false;
        }
    }

    /// <summary>
    /// Same reset as ClearSocket, plus recording the time and clearing the reconnect flag.
    /// </summary>
    public void Disconnect()
    {
        ClearSocket();

        m_lastDisconnectTime = DateTime.Now;
        m_isReconnect = false;
    }

    private static void ConnectCallback(IAsyncResult ar)
    {
        // Static because it runs as a socket callback; the component comes back through
        // AsyncState.
        NetStreamSocket netSocket = ar.AsyncState as NetStreamSocket;
        Socket socket = netSocket.Socket;

        try
        {
            // A missing or unconnected socket is thrown into the catch, so it queues ConnectFail
            // like any other error.
            if ((socket != null) && (socket.Connected == true))
            {
                // The first BeginReceive is issued here, before EndConnect and before
                // ConnectSuccess is queued.
                netSocket.Recv();

                socket.EndConnect(ar);
                netSocket.PushConnectSuccess();
            }
            else
                throw new System.Exception("not connected");
        }
        catch (System.Exception)
        {
            Debug.Log("error ConnectCallback");

            netSocket.PushConnectFail();
        }
        netSocket.IsSending = false;
    }
    #endregion

    #region [ Recv ]
    private void Recv()
    {
        // Receives into the buffer after the m_recvSize bytes already held, asking only for the
        // space left up to PacketMaxSize.
        Socket.BeginReceive(m_recvPacket.GetBuffer(), m_recvSize, NetDef.PacketMaxSize - m_recvSize, SocketFlags.None, ReceiveComplete, this);
    }

    private static void ReceiveComplete(IAsyncResult ar)
    {
        NetStreamSocket netSocket = ar.AsyncState as NetStreamSocket;

        try
        {
            System.Net.Sockets.Socket socket = netSocket.Socket;
            // If the socket is gone or no longer connected, the callback ends without a new
            // receive and without queuing an event.
            if ((socket != null) && (socket.Connected == true))
            {
                // A zero-byte read means the peer closed the connection; it is turned into an
                // exception and a Disconnect event below.
                int nRecvSize = socket.EndReceive(ar);
                if (nRecvSize > 0)
                {
                    ushort size = 0;
                    // New bytes extend the held data; the loop then takes out each complete
                    // packet, and a trailing partial packet waits for the next read. Example: 10
                    // bytes held plus 25 received make 35; if the first packet declares 20, it is
                    // queued and 15 remain.
                    netSocket.RecvSize += nRecvSize;

                    while ((size = netSocket.CheckPacket()) != 0)
                    {
                        // 패킷의 갯수 만큼 디스패치
                        netSocket.EnqueuePacket();

                        // 패킷 처리 후 남은 데이터 이동
                        netSocket.RemovePacket(size);
                    }
                    // Issued again only after a successful read, so any error ends the receive
                    // loop.
                    netSocket.Recv();
                }
                else
                {
                    netSocket.RecvSize = 0;

                    throw new System.Exception("recv length disconnect");
                }
            }
        }
        catch (SocketException se)
        {
            Debug.Log("error ReceiveComplete, " + se.Message);
            Debug.Log(string.Format("recv ErrorCode: {0}", se.ErrorCode));

            // Error 10054 marks the disconnect as coming from the receive side, and 10060 also
            // drops the partial packet data. Every socket error ends with a Disconnect event.
            if (se.ErrorCode == 10054)
            {
                netSocket.RecvDisconnect = true;
                netSocket.LastDisconnectTime = DateTime.Now;
            }
            else
                if (se.ErrorCode == 10060)
                {
                    netSocket.LastDisconnectTime = DateTime.Now;
                    netSocket.m_recvPacket.Clear();
                    netSocket.m_recvSize = 0;
                }

            netSocket.PushDisconnect();
        }
        catch (System.Exception ex)
        {
            Debug.Log("error ReceiveComplete, " + ex.Message);
            netSocket.PushDisconnect();
        }
        // Cleared on every path, whatever the result.
        netSocket.IsSending = false;
    }

    public void ReSend()
    {
        // Send encrypts in place, so the kept plain copy is sent through a new packet.
        NetPacket pak = new NetPacket();
        pak.Copy(m_sendPak);
        Send(pak);
    }
    #endregion

    #region [ Send ]
    public void Send(NetPacket pak)
    {
        // The packet carries a reference back to this socket so that SendComplete, which only
        // receives the packet, can find it.
        pak.NetStreamSocket = this;
        // The number is zeroed and the copy taken before encryption, so m_sendPak stays plain for
        // ReSend.
        pak.SetNumber(0);
        m_sendPak.Copy(pak);

        // With no socket the packet is still copied for ReSend, but nothing is sent or reported.
        if (m_socket == null)
            return;

        try
        {
			if (IsConnect())
			{
				if (m_enableLoadingNetwork == true)
                	SingletonUiSystem<GuiLoadingNetwork>.Instance.Open();

				m_isSending = true;
				m_curSendTimeout = NetDef.PacketTimeout;
				if (Application.platform == RuntimePlatform.WindowsEditor)
				{
					m_curSendTimeout = 1f;
				}
				// Encrypts the caller's packet in place, so afterwards it no longer holds plain
				// data.
				if (m_keyFlag)
					pak.Encrypt(m_key);

				// The packet itself is the callback state, and the send length comes from its own
				// size field.
				m_socket.BeginSend(pak.GetBuffer(), 0, (int)pak.GetSize(), SocketFlags.None, SendComplete, pak);
			}
			else
			{
				Debug.Log("send IsConnect() false");
			}
        }
        catch (System.Exception)
        {
            // A send that fails to start queues SendFail and closes the overlay; a send skipped
            // because the socket is disconnected does neither.
            Debug.Log("error Send");
            m_isSending = false;
            PushSendFaild();

            if (m_enableLoadingNetwork == true)
                SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();
        }
    }

    private static void SendComplete(IAsyncResult ar)
    {
        NetPacket pak = ar.AsyncState as NetPacket;
        NetStreamSocket netSocket = pak.NetStreamSocket;
        
        try
        {
            Socket socket = netSocket.Socket;
            // A socket that disconnected in the meantime counts as a failed send.
            if ((socket != null) && (socket.Connected == true))
            {
                int sentSize = socket.EndSend(ar);
            }
            else
                throw new System.Exception("error send");
        }
        catch (System.Exception)
        {
            Debug.Log("error SendComplete");
            netSocket.PushSendFaild();
        }
        netSocket.IsSending = false;
    }
    #endregion

    #region [ Packet ]
    private void EnqueuePacket()
    {
        // Decrypts inside the receive buffer before copying, so the queued packet holds plain
        // data.
        if (m_keyFlag)
            m_recvPacket.Decrypt(m_key);

        NetPacket pak = new NetPacket();
        // A copy is queued because m_recvPacket's buffer is reused for the next packet.
        pak.Copy(m_recvPacket);
        lock (m_lock)
        {
            {
                m_queuePacket.Enqueue(pak);
            }
        }
    }

    private void RemovePacket(ushort size)
    {
        // Drops the packet just queued; MemMove with the consumed size and the remaining count
        // brings leftover bytes forward, so the next CheckPacket reads them from the start.
        m_recvPacket.Clear();
        m_recvSize -= size;
        if (m_recvSize > 0)
            m_recvPacket.MemMove(size, m_recvSize);
    }

    /// <summary>
    /// 패킷 정보 확인
    /// </summary>
    /// <returns>0일 경우 데이터 부족, 다른 값일 경우 패킷 크기</returns>
    private ushort CheckPacket()
    {
        // Returns 0 until the whole header is in, since the packet size is read from it.
        if (m_recvSize < NetPacket.HeaderSize())
            return 0;

        ushort packetSize = (ushort)m_recvPacket.GetSize();
        // A declared size above PacketMaxSize also returns 0, which stops extraction and leaves
        // those bytes in the buffer.
        if (packetSize > NetDef.PacketMaxSize)
            return 0;

        // Example: a packet declaring 40 bytes with 32 held returns 0 and waits for more.
        if (m_recvSize < packetSize)
            return 0;

        return packetSize;
    }
    #endregion

    /// <summary>
    /// Drains every queued packet on the calling thread, taking each one under the lock and
    /// handling it outside. NetProcess gets first try, and the current stage receives what it
    /// declines. Always returns false.
    /// </summary>
    public bool DispatchPacket()
    {
        NetPacket pak = null;
        while (true)
        {
            lock (m_lock)
            {
                {
                    if (m_queuePacket.Count <= 0)
                        break;

                    pak = m_queuePacket.Dequeue();
                }
            }

            SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();
            if (NetProcess.Instance().DispatchPacket(pak) == false)
            {
                StageBase stage = StageManager.Instance().CurrentStage;
                if (stage != null)                
                    stage.DispatchPacket(pak);                
            }
        }
        return false;
    }

    /// <summary>
    /// 봉인키 입력
    /// </summary>
    public void SetKey(uint key1, uint key2, uint key3, uint key4)
    {
        m_key[1] = key1;
        m_key[2] = key2;
        m_key[3] = key3;
        m_key[0] = key4;

        m_keyFlag  = true;
    }

	/// <summary>
	/// Counts the overlay timeout down by frame time and closes the overlay once it reaches zero;
	/// it neither cancels the send nor disconnects.
	/// </summary>
	protected virtual void Process()
	{
        if (m_curSendTimeout > 0.0f)
        {
            m_curSendTimeout -= Time.deltaTime;
            if (m_curSendTimeout <= 0.0f)
            {
                if (m_enableLoadingNetwork == true)
                    SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();
            }
        }
	}

	/// <summary>
	/// Also named as the cancel choice of the connect-failure message box.
	/// </summary>
	protected virtual void OnLogout()
	{
		StageManager.Instance().Logout();
	}
}
