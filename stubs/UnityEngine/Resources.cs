// Stands in for the Unity engine: Resources (text assets, prefab views, blank placeholders), asset bundles and caching.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine {
	/// <summary>
	/// Imitates Resources from files on disk: prefabs come from a text view format, text assets
	/// from .json, .txt or .xml, and other types as blank objects.
	/// </summary>
	public sealed class Resources {
		internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type systemTypeInstance) {
			Type type = systemTypeInstance ?? typeof(Object);
			string key = path + "|" + type.FullName;
			if (s_cache.TryGetValue(key, out Object hit) && hit) return hit;
			Object o = LoadNew(path, type);
			if (o != null) s_cache[key] = o;
			return o;
		}
		static Object LoadNew(string path, Type type) {
			string file = Path.Combine(EngineHost.ResourcesPath, path);
			bool wantGo = type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type);
			if (wantGo && File.Exists(file + ".prefab")) {
				GameObject go = PrefabView.Build(file + ".prefab", path);
				return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".json", ".txt", ".xml" })
					if (File.Exists(file + ext)) return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
			if (wantGo || type == typeof(TextAsset) || type.IsAbstract) return null;
			// Unity gives null for a missing asset, while here any concrete type other than
			// GameObject, components and TextAsset gets a new blank object named after the path.
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = Path.GetFileName(path);
			return o;
		}
		/// <summary>
		/// Unlike Unity's ResourceRequest, the load finishes synchronously before the request is
		/// returned.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type) };
		/// <summary>
		/// Unlike Unity, this unloads nothing.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	// A prefab view: "path : Comp1, Comp2" lines ('.' the root, '-' inactive) and "path@member = value" lines; '#' comments.
	static class PrefabView {
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		internal static GameObject Build(string file, string path) {
			bool prev = GameObject.s_building;
			GameObject.s_building = true;
			try {
				var root = new GameObject(Path.GetFileName(path));
				var sets = new List<(string path, string member, string value)>();
				foreach (string raw in File.ReadAllLines(file)) {
					string line = Regex.Replace(raw, @"(^|\s)#(\s.*)?$", "").Trim();
					if (line.Length == 0) continue;
					int at = line.IndexOf('@'), eq = line.IndexOf('=');
					if (at >= 0 && eq > at) { sets.Add((line.Substring(0, at).Trim(), line.Substring(at + 1, eq - at - 1).Trim(), line.Substring(eq + 1).Trim())); continue; }
					int colon = line.IndexOf(':');
					string p = (colon < 0 ? line : line.Substring(0, colon)).Trim();
					bool off = p.StartsWith("-");
					GameObject go = Node(root, off ? p.Substring(1).Trim() : p, true);
					if (off) go.m_active = false;
					if (colon >= 0)
						foreach (string part in line.Substring(colon + 1).Split(',')) {
							string tn = part.Trim();
							Type t = tn.Length == 0 || tn == "Transform" ? null : TypeByName(tn);
							if (t == null) { if (tn.Length > 0 && tn != "Transform") Debug.LogError(file + ": unknown component " + tn); }
							else if (!go.m_comps.Exists(c => c.GetType() == t)) go.AddComponent(t);
						}
				}
				foreach (var s in sets) {
					GameObject go = Node(root, s.path, false);
					if (go == null || !Set(go, s.member, s.value, root)) Debug.LogError(file + ": cannot set " + s.path + "@" + s.member);
				}
				return root;
			} finally { GameObject.s_building = prev; }
		}
		static GameObject Node(GameObject root, string path, bool create) {
			Transform t = root.transform;
			if (path.StartsWith("./")) path = path.Substring(2);
			if (path == "." || path == "") return root;
			foreach (string seg in path.Split('/')) {
				Transform next = t.Find(seg);
				if ((object)next == null) {
					if (!create) return null;
					next = new GameObject(seg).transform;
					next.SetParent(t, false);
				}
				t = next;
			}
			return t.gameObject;
		}
		static Type TypeByName(string name) {
			if (s_types.TryGetValue(name, out Type hit)) return hit;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) return s_types[name] = t;
			}
			return null;
		}
		// The first component on the object that has the field or settable property; "a.b" sets b in the serialized object a.
		static bool Set(GameObject go, string member, string value, GameObject root) {
			foreach (Component c in go.m_comps)
				if (Set(c, member, value, root)) return true;
			return false;
		}
		static bool Set(object target, string member, string value, GameObject root) {
			int dot = member.IndexOf('.');
			string name = dot < 0 ? member : member.Substring(0, dot);
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t == typeof(Object) ? null : t.GetField(name, All);	// not Object's own name field, so a view's m_name reaches the script
				if (f != null && dot >= 0) {
					object inner = f.GetValue(target) ?? Activator.CreateInstance(f.FieldType, true);
					f.SetValue(target, inner);
					return Set(inner, member.Substring(dot + 1), value, root);
				}
				if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return true; }
				PropertyInfo p = t.GetProperty(name, All);
				if (p != null && p.CanWrite && dot < 0) { p.SetValue(target, Convert(value, p.PropertyType, root)); return true; }
			}
			return false;
		}
		static object Convert(string v, Type t, GameObject root) {
			if (t == typeof(string)) return v.Replace("\\n", "\n");
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) {
				GameObject g = Node(root, v, false);
				Object o = g == null ? null : t == typeof(GameObject) ? g : g.GetComponent(t);
				if (o == null) Debug.LogError(root.name + ": no " + t.Name + " at " + v);
				return o;
			}
			if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(v, t);
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				string[] parts = v.Length == 0 ? new string[0] : v.Split(',');
				Array arr = Array.CreateInstance(et, parts.Length);
				for (int i = 0; i < parts.Length; i++) arr.SetValue(Convert(parts[i].Trim(), et, root), i);
				return t.IsArray ? arr : Activator.CreateInstance(t, arr);
			}
			if (t.IsEnum) return Enum.Parse(t, v, true);
			if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Quaternion) || t == typeof(AnimationCurve)) {
				float[] n = Array.ConvertAll(v.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
				float At(int i, float d) => i < n.Length ? n[i] : d;
				if (t == typeof(Vector2)) return new Vector2(n[0], At(1, 0));
				if (t == typeof(Vector3)) return new Vector3(n[0], At(1, 0), At(2, 0));
				if (t == typeof(Color)) return new Color(n[0], At(1, 0), At(2, 0), At(3, 1));
				if (t == typeof(Quaternion)) return Quaternion.Euler(n[0], At(1, 0), At(2, 0));
				var keys = new Keyframe[n.Length / 2];
				for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(n[2 * i], n[2 * i + 1]);
				return new AnimationCurve(keys);
			}
			ConstructorInfo named = t.GetConstructor(new[] { typeof(string) });	// a plug-in's own type made from its text, such as a wired handler
			if (named != null) return named.Invoke(new object[] { v });
			return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
		}
	}

	public class TextAsset : Object {
		readonly string m_text;
		public TextAsset() : this("") {}
		public TextAsset(string text) { m_text = text; }
		public string text => m_text;
		/// <summary>
		/// Unity gives the asset file's raw bytes, while here it is the UTF-8 encoding of the
		/// stored text.
		/// </summary>
		public byte[] bytes => Encoding.UTF8.GetBytes(m_text);
	}
	public class ScriptableObject : Object {
		public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}
	/// <summary>
	/// Unity's length is read-only and comes from the clip, while here it is settable and starts at
	/// zero.
	/// </summary>
	public sealed class AudioClip : Object { public float length { get; set; } }
	public class Texture : Object {}
	/// <summary>
	/// Unity gives null for an unknown shader name, while here any name yields a new Shader.
	/// </summary>
	public sealed class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
	public class Material : Object {
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Material() { shader = Shader.Find("Standard"); }
		public Material(Material source) { shader = source.shader; name = source.name; m_props = new Dictionary<string, object>(source.m_props); }
		internal override Object Copy() => new Material(this);
		public Shader shader { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		T Get<T>(string key, T d) => m_props.TryGetValue(key, out object v) ? (T)v : d;
		public void SetColor(string propertyName, Color color) => m_props[propertyName] = color;
		public Color GetColor(string propertyName) => Get(propertyName, Color.white);
		public void SetFloat(string propertyName, float value) => m_props[propertyName] = value;
		public float GetFloat(string propertyName) => Get(propertyName, 0f);
		public void SetTextureOffset(string propertyName, Vector2 offset) => m_props[propertyName + ".offset"] = offset;
		public Vector2 GetTextureOffset(string propertyName) => Get(propertyName + ".offset", Vector2.zero);
	}

	public sealed class AssetBundle : Object {
		public void Unload(bool unloadAllLoadedObjects) => m_destroyed = true;
		/// <summary>
		/// Unlike Unity, a bundle here holds nothing: Contains is always false and LoadAsset always
		/// gives null.
		/// </summary>
		public bool Contains(string name) => false;
		public Object LoadAsset(string name, Type type) => null;
		public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest();
	}
	/// <summary>
	/// Always ready, and CleanCache clears nothing.
	/// </summary>
	public sealed class Caching { public static bool ready => true; public static bool CleanCache() => true; }
}
