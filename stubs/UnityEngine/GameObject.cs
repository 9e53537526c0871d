// Stands in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and the messages sent by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal static readonly List<GameObject> s_live = new List<GameObject>();
		internal static bool s_building;   // prefab templates and clones under construction: not in the scene
		internal readonly List<Component> m_comps = new List<Component>();
		internal bool m_active = true, m_template, m_keep;

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) {
			this.name = name;
			m_template = s_building;
			Attach(new Transform());
			if (!m_template) s_live.Add(this);
		}
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any integer is accepted here, unlike Unity, which logs an error for a layer outside 0 to
		/// 31.
		/// </summary>
		public int layer { get; set; }
		public Transform transform => (Transform)m_comps[0];
		public GameObject gameObject => this;
		public bool activeSelf => m_active;
		internal bool ActiveChain => m_active && (transform.m_parent == null || transform.m_parent.gameObject.ActiveChain);
		public bool activeInHierarchy => !m_destroyed && !m_template && ActiveChain;
		/// <summary>
		/// A plain string comparison, so an undefined tag just gives false, unlike Unity, which
		/// logs an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) => this.tag == tag;

		public void SetActive(bool value) {
			if (m_active == value) return;
			bool was = activeInHierarchy;
			m_active = value;
			Toggle(this, was);
		}
		internal static void Toggle(GameObject go, bool was) {
			if (go.activeInHierarchy != was) Cascade(go, !was, true);
		}
		// Awake/OnEnable (on) or OnDisable and coroutine stop (off) over the active part of a tree.
		internal static void Cascade(GameObject go, bool on, bool root) {
			if (!root && !go.m_active) return;
			foreach (Component c in go.m_comps.ToArray())
				if (c is MonoBehaviour mb) { if (on) mb.Wake(); else mb.Sleep(); }
			foreach (Transform ch in go.transform.m_children.ToArray()) Cascade(ch.gameObject, on, false);
		}

		internal void Attach(Component c) { c.m_go = this; m_comps.Add(c); }
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_type) == null) AddComponent(r.m_type);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb && activeInHierarchy && !EngineHost.s_loading) mb.Wake();
			return c;
		}
		public Component GetComponent(Type type) => m_comps.Find(type.IsInstanceOfType);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in m_comps) if (c is T t) l.Add(t); return l.ToArray(); }
		public T GetComponentInChildren<T>() { T[] a = GetComponentsInChildren<T>(false); return a.Length > 0 ? a[0] : default; }
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var l = new List<T>();
			if (includeInactive || ActiveChain) Collect(l, includeInactive);
			return l.ToArray();
		}
		void Collect<T>(List<T> into, bool inactive) {
			if (!inactive && !m_active) return;
			foreach (Component c in m_comps) if (c is T t) into.Add(t);
			foreach (Transform ch in transform.m_children) ch.gameObject.Collect(into, inactive);
		}

		public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Send(methodName, new[] { value }, options);
		void Send(string name, object[] args, SendMessageOptions options) {
			bool got = false;
			if (activeInHierarchy)
				foreach (Component c in m_comps.ToArray())
					if (c is MonoBehaviour mb && !mb.m_destroyed) got |= Messages.Invoke(mb, name, args);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		/// <summary>
		/// An undefined tag gives null here, unlike Unity, which reports that the tag is not
		/// defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => s_live.Find(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

		internal void Kill() {
			if (m_destroyed) return;
			if (activeInHierarchy) Cascade(this, false, true);
			KillTree();
			Transform t = transform;
			t.m_parent?.m_children.Remove(t);
			t.m_parent = null;
		}
		void KillTree() {
			foreach (Component c in m_comps.ToArray()) if (c is MonoBehaviour mb && mb.m_awake) mb.Call("OnDestroy");
			foreach (Transform ch in transform.m_children.ToArray()) ch.gameObject.KillTree();
			m_destroyed = true;
			foreach (Component c in m_comps) c.m_destroyed = true;
			s_live.Remove(this);
		}
	}

	public class Component : Object {
		internal GameObject m_go;
		public Transform transform => m_go?.transform;
		public GameObject gameObject => m_go;
		public override string name { get => m_go?.name; set => m_go.name = value; }
		public string tag { get => m_go.tag; set => m_go.tag = value; }
		public bool CompareTag(string tag) => m_go.tag == tag;
		public Component GetComponent(Type type) => m_go.GetComponent(type);
		public T GetComponent<T>() => m_go.GetComponent<T>();
		public T[] GetComponents<T>() => m_go.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, SendMessageOptions options) => m_go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_go.SendMessage(methodName, value, options);
		internal void Kill() {
			if (this is Transform) { Debug.LogError("Destroying the Transform of " + name + " is not allowed"); return; }
			if (this is MonoBehaviour mb) {
				if (mb.m_on) { mb.m_on = false; mb.Call("OnDisable"); }
				if (mb.m_awake) mb.Call("OnDestroy");
			}
			m_destroyed = true;
			m_go.m_comps.Remove(this);
		}
	}

	public class Behaviour : Component {
		internal bool m_enabled = true;
		public bool enabled {
			get => m_enabled;
			set { if (m_enabled != value) { m_enabled = value; (this as MonoBehaviour)?.Toggled(); } }
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool m_awake, m_on, m_started;
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
		public Coroutine StartCoroutine(string methodName) {
			MethodInfo m = Messages.Find(GetType(), methodName, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.Log("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void StopAllCoroutines() => Coroutine.StopAll(this);

		internal bool Call(string name) => Messages.Invoke(this, name, null);
		internal bool Call(string name, object arg) => Messages.Invoke(this, name, new[] { arg });
		internal void Wake() {
			if (m_destroyed) return;
			if (!m_awake) { m_awake = true; Call("Awake"); }
			if (m_enabled && !m_on && !m_destroyed && m_go.activeInHierarchy) { m_on = true; Call("OnEnable"); }
		}
		internal void Sleep() {
			if (m_on) { m_on = false; Call("OnDisable"); }
			Coroutine.StopAll(this);
		}
		internal void Toggled() {
			if (!m_awake || !m_go.activeInHierarchy) return;
			if (m_enabled && !m_on) { m_on = true; Call("OnEnable"); }
			else if (!m_enabled && m_on) { m_on = false; Call("OnDisable"); }
		}
	}

	// Messages found by name on the script's class or its bases, public or not; one returning IEnumerator runs as a coroutine; an exception is logged, as Unity does.
	static class Messages {
		static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo Find(Type type, string name, int argc) {
			if (s_cache.TryGetValue((type, name, argc), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (x.Name == name && !x.IsGenericMethod && x.GetParameters().Length == argc) { m = x; break; }
			if (m == null && argc == 1) m = Find(type, name, 0);
			return s_cache[(type, name, argc)] = m;
		}
		internal static bool Invoke(MonoBehaviour target, string name, object[] args) {
			MethodInfo m = Find(target.GetType(), name, args == null ? 0 : args.Length);
			if (m == null) return false;
			try { if (m.Invoke(target, m.GetParameters().Length == 0 ? null : args) is IEnumerator e) target.StartCoroutine(e); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
			return true;
		}
	}
}
