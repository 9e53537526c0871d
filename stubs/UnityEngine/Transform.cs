// Stands in for the Unity engine: Transform (hierarchy; a child's world position is its parent's plus its own offset).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Imitates Transform with a parent and child list. Unlike Unity, world position only adds
	/// offsets, so parent rotation and scale never move a child, and lossyScale ignores rotation.
	/// </summary>
	public class Transform : Component, IEnumerable {
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition, m_localScale = Vector3.one;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Transform() {}

		public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
		public Vector3 position {
			get => m_parent == null ? m_localPosition : m_parent.position + m_localPosition;
			set => m_localPosition = m_parent == null ? value : value - m_parent.position;
		}
		public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
		public Quaternion rotation {
			get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
			set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}
		public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
		public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
		public void Rotate(float xAngle, float yAngle, float zAngle) => m_localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

		public Transform parent { get => m_parent; set => SetParent(value, true); }
		public Transform root => m_parent == null ? this : m_parent.root;
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, m_parent)) return;
			bool was = gameObject.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			m_parent?.m_children.Remove(this);
			m_parent = p;
			p?.m_children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			GameObject.Toggle(gameObject, was);
		}
		public void SetAsLastSibling() { if (m_parent != null) { m_parent.m_children.Remove(this); m_parent.m_children.Add(this); } }
		public int childCount => m_children.Count;
		public Transform GetChild(int index) => m_children[index];
		public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
		// "a/b": by name over the children, inactive ones too.
		public Transform Find(string name) {
			Transform t = this;
			foreach (string s in name.Split('/')) {
				t = t.m_children.Find(c => c.gameObject.name == s);
				if ((object)t == null) return null;
			}
			return t;
		}
	}
}
