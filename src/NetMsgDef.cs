using UnityEngine;

using UnityEngine.Assertions;
using System.Runtime.InteropServices;
using System;

/// <summary>
/// 네트워크 메시지를 파싱하는 부분에서 date time을 위해 제공한 구조체 DateTime과 헷갈리지 않도록 주의
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SDateTime
{
    public UInt16 year;
    public byte month;
    public byte day;
    public byte hour;
    public byte minute;
    public byte second;

    public void Clear()
    {
        year = 0;
        month = 0;
        day = 0;
        hour = 0;
        minute = 0;
        second = 0;
    }
}

public class NetDef
{
	/// <summary>
	/// With the 4-byte header, data can take at most 5396 of these bytes.
	/// </summary>
	public const int PacketMaxSize = 5400;      // HEADER + DATA
	public const int PacketMaxString = 512;
	public const int PacketSizePart = 2;
	public const int PACKET_HEADER_SIZE = sizeof(int); // header size = 4 byte

    public const float PacketTimeout = 10.0f;
}
