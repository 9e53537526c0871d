// Stands in for the Unity engine: UnityEngine.Object (lifetime, fake null, Instantiate, Destroy, finds) and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	/// <summary>
	/// Imitates UnityEngine.Object with fake-null comparison, destruction queued by time, and
	/// Instantiate as a reflection copy of the whole GameObject tree.
	/// </summary>
	public class SerializeField : Attribute {}
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) {} }
	public class RequireComponent : Attribute { internal Type m_type; public RequireComponent(Type requiredComponent) { m_type = requiredComponent; } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) {} }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Object {
		internal bool m_destroyed;
		string m_name = "";
		internal static readonly List<(double at, Object o)> s_doomed = new List<(double, Object)>();

		public virtual string name { get => m_name; set => m_name = value; }
		static bool Dead(Object o) => (object)o == null || o.m_destroyed;
		public static implicit operator bool(Object exists) => !Dead(exists);
		public static bool operator ==(Object x, Object y) => Dead(x) || Dead(y) ? Dead(x) && Dead(y) : ReferenceEquals(x, y);
		public static bool operator !=(Object x, Object y) => !(x == y);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original) => Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);
		internal virtual Object Copy() => (Object)MemberwiseClone();
		static Object Clone(Object o) {
			GameObject go = o is Component c ? c.gameObject : o as GameObject;
			if (go == null) { Object m = o.Copy(); m.name = o.name + "(Clone)"; return m; }
			return (Object)Cloner.Run(go)[o];
		}

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) { if (obj) s_doomed.Add((Time.s_time + t, obj)); }
		internal static void Reap() {
			for (int i = 0; i < s_doomed.Count; i++)
				if (s_doomed[i].at <= Time.s_time) { Object o = s_doomed[i].o; s_doomed.RemoveAt(i--); DestroyImmediate(o); }
		}
		public static void DestroyImmediate(Object obj) {
			if (!obj) return;
			if (obj is GameObject go) go.Kill();
			else if (obj is Component c) c.Kill();
			else obj.m_destroyed = true;
		}
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			// Unity keeps only root objects here and warns for any other, while this stub marks
			// the root of the given object's hierarchy to be kept.
			if (go) go.transform.root.gameObject.m_keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type, true); return all.Length > 0 ? all[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);
		static Object[] FindObjectsOfType(Type type, bool one) {
			var r = new List<Object>();
			foreach (GameObject go in GameObject.s_live) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (Component c in go.m_comps) if (type.IsInstanceOfType(c)) r.Add(c);
				if (one && r.Count > 0) break;
			}
			return r.ToArray();
		}
	}

	// Instantiate: a deep copy of a GameObject tree; references into the original point into the copy.
	static class Cloner {
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Dictionary<object, object> Run(GameObject src) {
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool prev = GameObject.s_building;
			GameObject.s_building = true;
			GameObject root;
			try { root = Make(src, null, map); } finally { GameObject.s_building = prev; }
			foreach (var kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component c && !(c is Transform)) {
					CopyFields(c, kv.Value, map);
					if (c is Behaviour b) ((Behaviour)kv.Value).m_enabled = b.m_enabled;
				}
			root.name = src.name + "(Clone)";
			root.transform.m_localPosition = src.transform.position;
			root.transform.m_localRotation = src.transform.rotation;
			if (!prev) { Live(root); if (root.activeInHierarchy) GameObject.Cascade(root, true, true); }
			return map;
		}
		static GameObject Make(GameObject s, Transform parent, Dictionary<object, object> map) {
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, m_active = s.m_active };
			Transform st = s.transform, gt = g.transform;
			map[s] = g; map[st] = gt;
			gt.m_localPosition = st.m_localPosition; gt.m_localRotation = st.m_localRotation; gt.m_localScale = st.m_localScale;
			if (parent != null) { gt.m_parent = parent; parent.m_children.Add(gt); }
			foreach (Component c in s.m_comps)
				if (!(c is Transform)) { var k = (Component)Activator.CreateInstance(c.GetType(), true); g.Attach(k); map[c] = k; }
			foreach (Transform ch in st.m_children) Make(ch.gameObject, gt, map);
			return g;
		}
		static void Live(GameObject g) {
			g.m_template = false;
			GameObject.s_live.Add(g);
			foreach (Transform ch in g.transform.m_children) Live(ch.gameObject);
		}
		static void CopyFields(object s, object d, Dictionary<object, object> map) {
			for (Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Copyable(f.FieldType)) f.SetValue(d, Map(f.GetValue(s), map));
		}
		// Copied: values, strings, engine objects (remapped), arrays and List<>, [Serializable] own classes; others keep the constructor's value.
		static bool Copyable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
			|| t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)
			|| t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true;
		static object Map(object v, Dictionary<object, object> map) {
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out object m)) return m;
			if (v is Object || !Copyable(v.GetType())) return v;
			if (v is Array a) {
				Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				map[v] = r;
				for (int i = 0; i < a.Length; i++) r.SetValue(Map(a.GetValue(i), map), i);
				return r;
			}
			if (v is IList l) {
				var r = (IList)Activator.CreateInstance(v.GetType());
				map[v] = r;
				foreach (object e in l) r.Add(Map(e, map));
				return r;
			}
			Type vt = v.GetType();
			object o = vt.GetConstructor(All & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null ? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
			map[v] = o;
			CopyFields(v, o, map);
			return o;
		}
	}
}
