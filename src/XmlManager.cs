/*
 * Loads XML documents from AssetBundleManager text assets, saves documents over existing files and
 * reads typed attribute values from nodes. Each Get method returns a default when the node is
 * null. The named attribute must exist, though, since its Value is read directly.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Text;

public class XmlManager {
	#region Instance
	private static XmlManager m_instance = null;
	public static XmlManager Instance() {
		if (m_instance == null) {
			m_instance = new XmlManager();	
		}
		
		return m_instance;
	}
	public void Destroy() {
		m_instance = null;
	}
	#endregion
			
	public XmlDocument LoadXml(string filePath) {
		TextAsset asset = AssetBundleManager.Instance().Load(filePath, typeof(TextAsset)) as TextAsset;
		if(null == asset) {
			return null;
		}
		
		MemoryStream stream = new MemoryStream(asset.bytes);
		XmlReader reader = XmlReader.Create(stream);
		XmlDocument xmlDoc = new XmlDocument();
		
		// Only IOException is caught, and then the returned document may be empty; malformed XML
		// still throws.
		try {
			xmlDoc.Load(reader);
		}
		catch (System.IO.IOException e) {
			CLog.Log("Error loading " + asset.name + ":\n" + e);
		}
		
		return xmlDoc;
	}
	
	public void WriteXml(string filePath, XmlDocument xmlDoc) {
		// Only overwrites a file that already exists, as UTF-8; a missing path writes nothing.
		if(File.Exists(filePath)) {
			using(TextWriter writer = new StreamWriter(filePath, false, Encoding.UTF8)) {
				xmlDoc.Save(writer);
			}
		}
	}
	
	public Vector3 GetXmlVector3(XmlNode ele, string name) {
		if(null == ele) return Vector3.zero;
		
		string context = ele.Attributes.GetNamedItem(name).Value;
		if(context.Length <= 0) return Vector3.zero;
		
		string[] comma = {","};
		// "1, 2,3" parses to (1, 2, 3). Empty parts are dropped first, and any count other than
		// three gives Vector3.zero.
		string[] split = context.Split(comma, StringSplitOptions.RemoveEmptyEntries);
		if(3 != split.Length) return Vector3.zero;
		
		Vector3 result = new Vector3();
		result.x = float.Parse(split[0]);
		result.y = float.Parse(split[1]);
		result.z = float.Parse(split[2]);
		
		return result;
	}
	public int GetXmlIndex(XmlNode ele, string[] list, string name) {
		if(null == ele) return 0;
		
		string context = ele.Attributes.GetNamedItem(name).Value;
		for(int i = 0; i < list.Length; i++) {
			if(false == list[i].Equals(context)) continue;
			return i;
		}
		
		// No match returns 0, the same as a match on the first entry.
		return 0;
	}
	public string GetXmlString(XmlNode ele, string name) {
		if(null == ele) return string.Empty;		
		return ele.Attributes.GetNamedItem(name).Value;
	}
	public float GetXmlFloat(XmlNode ele, string name) {
		if(null == ele) return 0.0f;
		string value = ele.Attributes.GetNamedItem(name).Value;
		return float.Parse(value);
	}
	public int GetXmlInt(XmlNode ele, string name) {
		if(null == ele) return 0;
		string value = ele.Attributes.GetNamedItem(name).Value;
		return int.Parse(value);
	}
	
	public bool GetXmlBool(XmlNode ele, string name) {
		if(null == ele) return false;
		string value = ele.Attributes.GetNamedItem(name).Value;
		// Only exactly Y counts as true; y or any other text is false.
		return value.Equals("Y");
	}
}
