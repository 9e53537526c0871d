// Stands in for the Unity engine: coroutines, their yield instructions and the async operations they wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Coroutine {
		internal static readonly List<Coroutine> s_all = new List<Coroutine>();
		readonly MonoBehaviour m_owner;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		Func<bool> m_wait;
		internal bool m_done;
		Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_stack.Push(routine); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy) {
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			s_all.Add(c);
			c.Advance();
			return c;
		}
		internal static void StopAll(MonoBehaviour owner) { foreach (Coroutine c in s_all) if (c.m_owner == (object)owner) c.m_done = true; }
		internal static void Pump() {
			foreach (Coroutine c in s_all.ToArray()) c.Advance();
			s_all.RemoveAll(c => c.m_done);
		}
		// Runs to the next yield; a nested IEnumerator runs inside, the others are waited for.
		void Advance() {
			while (true) {
				if (m_done || !m_owner || !m_owner.gameObject.activeInHierarchy) { m_done = true; return; }
				if (m_wait != null) { if (!m_wait()) return; m_wait = null; }
				IEnumerator top = m_stack.Peek();
				object y;
				try {
					if (!top.MoveNext()) { m_stack.Pop(); if (m_stack.Count == 0) { m_done = true; return; } continue; }
					y = top.Current;
				} catch (Exception e) { Debug.LogException(e); m_done = true; return; }
				switch (y) {
					case IEnumerator e: m_stack.Push(e); continue;
					case Coroutine c: m_wait = () => c.m_done; break;
					case WaitForSeconds w: double t = Time.s_time + w.m_seconds; m_wait = () => Time.s_time >= t - 1e-6; break;
					case AsyncOperation a: m_wait = () => a.isDone; break;
					case WWW www: m_wait = () => www.isDone; break;
				}
				return;
			}
		}
	}
	public sealed class WaitForSeconds {
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public class AsyncOperation {
		internal bool m_done = true;
		public bool isDone => m_done;
		/// <summary>
		/// Progress is only 0 or 1 here, unlike Unity, which reports values in between while an
		/// operation runs.
		/// </summary>
		public float progress => m_done ? 1 : 0;
	}
	public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }
	public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }
}
