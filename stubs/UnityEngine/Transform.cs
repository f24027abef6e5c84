// Stand-in for Unity's engine API (UnityEngine): Transform, the hierarchy (parent, children, sibling
// order, Find by path) and the position, rotation and scale of each object, locally and in the world
// (world values computed from the parents, as the engine does). On a placeholder, Find of a child
// that is not there makes a blank placeholder child (DESIGN.md, "Assets"), which holds one blank
// child "item" (the row template that a list's root holds as its first child).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_local_position = Vector3.zero;
		Quaternion m_local_rotation = Quaternion.identity;
		Vector3 m_local_scale = Vector3.one;

		internal Transform() { }

		// hierarchy

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_children.Count) throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
			return m_children[index];
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool world_position_stays)
		{
			if (parent == m_parent) return;
			for (Transform t = parent; t != null; t = t.m_parent)
			{
				if (t == this) { Debug.LogError("Can't set the parent of " + name + " to one of its children"); return; }
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool was_in_scene = gameObject.inScene;
			Detach();
			if (parent != null) AttachTo(parent);
			else
			{
				gameObject.m_in_scene = was_in_scene;
				if (was_in_scene) Engine.AddRoot(gameObject);
			}
			if (world_position_stays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = m_parent != null ? m_parent.lossyScale : Vector3.one;
				m_local_scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.RefreshActive(gameObject);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		/// Takes this root or child out of its parent's list (or out of the scene's roots).
		internal void Detach()
		{
			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
				m_parent = null;
			}
			else Engine.RemoveRoot(gameObject);
		}

		internal void AttachTo(Transform parent)
		{
			Engine.RemoveRoot(gameObject);
			m_parent = parent;
			parent.m_children.Add(this);
		}

		internal void CopyLocal(Transform from)
		{
			m_local_position = from.m_local_position;
			m_local_rotation = from.m_local_rotation;
			m_local_scale = from.m_local_scale;
		}

		public void DetachChildren()
		{
			foreach (Transform child in m_children.ToArray()) child.SetParent(null, true);
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent)
				if (t == parent) return true;
			return false;
		}

		public int GetSiblingIndex()
		{
			return m_parent != null ? m_parent.m_children.IndexOf(this) : Engine.RootIndex(gameObject);
		}

		public void SetSiblingIndex(int index)
		{
			if (m_parent == null) return;
			List<Transform> list = m_parent.m_children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		/// A descendant by name or path "a/b" ("" and "." stay here, ".." goes up).
		public Transform Find(string name)
		{
			return FindChildPath(name, gameObject.m_placeholder);
		}

		internal Transform FindChildPath(string path, bool make_placeholders)
		{
			if (path == null) return null;
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0 || part == ".") continue;
				if (part == "..") { t = t.m_parent; if (t == null) return null; continue; }
				Transform next = null;
				foreach (Transform child in t.m_children)
				{
					if (child.name == part && !child.gameObject.m_destroyed) { next = child; break; }
				}
				if (next == null)
				{
					if (!make_placeholders || !t.gameObject.m_placeholder) return null;
					GameObject go = GameObject.CreateAsset(part, true);
					go.layer = t.gameObject.layer;
					go.transform.AttachTo(t);
					// Its first child, as a list root's prefab holds its row template there.
					GameObject.CreateAsset("item", true).transform.AttachTo(go.transform);
					Engine.RefreshActive(go);
					next = go.transform;
				}
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		// local values

		public Vector3 localPosition
		{
			get { return m_local_position; }
			set { m_local_position = value; }
		}
		public Quaternion localRotation
		{
			get { return m_local_rotation; }
			set { m_local_rotation = value; }
		}
		public Vector3 localScale
		{
			get { return m_local_scale; }
			set { m_local_scale = value; }
		}
		public Vector3 localEulerAngles
		{
			get { return m_local_rotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		// world values

		public Vector3 position
		{
			get { return m_parent != null ? m_parent.TransformPoint(m_local_position) : m_local_position; }
			set { localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return m_parent != null ? m_parent.rotation * m_local_rotation : m_local_rotation; }
			set { localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value; }
		}
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		/// The world scale, as the product of the local scales (rotations between them left aside).
		public Vector3 lossyScale
		{
			get { return m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_local_scale) : m_local_scale; }
		}

		/// A point from this object's space to the world.
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = m_local_rotation * Vector3.Scale(m_local_scale, point) + m_local_position;
			return m_parent != null ? m_parent.TransformPoint(p) : p;
		}

		/// A point from the world to this object's space.
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = m_parent != null ? m_parent.InverseTransformPoint(point) : point;
			p = Quaternion.Inverse(m_local_rotation) * (p - m_local_position);
			return new Vector3(Div(p.x, m_local_scale.x), Div(p.y, m_local_scale.y), Div(p.z, m_local_scale.z));
		}
	}
}
