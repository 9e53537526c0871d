/*
 * Generic lazy holder that builds one T on first Instance access; Create and Destroy are
 * overridable hooks that do nothing by default.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Singleton<T> where T : class, new()
{
	private static T m_instance							= null;
	public static T Instance
	{
		get
		{
			if( m_instance == null )
			{
				m_instance								= new T();
			}

			return m_instance;
		}
	}
	
	public virtual bool Create() { return true; }
	public virtual void Destroy() { return; }
}
