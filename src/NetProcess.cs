/*
 * Routes incoming socket packets by protocol ID to handlers that read their fields and update the
 * message-server connection, its keys and the chat window. First the gate reply supplies the
 * message server's address, and the lobby connects to it. The key reply then installs four keys on
 * NetMsgServer and sends the login request straight away. The login reply posts a channel-entry
 * line on success, and chat replies append text. An unknown ID returns false so the caller can
 * hand the packet to the current stage.
 */
using UnityEngine;

///// <summary>
///// 네트워크 프로세스 (싱글톤)
///// </summary>
public class NetProcess
{   
    protected static NetProcess m_instance = null;
    public static NetProcess Instance() { if (m_instance == null) m_instance = new NetProcess(); return m_instance; }
    public void Destroy() { m_instance = null; }
    public void Create() { }    
    
    #region [ DispatchPacket ] : 패킷 처리 - 패킷 전용
    /// <summary>
    /// 패킷 처리
    /// </summary>    
    public bool DispatchPacket(NetPacket packet)
    {
        // Closes the loading overlay for every packet, including those that no case handles.
        SingletonUiSystem<GuiLoadingNetwork>.Instance.Close();
        short nProtoID = packet.GetID();
        switch (nProtoID)
        {
            case (short)Protocol.eGame.GAME_CHAT_ACK: GAME_CHAT_ACK(packet); break;
            case (short)Protocol.eGate.GATE_MSGSERVER_ACK: GATE_MSGSERVER_ACK(packet); break;
            case (short)Protocol.eMsg.MSG_PLAYERKEY_ACK: MSG_PLAYERKEY_ACK(packet); break;
            case (short)Protocol.eMsg.MSG_LOGIN_ACK: MSG_LOGIN_ACK(packet); break;
            case (short)Protocol.eMsg.MSG_CHAT_ACK: MSG_CHAT_ACK(packet); break;
            default: return false;
        }

        return true;
    }

    /// <summary>
    /// Gate 핑 수신
    /// </summary>
    private void GATE_PING_ACK(NetPacket packet)
    {        
    }

    /// <summary>
    /// Gate-MsgServer 서버정보
    /// </summary>
    private void GATE_MSGSERVER_ACK(NetPacket packet)
    {
        string ip = string.Empty;
        uint port = 0;

        // Pop reads fields in sequence, so these calls must follow the order in which the packet
        // was written; the same holds in the handlers below.
        packet.Pop(ref ip);     // 접속할 ip        
        packet.Pop(ref port);   // 접속할 포트

        // The port arrives unsigned and is cast to int for storage.
        UserInfoManager.Instance().SetMsgServerInfo(ip, (int)port);
        // Only a lobby stage connects; in any other stage the address is stored but no connection
        // starts.
        StageLobby lobby = StageManager.Instance().CurrentStage as StageLobby;
        if (lobby != null)
            lobby.ConnectMsgServer();
    }

    /// <summary>
    /// MsgServer 봉인키 정보 수신
    /// </summary>
    private void MSG_PLAYERKEY_ACK(NetPacket packet)
    {
        uint key1 = 0;
        uint key2 = 0;
        uint key3 = 0;
        uint key4 = 0;

        packet.Pop(ref key1);       // 유저키 1
        packet.Pop(ref key2);       // 유저키 2
        packet.Pop(ref key3);       // 유저키 3
        packet.Pop(ref key4);       // 유저키 4

        // The keys are handed over before MSG_LOGIN_REQ goes out, so login always follows the key
        // exchange.
        NetMsgServer.Instance().SetKey(key1, key2, key3, key4);
        NetMsgServer.Instance().MSG_LOGIN_REQ(UserInfoManager.Instance().m_userIndex);
    }

    /// <summary>
    /// 로그인 결과 수신
    /// </summary>
    private void MSG_LOGIN_ACK(NetPacket packet)
    {
        byte state = 0;
        uint lastNo = 0;

        packet.Pop(ref state);      // 결과
        packet.Pop(ref lastNo);     // 마지막 채팅 번호

        // Any other result leaves the chat window unchanged.
        if (state == Protocol.ResultOK)
        {
            // 일반 채팅 채널 입장
            string message = TableMgr.Instance().GetString("TEXT_GuiChat_EnterNormalChannel");
            SingletonUi<GuiChat>.Instance.AddMsg(message);
        }
    }

    /// <summary>
    /// 채팅 결과 수신
    /// </summary>
    private void MSG_CHAT_ACK(NetPacket packet)
    {
        uint no = 0;
        string message = string.Empty;

        // The chat number is still popped to reach the message behind it; only the text is shown.
        packet.Pop(ref no);         // 채팅 번호
        packet.Pop(ref message);    // 채팅 메시지        

        SingletonUi<GuiChat>.Instance.AddMsg(message);
    }

    /// <summary>
    /// 핑 수신
    /// </summary>
    private void MSG_PING_ACK(NetPacket packet)
    {        
    }
    #endregion

    #region [ DispatchPacket ] : 패킷 처리 - 게임
    /// <summary>
    /// 채팅
    /// </summary>
    private void GAME_CHAT_ACK(NetPacket pak)
    {
        uint no = 0;
        string message = string.Empty;
        
        // Same layout and handling as MSG_CHAT_ACK, but arriving through the game protocol.
        pak.Pop(ref no);            // 채팅 번호
        pak.Pop(ref message);       // 채팅 메시지

        SingletonUi<GuiChat>.Instance.AddMsg(message);
    }
    #endregion
}
