/*
 * Static logging entry points whose bodies are empty, so calls produce no output.
 */
using UnityEngine;

public class CLog
{
	public CLog()
	{}
	
	public static void Log( string msg )
	{
	}
	
	public static void LogError( string msg )
	{
	}
}
