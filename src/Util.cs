/*
 * Lazily created helper that hashes text, reads the device's IPv4 address and network type, and
 * finds a string's position in an array.
 */
using UnityEngine;

using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.Net.Sockets;

public class Util {
	#region Instance
	private static Util m_instance = null;
	public static Util Instance() {
		if (m_instance == null) {
			m_instance = new Util();	
		}
		
		return m_instance;
	}
	#endregion
	
	public string MD5Sum(string text)
    {
        byte[] bytes = new UTF8Encoding().GetBytes(text);
        byte[] hashBytes = new MD5CryptoServiceProvider().ComputeHash(bytes);
        string result = string.Empty;
        // Each of the 16 hash bytes becomes two lowercase hex digits, giving a 32-character
        // string.
        for(int i = 0; i < hashBytes.Length; i++)
            result += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        return result.PadLeft(32, '0');
    }
	
	public string CLIENTIP {
		get {
			IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
	    	string myIP = string.Empty;
	    	// Later IPv4 addresses overwrite earlier ones, so the last one listed wins; if there
	    	// is none, the result is an empty string.
	    	for (int i=0;i<host.AddressList.Length;i++)
	    	{
				if(host.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
	    			myIP = host.AddressList[i].ToString();
	    	}
			return myIP;
		}
	}
	
	public bool IsWifi() {
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
			return true;
		
		return false;
	}
	
	public int GetEnumIndex(string[] list, string name)
	{
		for(int i = 0; i < list.Length; i++)
		{
			// Returns the first matching position or -1; entries must not be null, since Equals is
			// called on each one.
			if(false == list[i].Equals(name)) continue;
			
			return i;
		}
		
		return -1;
	}
}
