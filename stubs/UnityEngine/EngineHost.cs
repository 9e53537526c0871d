// Stands in for the Unity engine: the player loop the host drives, scenes, Application, Time, Input, Screen and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class EngineHost {
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static string s_pendingLevel;
		static AsyncOperation s_pendingOp;
		static bool s_inFrame;
		internal static bool s_loading;   // a scene builder runs: its scripts wake together when it is done
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string DataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
		public static bool QuitRequested;

		public static void RegisterScene(string name, Action build) => s_scenes[name] = build;
		public static List<GameObject> RootObjects() => GameObject.s_live.FindAll(g => g.transform.m_parent == null);
		public static void PressKey(KeyCode key) => Input.s_next.Add(key);
		// Frames keep pace with the wall clock, so that replies of servers on other threads arrive in game time.
		public static void Run(float seconds) {
			var clock = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 1; i <= (int)Math.Round(seconds * 60); i++) {
				Step();
				int ahead = i * 1000 / 60 - (int)clock.ElapsedMilliseconds;
				if (ahead > 0) System.Threading.Thread.Sleep(ahead);
			}
		}

		public static void Step() {
			s_inFrame = true;
			Input.s_now = Input.s_next;
			Input.s_next = new HashSet<KeyCode>();
			Time.s_time += Time.deltaTime;
			Time.frameCount++;
			Time.realtimeSinceStartup = Time.frameCount / 60f;
			Each(mb => { if (!mb.m_started) { mb.m_started = true; mb.Call("OnApplicationPause", false); mb.Call("Start"); } });
			Each(mb => { if (mb.m_started) mb.Call("Update"); });
			Coroutine.Pump();
			Each(mb => { if (mb.m_started) mb.Call("LateUpdate"); });
			Triggers2D.Step();
			WWW.Pump();
			Object.Reap();
			s_inFrame = false;
			if (s_pendingLevel != null) { string n = s_pendingLevel; s_pendingLevel = null; Load(n); }
			Input.s_now.Clear();
		}
		// Enabled scripts on objects active in the hierarchy, in creation order.
		internal static void Each(Action<MonoBehaviour> f) {
			foreach (GameObject go in GameObject.s_live.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_comps.ToArray())
						if (c is MonoBehaviour mb && mb.m_enabled && !mb.m_destroyed && go.activeInHierarchy) f(mb);
		}

		// Inside a frame (or a scene build) the load happens at the frame's end, as in Unity.
		internal static AsyncOperation LoadLevel(string name) {
			var op = new AsyncOperation { m_done = false };
			if (s_inFrame || s_loading) { s_pendingLevel = name; s_pendingOp = op; } else { s_pendingOp = op; Load(name); }
			return op;
		}
		static void Load(string name) {
			if (!s_scenes.TryGetValue(name, out Action build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
			AsyncOperation op = s_pendingOp;
			s_pendingOp = null;
			foreach (GameObject go in RootObjects()) if (!go.m_keep) go.Kill();
			Application.loadedLevelName = name;
			s_loading = true;
			try { build(); } finally { s_loading = false; }
			foreach (GameObject go in RootObjects()) if (go.activeInHierarchy) GameObject.Cascade(go, true, true);
			if (op != null) op.m_done = true;
		}

		public static void Reset() {
			foreach (GameObject go in GameObject.s_live) { go.m_destroyed = true; foreach (Component c in go.m_comps) c.m_destroyed = true; }
			GameObject.s_live.Clear();
			s_scenes.Clear();
			Coroutine.s_all.Clear();
			Object.s_doomed.Clear();
			Resources.s_cache.Clear();
			WWW.s_pending.Clear();
			Triggers2D.s_pairs.Clear();
			PlayerPrefs.s_map = null;
			Input.s_next.Clear();
			Input.s_now.Clear();
			Time.s_time = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Time.realtimeSinceStartup = 0;
			QuitRequested = false;
			s_pendingLevel = null;
			s_pendingOp = null;
			s_inFrame = s_loading = false;
			Application.loadedLevelName = "";
		}
	}

	public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
	public enum KeyCode { None = 0, Escape = 27 }

	public sealed class Application {
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// The value is stored but ignored, since Run paces frames at a fixed 60 per second, unlike
		/// Unity, where it sets the frame rate the player aims for.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always reports a local network, unlike Unity, which reports the device's real
		/// connection.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void Quit() {
			EngineHost.QuitRequested = true;
			EngineHost.Each(mb => mb.Call("OnApplicationQuit"));
		}
		public static AsyncOperation LoadLevelAsync(string name) => EngineHost.LoadLevel(name);
		public static void LoadLevel(string name) => EngineHost.LoadLevel(name);
	}

	// A fixed 1/60 s frame; realtimeSinceStartup counts frames unscaled.
	public sealed class Time {
		internal static double s_time;
		/// <summary>
		/// Fixed at one sixtieth of a second times timeScale, unlike Unity, which measures the last
		/// frame's length.
		/// </summary>
		public static float deltaTime => timeScale / 60f;
		public static float time => (float)s_time;
		public static float timeScale { get; set; } = 1;
		/// <summary>
		/// Counts frames at 60 per second rather than wall-clock time, so frame 90 reads 1.5
		/// seconds however long it took, unlike Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public sealed class Input {
		internal static HashSet<KeyCode> s_next = new HashSet<KeyCode>(), s_now = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => s_now.Contains(key);
		/// <summary>
		/// Always zero here, unlike Unity, which tracks the pointer.
		/// </summary>
		public static Vector3 mousePosition => Vector3.zero;
	}

	/// <summary>
	/// A fixed 1280 by 720, unlike Unity, which reports the real display.
	/// </summary>
	public sealed class Screen { public static int width => 1280; public static int height => 720; }

	public sealed class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
		public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
	}
}
