// Stand-in for Unity's engine API (UnityEngine): GameObject and Component. A GameObject carries its
// Transform and components, is active or not, and lives in the one scene (or outside it, as a loaded
// prefab does). A placeholder GameObject (a prefab that the project does not ship) adds a component
// it lacks when asked for one with GetComponent, as DESIGN.md describes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		readonly Transform m_transform;
		internal bool m_active_self = true;
		/// For a root object: whether it is in the scene (a loaded prefab is not).
		internal bool m_in_scene = true;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_game_object = this;
			m_components.Add(m_transform);
			Engine.AddRoot(this);
		}
		/// A GameObject outside the scene (a loaded prefab asset).
		internal static GameObject CreateAsset(string name, bool placeholder)
		{
			GameObject go = new GameObject(name);
			Engine.RemoveRoot(go);
			go.m_in_scene = false;
			go.m_placeholder = placeholder;
			return go;
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept as the layer in this stub; Unity accepts only 0 to 31 and logs an error
		/// for other values.
		/// </summary>
		public int layer { get; set; }
		public string tag
		{
			get { return m_tag; }
			// Any string is accepted in this stub, and null or empty becomes Untagged; Unity
			// throws for a tag that is not defined in the project.
			set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}
		public bool CompareTag(string tag) { return m_tag == tag; }

		internal bool inScene
		{
			get
			{
				Transform t = m_transform;
				while (t.m_parent != null) t = t.m_parent;
				return t.gameObject.m_in_scene;
			}
		}

		public bool activeSelf { get { return m_active_self; } }
		public bool activeInHierarchy { get { return activeChain && inScene; } }

		/// Whether this object and its parents are active (queries on a loaded prefab use this).
		internal bool activeChain
		{
			get
			{
				if (m_destroyed) return false;
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.gameObject.m_active_self) return false;
				return true;
			}
		}

		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active
		{
			get { return m_active_self; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_destroyed || m_active_self == value) return;
			m_active_self = value;
			Engine.RefreshActive(this);
		}

		// components

		public Component AddComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			// This stub never refuses a second component of a type marked
			// DisallowMultipleComponent, which Unity refuses.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (required != null && GetComponentNoPlaceholder(required) == null) AddComponent(required);
			}
			Component c = Engine.CreateComponent(type, this);
			m_components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component GetComponentNoPlaceholder(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}

		/// Set by Engine.KeepComponents: the placeholder's components are all it carries.
		internal bool m_components_kept;

		/// On a placeholder, a component it lacks is added (when the type can be added at all). A box
		/// collider added so spans the screen: a scroll view reads its panel's box as the area that
		/// shows rows, and a blank window's panel has the whole screen.
		internal Component GetOrAddOnPlaceholder(Type type)
		{
			Component c = GetComponentNoPlaceholder(type);
			if (c == null && m_placeholder && !m_components_kept && !m_destroyed && Engine.CanAddToPlaceholder(type))
			{
				c = AddComponent(type);
				if (c is BoxCollider box) box.size = new Vector3(Screen.width, Screen.height, 1f);
			}
			return c;
		}

		public Component GetComponent(Type type) { return GetOrAddOnPlaceholder(type); }
		public T GetComponent<T>() { return (T)(object)GetOrAddOnPlaceholder(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (c.GetType().Name == type && !c.m_destroyed) return c;
			if (m_placeholder)
			{
				Type t = Engine.FindComponentType(type);
				if (t != null) return GetOrAddOnPlaceholder(t);
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) list.Add(c);
			return list.ToArray();
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in m_components) if (c is T t && !c.m_destroyed) list.Add(t);
			return list.ToArray();
		}

		/// On a placeholder, one it lacks is added to the object itself, unless a prefab file gives
		/// the object components: then what is under it is what the file and the code put there (a
		/// map tile's search for a pending load finds none).
		public T GetComponentInChildren<T>(bool include_inactive)
		{
			Component c = FindInChildren(m_transform, typeof(T), include_inactive);
			if (c == null && m_placeholder && !m_components.Exists(x => x.m_in_prefab_file) && Engine.CanAddToPlaceholder(typeof(T))) c = GetOrAddOnPlaceholder(typeof(T));
			return (T)(object)c;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		static Component FindInChildren(Transform t, Type type, bool include_inactive)
		{
			if (!include_inactive && !t.gameObject.activeChain) return null;
			Component c = t.gameObject.GetComponentNoPlaceholder(type);
			if (c != null) return c;
			foreach (Transform child in t.m_children)
			{
				c = FindInChildren(child, type, include_inactive);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool include_inactive)
		{
			var list = new List<Component>();
			CollectInChildren(m_transform, typeof(T), include_inactive, list);
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++) result[i] = (T)(object)list[i];
			return result;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		internal static void CollectInChildren(Transform t, Type type, bool include_inactive, List<Component> list)
		{
			if (!include_inactive && !t.gameObject.activeChain) return;
			foreach (Component c in t.gameObject.m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) list.Add(c);
			foreach (Transform child in t.m_children.ToArray()) CollectInChildren(child, type, include_inactive, list);
		}

		Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.gameObject.activeChain) continue;
				Component c = t.gameObject.GetComponentNoPlaceholder(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public T[] GetComponentsInParent<T>(bool include_inactive)
		{
			var list = new List<T>();
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!include_inactive && !t.gameObject.activeChain) continue;
				foreach (Component c in t.gameObject.m_components) if (c is T x && !c.m_destroyed) list.Add(x);
			}
			return list.ToArray();
		}

		// messages

		public void SendMessage(string method_name, object value, SendMessageOptions options) { Engine.SendMessage(this, method_name, value, true, options); }
		public void SendMessage(string method_name, object value) { SendMessage(method_name, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method_name) { Engine.SendMessage(this, method_name, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method_name, SendMessageOptions options) { Engine.SendMessage(this, method_name, null, false, options); }

		public void BroadcastMessage(string method_name, object parameter, SendMessageOptions options) { Engine.BroadcastMessage(this, method_name, parameter, true, options); }
		public void BroadcastMessage(string method_name, object parameter) { BroadcastMessage(method_name, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method_name) { Engine.BroadcastMessage(this, method_name, null, false, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method_name, SendMessageOptions options) { Engine.BroadcastMessage(this, method_name, null, false, options); }

		public void SendMessageUpwards(string method_name, object value, SendMessageOptions options) { Engine.SendMessageUpwards(this, method_name, value, true, options); }
		public void SendMessageUpwards(string method_name, object value) { SendMessageUpwards(method_name, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string method_name) { Engine.SendMessageUpwards(this, method_name, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string method_name, SendMessageOptions options) { Engine.SendMessageUpwards(this, method_name, null, false, options); }

		// finding objects in the scene

		/// An active object by name, or by path "a/b" ("/a/b" starts at a root).
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool from_root = name.StartsWith("/", StringComparison.Ordinal);
			string path = from_root ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (GameObject root in Engine.SceneRoots())
			{
				GameObject found = FindFrom(root.transform, first, rest, !from_root);
				if (found != null) return found;
			}
			return null;
		}

		static GameObject FindFrom(Transform t, string first, string rest, bool deep)
		{
			if (!t.gameObject.activeInHierarchy) return null;
			if (t.name == first)
			{
				if (rest == null) return t.gameObject;
				Transform r = t.FindChildPath(rest, false);
				if (r != null && r.gameObject.activeInHierarchy) return r.gameObject;
			}
			if (!deep) return null;
			foreach (Transform child in t.m_children)
			{
				GameObject found = FindFrom(child, first, rest, true);
				if (found != null) return found;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array here, and null from
			// FindGameObjectWithTag, unlike Unity, which throws.
			var list = new List<GameObject>();
			foreach (GameObject root in Engine.SceneRoots())
				foreach (Transform t in root.transform.GetComponentsInChildren<Transform>(false))
					if (t.gameObject.m_tag == tag) list.Add(t.gameObject);
			return list.ToArray();
		}

		/// Copies the hierarchy under source (components made but not yet awake), filling map
		/// with each original object and its copy.
		internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = CreateAsset(source.name, source.m_placeholder);
			map[source] = go;
			map[source.m_transform] = go.m_transform;
			go.m_tag = source.m_tag;
			go.layer = source.layer;
			go.m_active_self = source.m_active_self;
			go.m_transform.CopyLocal(source.m_transform);
			foreach (Component c in source.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component copy = Engine.CreateComponent(c.GetType(), go);
				if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
				copy.m_in_prefab_file = c.m_in_prefab_file;
				go.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.m_transform.m_children)
			{
				GameObject cc = CloneHierarchy(child.gameObject, map);
				cc.m_transform.AttachTo(go.m_transform);
			}
			return go;
		}

		/// Puts a detached object into the scene as a root.
		internal void MakeSceneRoot()
		{
			m_in_scene = true;
			Engine.AddRoot(this);
		}
	}

	public class Component : Object
	{
		internal GameObject m_game_object;
		/// Given by a prefab file of the project (PrefabFile), not made on demand.
		internal bool m_in_prefab_file;

		public GameObject gameObject { get { return m_game_object; } }
		public Transform transform { get { return m_game_object != null ? m_game_object.transform : null; } }

		public override string name
		{
			get { return m_game_object != null ? m_game_object.name : base.name; }
			set { if (m_game_object != null) m_game_object.name = value; else base.name = value; }
		}

		public Component GetComponent(Type type) { return m_game_object.GetComponent(type); }
		public T GetComponent<T>() { return m_game_object.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_game_object.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_game_object.GetComponents(type); }
		public T[] GetComponents<T>() { return m_game_object.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_game_object.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool include_inactive) { return m_game_object.GetComponentInChildren<T>(include_inactive); }
		public T[] GetComponentsInChildren<T>() { return m_game_object.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool include_inactive) { return m_game_object.GetComponentsInChildren<T>(include_inactive); }
		public T GetComponentInParent<T>() { return m_game_object.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool include_inactive) { return m_game_object.GetComponentsInParent<T>(include_inactive); }

		public void SendMessage(string method_name, object value, SendMessageOptions options) { m_game_object.SendMessage(method_name, value, options); }
		public void SendMessage(string method_name, object value) { m_game_object.SendMessage(method_name, value); }
		public void SendMessage(string method_name) { m_game_object.SendMessage(method_name); }
		public void SendMessage(string method_name, SendMessageOptions options) { m_game_object.SendMessage(method_name, options); }
		public void BroadcastMessage(string method_name, object parameter, SendMessageOptions options) { m_game_object.BroadcastMessage(method_name, parameter, options); }
		public void BroadcastMessage(string method_name, object parameter) { m_game_object.BroadcastMessage(method_name, parameter); }
		public void BroadcastMessage(string method_name) { m_game_object.BroadcastMessage(method_name); }
		public void BroadcastMessage(string method_name, SendMessageOptions options) { m_game_object.BroadcastMessage(method_name, options); }
		public void SendMessageUpwards(string method_name, object value, SendMessageOptions options) { m_game_object.SendMessageUpwards(method_name, value, options); }
		public void SendMessageUpwards(string method_name, object value) { m_game_object.SendMessageUpwards(method_name, value); }
		public void SendMessageUpwards(string method_name) { m_game_object.SendMessageUpwards(method_name); }
		public void SendMessageUpwards(string method_name, SendMessageOptions options) { m_game_object.SendMessageUpwards(method_name, options); }
	}
}
