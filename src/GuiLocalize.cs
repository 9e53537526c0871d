using UnityEngine;

/// <summary>
/// Localization component that replaces a label's text with the localized string for its key.
/// </summary>

[AddComponentMenu("Gui/GuiLocalize")]
[RequireComponent(typeof(UIWidget))]
public class GuiLocalize : MonoBehaviour {
	public string key = string.Empty;
	/// <summary>
	/// Localize the component when enabled.
	/// </summary>

	void OnEnable () { OnLocalize(); }

	/// <summary>
	/// Localize the widget.
	/// </summary>

	void OnLocalize()
	{
		// With no key set, the label's current text becomes the key once. Later enables then
		// translate from that key rather than from already translated text.
		if( string.IsNullOrEmpty( key ) ) {
			UILabel label = GetComponent< UILabel >();
			if( label != null ) {
				key = label.text;
			}
		}
		if( string.IsNullOrEmpty( key ) == false ) {
			UILabel label = GetComponent< UILabel >();
			if( label != null ) {
				label.text = TableMgr.Instance().GetString(key);
			}
		}
	}
}
