/*
 * A fixed-size byte buffer laid out as a size field, then a header, then a body. Push writes each
 * value at the body start plus the push offset and rewrites the size field with the new body
 * length after every write; Pop reads in order from a separate pop offset. Numbers use
 * BitConverter's machine byte order and strings are a 2-byte byte count followed by UTF-8 bytes,
 * so values must be popped in the same order and with the same types as they were pushed.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class NetPacketStream : NetPacketUtil.Crypto
{
	/// <summary>
	/// Header length in bytes, fixed by the constructor; it sets where the body begins.
	/// </summary>
	protected int m_headSize;
    /// <summary>
    /// Both offsets count from the start of the body, not from the start of the buffer.
    /// </summary>
    protected UInt16 m_offsetPush;      // 밀어넣기
    protected UInt16 m_offsetPop;       // 꺼내기

    protected UInt16 m_offsetHead;
    protected UInt16 m_offsetBody;
    /// <summary>
    /// The buffer never grows; only the byte-array Push checks against this size, and the other
    /// writes make Buffer.BlockCopy throw ArgumentException if they run past the end.
    /// </summary>
    protected byte[] m_data = new byte[NetDef.PacketMaxSize];


    // constructor
    public NetPacketStream(int headSize)
    {
        m_headSize = headSize;
        m_offsetHead = NetDef.PacketSizePart;                               // 0, 
        // The body begins right after the header; with a 2-byte size field and a 4-byte header it
        // would start at 6.
        m_offsetBody = (UInt16)(m_offsetHead + m_headSize);   // 2+4(8)
        Clear();
    }

    // destructor
    ~NetPacketStream()
    {
        m_data = null;
    }

    // 초기화
    public virtual void Clear()
    {
        // Only the size field, the header and the first 2 body bytes are zeroed; older body bytes
        // remain but are overwritten once pushing starts again from offset 0.
        Array.Clear(m_data, 0, NetDef.PacketSizePart);                          // 패킷 크기
        Array.Clear(m_data, m_offsetBody, 2);               // 바디 앞 2바이트
        Array.Clear(m_data, m_offsetHead, m_headSize);      // 헤더를 0으로 채움
        m_offsetPush = 0;
        m_offsetPop = 0;        
    }

    public byte[] GetBuffer()
    {
        return m_data;
    }

    // PacketSize    
    public void SetSize(UInt16 size)
    {
        // The size field holds only the body length; GetSize adds the other parts back.
        byte[] val = BitConverter.GetBytes(size);
        Buffer.BlockCopy(val, 0, m_data, 0, 2);        
    }
    public Int16 GetSize()  // 헤더+바디
    {
        byte[] val = new byte[2];
        Buffer.BlockCopy(m_data, 0, val, 0, 2);
        // Example: a body length of 10 with a 4-byte header and a 2-byte size field gives 16.
        Int16 bodySize = BitConverter.ToInt16(val, 0);
        return (Int16)(bodySize + m_headSize + NetDef.PacketSizePart);      // 바디 + 헤더 + 전체사이즈            
    }

    // PacketHeaderSize
    public Int16 GetDataSize()
    {
        // Drops only the size field, leaving header plus body, which is the span Encrypt and
        // Decrypt work on.
        return (Int16)(GetSize() - NetDef.PacketSizePart);      // 헤더 + 바디
    }

    // PacketBodySize
    public Int16 GetBodySize()
    {
        byte[] val = new byte[2];
        Buffer.BlockCopy(m_data, 0, val, 0, 2);

        return BitConverter.ToInt16(val, 0);
    }
        

    // push	
    public void Push(string arg)
    {
        // The prefix counts UTF-8 bytes, not characters, so a Korean syllable adds 3; a null
        // string makes GetBytes throw ArgumentNullException.
        byte[] tmp = System.Text.Encoding.UTF8.GetBytes(arg);
        UInt16 length = (UInt16)tmp.Length;

        byte[] val;
        val = BitConverter.GetBytes(length);
        Buffer.BlockCopy(val, 0, m_data, m_offsetBody + m_offsetPush, 2);
        m_offsetPush += 2;
        // The size field is rewritten after the prefix and again after the bytes, so it always
        // equals the push offset.
        SetSize(m_offsetPush);

        Buffer.BlockCopy(tmp, 0, m_data, m_offsetBody + m_offsetPush, tmp.Length);
        m_offsetPush += (UInt16)tmp.Length;
        SetSize(m_offsetPush);
    }
    public void Push(sbyte arg)
    {
        // Only the first of the two converted bytes is copied; on little-endian machines that is
        // the low byte, which holds the value.
        byte[] val = BitConverter.GetBytes((Int16)arg);
        Buffer.BlockCopy(val, 0, m_data, m_offsetBody + m_offsetPush, 1);
        ++m_offsetPush;
        SetSize(m_offsetPush);
    }
    public void Push(Int16 arg)
    {
        byte[] val = BitConverter.GetBytes(arg);
        Buffer.BlockCopy(val, 0, m_data, m_offsetBody + m_offsetPush, 2);
        m_offsetPush += 2;
        SetSize(m_offsetPush);
    }
    public void Push(int arg)
    {
        byte[] val = BitConverter.GetBytes(arg);
        Buffer.BlockCopy(val, 0, m_data, m_offsetBody + m_offsetPush, 4);
        m_offsetPush += 4;
        SetSize(m_offsetPush);
    }
    public void Push(Int64 arg)
    {
        byte[] val = BitConverter.GetBytes(arg);
        Buffer.BlockCopy(val, 0, m_data, m_offsetBody + m_offsetPush, 8);
        m_offsetPush += 8;
        SetSize(m_offsetPush);
    }
    public void Push(float arg)
    {
        byte[] val = BitConverter.GetBytes(arg);
        Buffer.BlockCopy(val, 0, m_data, m_offsetBody + m_offsetPush, 4);
        m_offsetPush += 4;
        SetSize(m_offsetPush);
    }
    public void Push(double arg)
    {
        byte[] val = BitConverter.GetBytes(arg);
        Buffer.BlockCopy(val, 0, m_data, m_offsetBody + m_offsetPush, 8);
        m_offsetPush += 8;
        SetSize(m_offsetPush);
    }

    public void Push(byte arg)
    {
        // Same one-byte copy as the sbyte overload: the value is widened to Int16 and only its
        // first byte is written.
        byte[] val = BitConverter.GetBytes((Int16)arg);
        Buffer.BlockCopy(val, 0, m_data, m_offsetBody + m_offsetPush, 1);
        ++m_offsetPush;
        SetSize(m_offsetPush);
    }
    public void Push(UInt16 arg)
    {
        byte[] val = BitConverter.GetBytes(arg);
        Buffer.BlockCopy(val, 0, m_data, m_offsetBody + m_offsetPush, 2);
        m_offsetPush += 2;
        SetSize(m_offsetPush);
    }
    public void Push(uint arg)
    {
        byte[] val = BitConverter.GetBytes(arg);
        Buffer.BlockCopy(val, 0, m_data, m_offsetBody + m_offsetPush, 4);
        m_offsetPush += 4;
        SetSize(m_offsetPush);
    }
    public void Push(UInt64 arg)
    {
        byte[] val = BitConverter.GetBytes(arg);
        Buffer.BlockCopy(val, 0, m_data, m_offsetBody + m_offsetPush, 8);
        m_offsetPush += 8;
        SetSize(m_offsetPush);
    }

    public void Push(byte[] arg, UInt16 length) 
    {
        // A write that would pass the buffer end is dropped without notice, leaving the packet
        // unchanged.
        if (m_offsetBody + m_offsetPush + length > NetDef.PacketMaxSize) {
            return;
        }

        // The source is read from the same body offset as this stream, so arg must use the same
        // header size as this stream.
        Buffer.BlockCopy(arg, m_offsetBody, m_data, m_offsetBody + m_offsetPush, length);        
        m_offsetPush += length;
        SetSize(m_offsetPush);
    }
    public void Push(NetPacketStream arg)
    {
        // Appends the other stream's whole body, whatever its pop offset is.
        Push(arg.GetBuffer(), (UInt16)arg.GetBodySize());
    }

    // pop
    public void Pop(ref string arg)
    {
        UInt16 size = 0;
        // The 2-byte length prefix is read first, which moves the pop offset past it.
        Pop(ref size);
        // An empty or oversized length gives an empty string but still skips the stated bytes, so
        // later pops stay aligned.
        if (size >= NetDef.PacketMaxString || size == 0)
        {
            arg = string.Empty;
            m_offsetPop += size;
            return;
        }
        byte[] ret = new byte[size];
        Array.Clear(ret, 0, ret.Length);        
        Buffer.BlockCopy(m_data, m_offsetBody + m_offsetPop, ret, 0, size);
        // Decodes exactly size bytes as UTF-8, matching the byte count Push wrote.
        arg = System.Text.Encoding.UTF8.GetString(ret);

        m_offsetPop += size;
    }
    public void Pop(ref sbyte arg)
    {
        byte[] ret = new byte[1];
        Buffer.BlockCopy(m_data, m_offsetBody + m_offsetPop, ret, 0, 1);

        // The byte is reinterpreted as signed, so 0xFF becomes -1.
        arg = (sbyte)ret[0];
        ++m_offsetPop;
    }
    public void Pop(ref Int16 arg)
    {
        byte[] ret = new byte[2];
        Buffer.BlockCopy(m_data, m_offsetBody + m_offsetPop, ret, 0, 2);
                
        arg = BitConverter.ToInt16(ret, 0);
        m_offsetPop += 2;
    }
    public void Pop(ref int arg)
    {
        byte[] ret = new byte[4];
        Buffer.BlockCopy(m_data, m_offsetBody + m_offsetPop, ret, 0, 4);
            
        arg = BitConverter.ToInt32(ret, 0);
        m_offsetPop += 4;
    }
    public void Pop(ref Int64 arg)
    {
        byte[] ret = new byte[8];
        Buffer.BlockCopy(m_data, m_offsetBody + m_offsetPop, ret, 0, 8);
            
        arg = BitConverter.ToInt64(ret, 0);
        m_offsetPop += 8;
    }
    public void Pop(ref float arg)
    {
        byte[] ret = new byte[4];
        Buffer.BlockCopy(m_data, m_offsetBody + m_offsetPop, ret, 0, 4);
            
        arg = BitConverter.ToSingle(ret, 0);
        m_offsetPop += 4;
    }
    public void Pop(ref double arg)
    {
        byte[] ret = new byte[8];
        Buffer.BlockCopy(m_data, m_offsetBody + m_offsetPop, ret, 0, 8);
            
        arg = BitConverter.ToDouble(ret, 0);
        m_offsetPop += 8;
    }
    public void Pop(ref byte arg)
    {
        byte[] ret = new byte[1];
        Buffer.BlockCopy(m_data, m_offsetBody + m_offsetPop, ret, 0, 1);
        arg = ret[0];
        ++m_offsetPop;
    }
    public void Pop(ref UInt16 arg)
    {
        byte[] ret = new byte[2];
        Buffer.BlockCopy(m_data, m_offsetBody + m_offsetPop, ret, 0, 2);
        
        arg = BitConverter.ToUInt16(ret, 0);
        m_offsetPop += 2;
    }
    public void Pop(ref uint arg)
    {
        byte[] ret = new byte[4];
        Buffer.BlockCopy(m_data, m_offsetBody + m_offsetPop, ret, 0, 4);
            
        arg = BitConverter.ToUInt32(ret, 0);
        m_offsetPop += 4;
    }
    public void Pop(ref UInt64 arg)
    {
        byte[] ret = new byte[8];
        Buffer.BlockCopy(m_data, m_offsetBody + m_offsetPop, ret, 0, 8);

        arg = BitConverter.ToUInt64(ret, 0);
        m_offsetPop += 8;
    }
    public void Pop(ref SDateTime arg)
    {
        // Marshal.SizeOf gives the struct's unmanaged size; that many bytes are converted by
        // NetPacketUtil.ByteToStructure, so the struct layout must match the bytes the server
        // sends.
        int stuctSize = Marshal.SizeOf(arg);
        byte[] ret = new byte[stuctSize];
        Buffer.BlockCopy(m_data, m_offsetBody + m_offsetPop, ret, 0, stuctSize);

        arg = (SDateTime)NetPacketUtil.ByteToStructure(ret, typeof(SDateTime));
        // The offset moves by the struct size, so later pops start right after it.
        m_offsetPop += (UInt16)stuctSize;
    }
}
