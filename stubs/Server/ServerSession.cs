// Stands in for the game's servers: one client connection, framed and TEA-encrypted with the game's own NetPacket.
using System;
using System.Net.Sockets;

class ServerSession
{
	public enum eKind { Game, Gate, Msg }

	public readonly eKind m_kind;
	public ServerAccount m_account;
	public ServerAccount m_enemy;		// arena opponent of the last start
	public short m_world, m_zone;		// dungeon of the last start
	public bool m_lobby;				// the login chain is done
	readonly GameServerStub m_server;
	readonly TcpClient m_client;
	readonly NetworkStream m_stream;
	uint[] m_key;

	public ServerSession(GameServerStub server, TcpClient client, eKind kind)
	{
		m_server = server;
		m_client = client;
		m_stream = client.GetStream();
		m_kind = kind;
	}

	public void Run()
	{
		try
		{
			// The client says nothing first: the game and chat servers push the key in the clear (the gate has no key handler).
			if (m_kind != eKind.Gate)
			{
				Random random = new Random();
				uint[] k = new uint[4];
				NetPacket pak = new NetPacket((short)(m_kind == eKind.Game ? (int)Protocol.eGame.GAME_PLAYERKEY_ACK : (int)Protocol.eMsg.MSG_PLAYERKEY_ACK));
				for (int i = 0; i < 4; ++i)
				{
					k[i] = (uint)random.Next() ^ ((uint)random.Next() << 16);
					pak.Push(k[i]);
				}
				Send(pak);
				// As NetStreamSocket.SetKey stores them.
				m_key = new uint[] { k[3], k[0], k[1], k[2] };
			}
			byte[] buf = new byte[5400];
			int size = 0;
			while (true)
			{
				int n = m_stream.Read(buf, size, buf.Length - size);
				if (n <= 0)
					break;
				size += n;
				int frame;
				while (size >= NetPacket.HeaderSize() && size >= (frame = BitConverter.ToUInt16(buf, 0) + NetPacket.HeaderSize()))
				{
					NetPacket pak = new NetPacket();
					Buffer.BlockCopy(buf, 0, pak.GetBuffer(), 0, frame);
					if (m_key != null)
						pak.Decrypt(m_key);
					size -= frame;
					Buffer.BlockCopy(buf, frame, buf, 0, size);
					m_server.Dispatch(this, pak);
				}
			}
		}
		catch (Exception) { }
		Close();
	}

	public void Send(NetPacket pak)
	{
		lock (m_stream)
		{
			if (m_key != null)
				pak.Encrypt(m_key);
			try { m_stream.Write(pak.GetBuffer(), 0, pak.GetSize()); }
			catch (Exception) { }
		}
	}

	public void Close()
	{
		m_client.Close();
		m_server.Closed(this);
	}
}
