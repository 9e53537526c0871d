/*
 * Adds a packet ID and a number to the stream's header, plus copy, shift and encryption helpers.
 * The ID sits in the first 2 header bytes and the number in the next 2, both in BitConverter's
 * machine byte order. Encrypt pads the header and body with zero bytes up to a multiple of 8
 * before handing them to the inherited encrypt routine.
 */
using UnityEngine;
using System;

public class NetPacket : NetPacketStream
{
    public NetPacket() : base(NetDef.PACKET_HEADER_SIZE) { }
    /// <summary>
    /// SetID runs after the base constructor has cleared the header, so the ID is the only header
    /// value set.
    /// </summary>
    public NetPacket(Int16 id) : base(NetDef.PACKET_HEADER_SIZE) 
    {
        SetID(id);
    }


    /// <summary>
    /// Holds a socket reference for whoever sets it; nothing in this class reads it.
    /// </summary>
    private NetStreamSocket m_netStreamSocket;
    public NetStreamSocket NetStreamSocket
    {
        get
        {
            return m_netStreamSocket;
        }
        set
        {
            m_netStreamSocket = value;
        }
    }


    // 초기화        
    public override void Clear()
    {
        base.Clear();
    }

    // overhead
    public static UInt16 HeaderSize()
    {
        return 6;
    }

    // destructor
    ~NetPacket()
    {
    }

    // operator
    public void Copy(NetPacket srcPacket)
    {
        // Clear comes first, then GetSize() bytes (size field, header and body) are copied from
        // the start of the source buffer, and both offsets are taken over so reads resume where
        // the source left off.
        Clear();
        // 착안) BlockCopy(source, sourceOffset, dest, destOffset, count)
        Buffer.BlockCopy(srcPacket.GetBuffer(), 0, m_data, 0, srcPacket.GetSize());
        m_offsetPop = srcPacket.m_offsetPop;
        m_offsetPush = srcPacket.m_offsetPush;
    }

    public void MemMove(int offset, int size)
    {
        // Moves size bytes that start at offset to the front of the buffer, overwriting what was
        // there; the offsets and the size field are not changed.
        Buffer.BlockCopy(m_data, offset, m_data, 0, size);
    }

    // PacketID (헤더 4)
    public void SetID(Int16 id)
    {
        // BitConverter uses the machine byte order, so the server must read the ID with the same
        // order.
        byte[] val = BitConverter.GetBytes(id);
        Buffer.BlockCopy(val, 0, m_data, m_offsetHead, 2);
    }
    public void SetNumber(Int16 num)
    {
        byte[] val = BitConverter.GetBytes(num);
        // The number is written 2 bytes after the ID, at the second half of the 4-byte header area
        // used here.
        Buffer.BlockCopy(val, 0, m_data, m_offsetHead + 2, 2);
    }
    public Int16 GetID()
    {
        byte[] val = new byte[2];        
        Buffer.BlockCopy(m_data, m_offsetHead, val, 0, 2);
            
        return BitConverter.ToInt16(val, 0);
    }
    public Int16 GetNumber()
    {
        byte[] val = new byte[2];        
        Buffer.BlockCopy(m_data, m_offsetHead + 2, val, 0, 2);
            
        return BitConverter.ToInt16(val, 0);
    }


    public void Encrypt(UInt32[] key)
    {
        // 채우기
        byte val = 0;
        Int16 dataSize = GetDataSize();
        // Padding example: a data size of 13 gives 13 % 8 = 5, so 3 zero bytes are pushed to reach
        // 16; a size already divisible by 8 gets no padding.
        if (dataSize % 8 != 0)
        {
            int emptySize = 8 - dataSize % 8;
            for (int i = 0; i < emptySize; i++)
            {
                Push(val);
            }
        }

        // GetDataSize is read again because each padding Push grew the body and rewrote the size
        // field.
        encrypt(m_data, GetDataSize(), key);
    }

    public void Decrypt(UInt32[] key)
    {
        // No padding is added here, so the size field must already hold the padded length that
        // Encrypt produced.
        decrypt(m_data, GetDataSize(), key);
    }
}
