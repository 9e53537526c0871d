// Stands in for NGUI (the UI plug-in): widgets keep their values, grids list their children,
// tweens run over their duration. Nothing is drawn; the host reads labels and toggles as text.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate {
	public delegate void Callback();
	Callback m_callback;
	string m_methodName;	// wired by a view: the handler of that name on the nearest component at or above the sender
	public EventDelegate(Callback callback) { m_callback = callback; }
	public EventDelegate(string methodName) { m_methodName = methodName; }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback) {
		foreach (EventDelegate del in list) if (del.m_callback == callback) return del;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}
	public static void Execute(List<EventDelegate> list, GameObject sender) {
		foreach (EventDelegate del in list.ToArray())
			if (del.m_callback != null) del.m_callback();
			else if (!Call(del.m_methodName, sender)) Debug.LogError("no handler " + del.m_methodName + " above " + sender.name);
	}
	// A view's handler gets the sender's object when it takes one, as the inspector's parameter hands it.
	static bool Call(string methodName, GameObject sender) {
		for (Transform t = sender.transform; t != null; t = t.parent)
			foreach (MonoBehaviour target in t.GetComponents<MonoBehaviour>()) {
				MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method == null) continue;
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { sender });
				return true;
			}
		return false;
	}
}

public abstract class UIRect : MonoBehaviour { public virtual float alpha { get; set; } = 1f; }
public class UIWidget : UIRect {
	public Color color { get; set; } = Color.white;
	public override float alpha { get => color.a; set { Color c = color; c.a = value; color = c; } }
}
public class UILabel : UIWidget {
	string m_text = "";
	public string text { get => m_text; set => m_text = value ?? ""; }
	public int maxLineCount { get; set; }
}
public class UISprite : UIWidget {
	float m_fillAmount = 1f;
	public float fillAmount { get => m_fillAmount; set => m_fillAmount = Math.Clamp(value, 0f, 1f); }
}
public class UITexture : UIWidget {
	public Texture mainTexture { get; set; }
	public Rect uvRect { get; set; }
}

public class UIGrid : MonoBehaviour {
	public enum Sorting { None, Alphabetic }
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	// The children (active ones only while hideInactive) in sibling order, or by name when sorted alphabetically.
	public List<Transform> GetChildList() {
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.Compare(a.name, b.name));
		return list;
	}
	public Transform GetChild(int index) {
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}
	public void AddChild(Transform trans) { trans.parent = transform; }
}

public class UIProgressBar : MonoBehaviour {
	float m_value = 1f;
	public float value { get => m_value; set => m_value = Math.Clamp(value, 0f, 1f); }
}
public class UISlider : UIProgressBar {}
public class UIScrollView : MonoBehaviour {
	public UIProgressBar verticalScrollBar;
	// Back to the top of the content.
	public void ResetPosition() { if (verticalScrollBar != null) verticalScrollBar.value = 0f; }
}
public class UIButton : MonoBehaviour { public bool isEnabled { get; set; } = true; }

public class UIToggle : MonoBehaviour {
	static readonly List<UIToggle> s_active = new List<UIToggle>();
	public int group;   // toggles sharing a non-zero group are exclusive: turning one on turns the others off
	public List<EventDelegate> onChange = new List<EventDelegate>();	// run on each change of value, on and off
	bool m_value;
	public bool value {
		get => m_value;
		set {
			if (value && group != 0)
				foreach (UIToggle other in s_active.ToArray())
					if (other != this && other != null && other.group == group) other.value = false;
			if (m_value == value) return;
			m_value = value;
			EventDelegate.Execute(onChange, gameObject);
		}
	}
	void OnEnable() { s_active.Add(this); }
	void OnDisable() { s_active.Remove(this); }
}

public class UIInput : MonoBehaviour {
	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	string m_value = "";
	public string value {
		get => m_value;
		set { m_value = value ?? ""; if (label != null) label.text = m_value; }
	}
	public bool isSelected { get; set; }
}

public class UICamera : MonoBehaviour {
	// Objects held down now, fed by the host.
	public static readonly HashSet<GameObject> pressed = new HashSet<GameObject>();
	public static bool IsPressed(GameObject go) => go != null && pressed.Contains(go);
}
public class UIJoystick : MonoBehaviour { public Vector2 position; } // the game's own joystick widget on NGUI: only its position is read

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	float m_factor;
	int m_direction = 1;
	public void PlayForward() { m_direction = 1; enabled = true; }
	public void PlayReverse() { m_direction = -1; enabled = true; }
	public void ResetToBeginning() { m_factor = m_direction < 0 ? 1f : 0f; Sample(m_factor); }
	void Update() {
		m_factor += m_direction * (duration > 0f ? Time.deltaTime / duration : 1f);
		bool finished = m_factor >= 1f || m_factor <= 0f;
		m_factor = Math.Clamp(m_factor, 0f, 1f);
		Sample(m_factor);
		if (finished) enabled = false;
	}
	protected abstract void Sample(float factor);
}
public class TweenAlpha : UITweener {
	public float from = 1f, to = 1f;
	protected override void Sample(float factor) {
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = from + (to - from) * factor;
	}
}
public class TweenScale : UITweener {
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Sample(float factor) { transform.localScale = from + (to - from) * factor; }
}
public class TweenRotation : UITweener {
	public Vector3 from, to;
	protected override void Sample(float factor) { transform.localEulerAngles = from + (to - from) * factor; }
}

public static class Localization {
	public static bool localizationHasBeenSet;
	public static string language { get; set; }
}
public static class NGUITools { public static float soundVolume { get; set; } = 1f; }
