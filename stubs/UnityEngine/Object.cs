// Stand-in for Unity's engine API (UnityEngine): Object, the base of every engine object, with
// Unity's null semantics (a destroyed object compares equal to null and is false as a bool),
// Destroy at the end of the frame, DestroyImmediate, Instantiate (clone of a GameObject with its
// children and components) and FindObjectOfType(s).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_next_id;

		internal bool m_destroyed;
		/// A blank stand-in for an asset (prefab, child, image...) that the project does not ship.
		internal bool m_placeholder;
		string m_name = "";
		int m_instance_id = --s_next_id;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value ?? ""; }
		}


		public int GetInstanceID() { return m_instance_id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}
		public override int GetHashCode() { return m_instance_id; }
		public override string ToString() { return m_name + " (" + GetType().FullName + ")"; }

		/// Destroys the object at the end of the current frame (or after t seconds).
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, t);
		}
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		public static void DestroyImmediate(Object obj, bool allow_destroying_assets)
		{
			if (IsNull(obj)) return;
			Engine.DestroyNow(obj);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// There is only one scene here, so nothing is ever unloaded with it.
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiate_in_world_space) { return Clone(original, parent, instantiate_in_world_space, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, false, new Tuple<Vector3, Quaternion>(position, rotation)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, false, new Tuple<Vector3, Quaternion>(position, rotation)); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }
		public static T Instantiate<T>(T original, Transform parent, bool world_position_stays) where T : Object { return (T)Clone(original, parent, world_position_stays, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, false, new Tuple<Vector3, Quaternion>(position, rotation)); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, false, new Tuple<Vector3, Quaternion>(position, rotation)); }

		static Object Clone(Object original, Transform parent, bool world_space, Tuple<Vector3, Quaternion> pose)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			Component component = original as Component;
			if (component != null) source = component.gameObject;
			if (source == null)
			{
				// an asset (texture, text...): a shallow copy under the clone's name
				Object copy = (Object)original.MemberwiseClone();
				copy.m_destroyed = false;
				copy.m_instance_id = --s_next_id;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = GameObject.CloneHierarchy(source, map);
			foreach (var pair in map) if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			clone.name = source.name + "(Clone)";
			Transform t = clone.transform;
			Transform st = source.transform;
			if (parent == null || world_space)
			{
				// a new root, or a child keeping its place in the world: the original's place
				t.position = pose != null ? pose.Item1 : st.position;
				t.rotation = pose != null ? pose.Item2 : st.rotation;
				if (parent != null) t.localScale = st.lossyScale;
			}
			if (parent != null)
			{
				t.SetParent(parent, world_space);
				if (!world_space && pose != null) { t.position = pose.Item1; t.rotation = pose.Item2; }
			}
			else clone.MakeSceneRoot();
			Engine.RefreshActive(clone);
			return component != null ? map[component] : clone;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_copy_fields = new Dictionary<Type, FieldInfo[]>();

		/// The fields Unity would serialize (public or [SerializeField] ones of a type it can store; every
		/// field of the engine's own components), copied shallowly; arrays and lists get a copy of their
		/// own. References to objects inside the cloned hierarchy point at their clones, as Unity does.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in FieldsToCopy(from.GetType()))
			{
				object v = f.GetValue(from);
				if (v is Array array)
				{
					Array copy = (Array)array.Clone();
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
					v = copy;
				}
				else if (v is System.Collections.IList list && v.GetType().IsGenericType)
				{
					var copy = (System.Collections.IList)Activator.CreateInstance(v.GetType());
					foreach (object item in list) copy.Add(Remap(item, map));
					v = copy;
				}
				else v = Remap(v, map);
				f.SetValue(to, v);
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			return !ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped) ? mapped : v;
		}

		internal static FieldInfo[] FieldsToCopy(Type type)
		{
			lock (s_copy_fields)
			{
				if (s_copy_fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
				{
					bool engine_type = t.Assembly == typeof(Object).Assembly && (t.Namespace ?? "").StartsWith("UnityEngine", StringComparison.Ordinal);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || f.IsNotSerialized) continue;
						if (engine_type || (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType)) list.Add(f);
					}
				}
				fields = list.ToArray();
				s_copy_fields[type] = fields;
				return fields;
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType || (t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal)) return false;
			return t.IsSerializable || t.IsValueType && (t.Namespace ?? "").StartsWith("UnityEngine", StringComparison.Ordinal);
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Component c in Engine.ActiveComponents(type)) return c;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.ActiveComponents(type).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Component> found = Engine.ActiveComponents(typeof(T));
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++) result[i] = (T)(Object)found[i];
			return result;
		}
	}
}
