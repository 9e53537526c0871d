// Stands in for the Unity engine: 2D colliders and bodies (box overlap triggers each frame) and a 3D raycast that hits nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Imitates 2D colliders and bodies. Unlike Unity, no body moves or feels gravity; the stub
	/// only finds trigger overlaps, as axis-aligned boxes.
	/// </summary>
	public class Collider2D : Behaviour {
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Rigidbody2D attachedRigidbody {
			get { for (Transform t = transform; t != null; t = t.m_parent) { var r = t.GetComponent<Rigidbody2D>(); if (r != null) return r; } return null; }
		}
		internal virtual Vector2 Half => Vector2.zero;
		/// <summary>
		/// Unlike Unity, the box ignores the transform's rotation.
		/// </summary>
		internal (Vector2 min, Vector2 max) Box {
			get {
				Vector3 s = transform.lossyScale, p = transform.position;
				var c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
				var h = new Vector2(Math.Abs(Half.x * s.x), Math.Abs(Half.y * s.y));
				return (c - h, c + h);
			}
		}
	}
	public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; internal override Vector2 Half => size * 0.5f; }
	/// <summary>
	/// Unity tests a true circle, while here the circle counts as its bounding square, so corner
	/// overlaps register.
	/// </summary>
	public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; internal override Vector2 Half => new Vector2(radius, radius); }
	public enum RigidbodyConstraints2D { None = 0, FreezeRotation = 4 }
	public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }
	public sealed class Rigidbody2D : Component {
		public float gravityScale { get; set; } = 1;
		public bool fixedAngle { get; set; }
		public RigidbodyConstraints2D constraints { get; set; }
		public CollisionDetectionMode2D collisionDetectionMode { get; set; }
	}

	// Pairs of enabled colliders on active objects, one a trigger, at least one with a body, whose boxes overlap.
	static class Triggers2D {
		internal static HashSet<(Collider2D, Collider2D)> s_pairs = new HashSet<(Collider2D, Collider2D)>();
		internal static void Step() {
			var cols = new List<Collider2D>();
			foreach (GameObject go in GameObject.s_live)
				if (go.activeInHierarchy) foreach (Component c in go.m_comps) if (c is Collider2D col && col.m_enabled) cols.Add(col);
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++) {
					Collider2D a = cols[i], b = cols[j];
					if (a.gameObject == b.gameObject || !a.isTrigger && !b.isTrigger) continue;
					Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null || ReferenceEquals(ra, rb)) continue;
					var (amin, amax) = a.Box;
					var (bmin, bmax) = b.Box;
					if (amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y) now.Add((a, b));
				}
			var old = s_pairs;
			s_pairs = now;
			foreach (var p in now) Send(p, old.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (var p in old) if (!now.Contains(p)) Send(p, "OnTriggerExit2D");
		}
		static void Send((Collider2D a, Collider2D b) p, string msg) {
			if (!p.a || !p.b) return;
			Tell(p.a, p.b, msg);
			Tell(p.b, p.a, msg);
		}
		static void Tell(Collider2D self, Collider2D other, string msg) {
			foreach (Component c in self.gameObject.m_comps.ToArray()) if (c is MonoBehaviour mb && !mb.m_destroyed) mb.Call(msg, other);
		}
	}

	public class Physics {
		/// <summary>
		/// Unity casts against 3D colliders, while this stub never hits and returns a default hit.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
	}
}
