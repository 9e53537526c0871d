/*
 * Plain record pairing a name with a version number and CRC.
 */
using UnityEngine;

public class PatchInfo
{
	public string		m_Name;
    public int			m_Version;
    public uint			m_Crc;
}
