/*
 * Lazily creates one TextManager and checks whether a string holds only ASCII letters and digits.
 */
using UnityEngine;

public class TextManager {
	#region Instance
	private static TextManager m_instance = null;
	public static TextManager Instance() {
		if (m_instance == null) {
			m_instance = new TextManager();	
		}
		
		return m_instance;
	}
	#endregion
	
	public bool IsEnglishNumber(string id) {
		// An empty string is rejected; "abc123" passes, while "ab_1" fails on the underscore.
		if(id.Length <= 0) 
			return false;
		
		char[] target = id.ToCharArray();
		
		for(int i = 0; i < target.Length; i++) {
			if(target[i] < '0' || target[i] > '9')
				if(target[i] < 'a' || target[i] > 'z') 
					if(target[i] < 'A' || target[i] > 'Z') 
						return false;
		}
		
		return true;
	}
}
