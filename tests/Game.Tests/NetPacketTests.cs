/*
 * Checks the packet cipher and the handling of a decrypted reply. Receive copies a sent packet's
 * bytes into a fresh one and decrypts it with the same key, so a round trip needs both halves to
 * agree. The second test hands that result to a title stage's DispatchPacket.
 */
using System;
using UnityEngine;
using Xunit;

public class NetPacketTests
{
	// SetKey(0x11111111, 0x22222222, 0x33333333, 0x44444444) stores the words in this order.
	static readonly uint[] Key = { 0x44444444, 0x11111111, 0x22222222, 0x33333333 };

	// What the socket does with a frame off the wire: raw bytes into a fresh packet, then Decrypt.
	static NetPacket Receive(NetPacket sent)
	{
		NetPacket recv = new NetPacket();
		// Only GetSize bytes are copied, which is the padded frame after Encrypt.
		Buffer.BlockCopy(sent.GetBuffer(), 0, recv.GetBuffer(), 0, sent.GetSize());
		recv.Decrypt(Key);
		return recv;
	}

	[Fact]
	public void EncryptedFrameIsPaddedAndPopsBackAfterDecrypt()
	{
		NetPacket ping = new NetPacket((short)Protocol.eGame.GAME_PING_REQ);
		ping.Encrypt(Key);
		// The exact bytes pin the encrypted form of a ping with no body.
		Assert.Equal("04-00-4D-FE-92-B1-2D-AA-62-82", BitConverter.ToString(ping.GetBuffer(), 0, ping.GetSize()));

		NetPacket sent = new NetPacket((short)Protocol.eGame.GAME_LOGIN_REQ);
		sent.Push("abc");
		sent.Push(7u);
		sent.Push((byte)2);
		sent.Encrypt(Key);
		// After encryption the body plus four is a multiple of 8, and the ID on the wire differs
		// from the plain one.
		Assert.Equal(0, (sent.GetBodySize() + 4) % 8);
		Assert.NotEqual((short)Protocol.eGame.GAME_LOGIN_REQ, sent.GetID());

		NetPacket recv = Receive(sent);
		string id = null; uint version = 0; byte b = 0;
		recv.Pop(ref id); recv.Pop(ref version); recv.Pop(ref b);
		Assert.Equal((short)Protocol.eGame.GAME_LOGIN_REQ, recv.GetID());
		Assert.Equal(("abc", 7u, (byte)2), (id, version, b));
	}

	[Fact]
	public void StageTitleHandlesTheDecryptedTicketReply()
	{
		GameObject go = new GameObject("StageTitle");
		// The object is created inactive, so the component's Awake and Start do not run and only
		// DispatchPacket is exercised.
		go.SetActive(false);
		StageTitle stage = go.AddComponent<StageTitle>();
		// The ticket count is zeroed first, so reading 7 shows the reply set it.
		UserInfoManager.Instance().m_dungeonTicket = 0;

		NetPacket sent = new NetPacket((short)Protocol.eGame.GAME_DUNGEON_TICKET_REGEN_ACK);
		sent.Push((byte)Protocol.ResultOK);
		sent.Push(7);
		sent.Encrypt(Key);

		Assert.True(stage.DispatchPacket(Receive(sent)));
		Assert.Equal(7, UserInfoManager.Instance().m_dungeonTicket);
	}
}
