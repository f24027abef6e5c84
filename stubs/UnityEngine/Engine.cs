// Stand-in for Unity's engine API (UnityEngine): Engine is a class of the stand-in only (Unity has
// none of this name). It is the player loop that Unity runs for the scripts: the host (or a test)
// calls Engine.Step(seconds) once per frame and Engine.Reset() between runs. It keeps the scene's
// root objects, the awake scripts, the running coroutines, the pending Invoke calls and the objects
// waiting to be destroyed, and finds the scripts' methods by name as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Coroutine, Operation }

		sealed class InvokeCall
		{
			public MonoBehaviour owner;
			public string method_name;
			public float at;
			public float repeat;
		}

		sealed class PendingDestroy
		{
			public Object target;
			public float at;
		}

		static readonly List<GameObject> s_roots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> s_invokes = new List<InvokeCall>();
		static readonly List<PendingDestroy> s_destroy = new List<PendingDestroy>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<string, Type> s_component_types = new Dictionary<string, Type>();
		static bool s_in_end_of_frame;

		/// Where Debug writes its lines (standard error by default; null for none).
		public static TextWriter LogWriter = Console.Error;

		/// The addresses given to Application.OpenURL, oldest first.
		public static readonly List<string> OpenedUrls = new List<string>();

		/// Runs one frame of delta_seconds: pending Start calls, Update, due Invoke calls, coroutines
		/// resuming, LateUpdate, WaitForEndOfFrame resumes, then the destroys of the frame.
		public static void Step(float delta_seconds)
		{
			if (delta_seconds < 0f) delta_seconds = 0f;
			Time.Advance(delta_seconds);

			RunPendingStarts();
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_on && mb.m_started && !mb.m_destroyed) CallMessage(mb, "Update");

			RunInvokes();
			foreach (Coroutine co in s_coroutines.ToArray())
				if (!co.m_done && co.m_wait != Wait.EndOfFrame && Ready(co)) Resume(co);

			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_on && mb.m_started && !mb.m_destroyed) CallMessage(mb, "LateUpdate");

			s_in_end_of_frame = true;
			try
			{
				foreach (Coroutine co in s_coroutines.ToArray())
					if (!co.m_done && co.m_wait == Wait.EndOfFrame && Time.frameCount >= co.m_frame) Resume(co);
			}
			finally { s_in_end_of_frame = false; }

			foreach (PendingDestroy d in s_destroy.ToArray())
			{
				if (d.at > Time.time + 1e-5f) continue;
				s_destroy.Remove(d);
				if (!d.target.m_destroyed) DestroyNow(d.target);
			}
		}

		/// Drops every object and all pending state (coroutines, Invoke calls, destroys, loaded
		/// assets); time starts again at zero. Objects that the code still holds compare equal to null.
		public static void Reset()
		{
			foreach (GameObject root in s_roots.ToArray()) MarkDestroyed(root);
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				Transform t = mb.m_game_object.transform;
				while (t.m_parent != null) t = t.m_parent;
				MarkDestroyed(t.gameObject);
			}
			s_roots.Clear();
			s_behaviours.Clear();
			foreach (Coroutine co in s_coroutines) co.m_done = true;
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroy.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
		}

		/// Whether obj is a blank placeholder for an asset that the project does not ship (a prefab,
		/// a child found on a placeholder, an image...).
		public static bool IsPlaceholder(Object obj) { return !ReferenceEquals(obj, null) && obj.m_placeholder; }

		/// Ends the adding of components on demand on a placeholder object: from now on it carries
		/// just the components it has, as a prefab's object does (a missing child is still made). The
		/// host calls it on a tapped placeholder once it has given it a button's OnClickHandle, so
		/// that a script which tests for an optional component (RewardForm) finds none.
		public static void KeepComponents(GameObject go) { go.m_components_kept = true; }

		/// Whether a script that a prefab file of the project gives the object (PrefabFile) takes
		/// that message (OnClick: the prefab's own click handler, such as a map tile's).
		public static bool PrefabReceives(GameObject go, string method_name)
		{
			foreach (Component c in go.m_components)
				if (c.m_in_prefab_file && !c.m_destroyed && c is MonoBehaviour && FindMethods(c.GetType(), method_name).Length > 0) return true;
			return false;
		}

		/// Calls OnApplicationPause(paused) on the active scripts, as the player does when it goes to
		/// the background and back.
		public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused, true); }

		/// Set once the program is to end (Application.Quit or Engine.Quit); the host stops on it.
		public static bool QuitRequested { get; private set; }

		/// Calls OnApplicationQuit on the active scripts (once), as the player does before it quits.
		public static void Quit()
		{
			if (QuitRequested) return;
			QuitRequested = true;
			SendToAll("OnApplicationQuit", null, false);
		}

		static void SendToAll(string method_name, object value, bool has_value)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed && mb.gameObject.activeInHierarchy) CallByName(mb, method_name, value, has_value);
		}

		internal static void MarkDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			foreach (Component c in go.m_components) c.m_destroyed = true;
			foreach (Transform child in go.transform.m_children) MarkDestroyed(child.gameObject);
		}

		// the scene

		internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }
		internal static int RootIndex(GameObject go) { return s_roots.IndexOf(go); }

		internal static List<GameObject> SceneRoots()
		{
			var list = new List<GameObject>();
			foreach (GameObject go in s_roots) if (!go.m_destroyed && go.m_in_scene) list.Add(go);
			return list;
		}

		internal static List<Component> ActiveComponents(Type type)
		{
			var list = new List<Component>();
			if (!typeof(Component).IsAssignableFrom(type) && !type.IsInterface) return list;
			foreach (GameObject root in SceneRoots()) GameObject.CollectInChildren(root.transform, type, false, list);
			return list;
		}

		// components and their messages

		/// Makes a component on go; its gameObject is set before its constructor runs.
		internal static Component CreateComponent(Type type, GameObject go)
		{
			var c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			c.m_game_object = go;
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try { ctor?.Invoke(c, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return c;
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb) RefreshBehaviour(mb);
		}

		/// Whether a placeholder gains a component of type on demand: not an abstract engine type,
		/// and not the window's Form, which a prefab places where its inputs are gathered (one at
		/// every parent would gather the inputs of all of a window's pages).
		internal static bool CanAddToPlaceholder(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters
				&& type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(Transform)
				&& type != typeof(Collider) && type != typeof(Renderer) && type != typeof(Form);
		}

		/// A component class by its name (for GetComponent(string)).
		internal static Type FindComponentType(string name)
		{
			lock (s_component_types)
			{
				if (s_component_types.TryGetValue(name, out Type found)) return found;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
					if (found != null) break;
				}
				s_component_types[name] = found;
				return found;
			}
		}

		/// After a change of activity (SetActive, a new parent, Instantiate): Awake for scripts that
		/// become active the first time, OnEnable / OnDisable for those whose state changes.
		internal static void RefreshActive(GameObject go)
		{
			var list = new List<MonoBehaviour>();
			CollectBehaviours(go.transform, list);
			foreach (MonoBehaviour mb in list) RefreshBehaviour(mb);
		}

		static void CollectBehaviours(Transform t, List<MonoBehaviour> list)
		{
			foreach (Component c in t.gameObject.m_components) if (c is MonoBehaviour mb) list.Add(mb);
			foreach (Transform child in t.m_children) CollectBehaviours(child, list);
		}

		internal static void RefreshBehaviour(MonoBehaviour mb)
		{
			if (mb.m_destroyed || mb.m_game_object == null) return;
			bool active = mb.m_game_object.activeInHierarchy;
			if (active && !mb.m_awoken)
			{
				mb.m_awoken = true;
				s_behaviours.Add(mb);
				CallMessage(mb, "Awake");
				if (mb.m_destroyed) return;
				active = mb.m_game_object.activeInHierarchy;
			}
			bool on = active && mb.m_enabled;
			if (on && !mb.m_on)
			{
				mb.m_on = true;
				CallMessage(mb, "OnEnable");
			}
			else if (!on && mb.m_on)
			{
				mb.m_on = false;
				CallMessage(mb, "OnDisable");
			}
			if (!active) StopCoroutines(mb, null, null);
		}

		static void RunPendingStarts()
		{
			for (int round = 0; round < 100; round++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
				{
					if (!mb.m_on || mb.m_started || mb.m_destroyed) continue;
					mb.m_started = true;
					any = true;
					object r = CallMessage(mb, "Start");
					if (r is IEnumerator routine && !mb.m_destroyed && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
				}
				if (!any) break;
			}
		}

		/// Finds a script's method by name as Unity does: public or not, declared by the class or a
		/// base class (cached per class and name).
		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			var key = (type, name);
			lock (s_methods)
			{
				if (s_methods.TryGetValue(key, out MethodInfo[] found)) return found;
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
						if (list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() || SameParameters(x, m))) continue;
						list.Add(m);
					}
				}
				found = list.ToArray();
				s_methods[key] = found;
				return found;
			}
		}

		static bool SameParameters(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
			if (pa.Length != pb.Length) return false;
			for (int i = 0; i < pa.Length; i++) if (pa[i].ParameterType != pb[i].ParameterType) return false;
			return true;
		}

		/// The method a message of that name reaches: with one parameter when a value is given and the
		/// class has one, else the one without.
		static MethodInfo PickMethod(MethodInfo[] methods, object value, bool has_value)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; }
				else if (one == null && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null || !has_value : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
			}
			if (has_value) return one ?? none;
			return none ?? one;
		}

		static object CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo[] methods = FindMethods(mb.GetType(), name);
			foreach (MethodInfo m in methods)
				if (m.GetParameters().Length == 0) return Call(mb, m, null);
			return null;
		}

		/// Calls a script's method by name with no argument or one; false when it has none such.
		internal static bool CallByName(MonoBehaviour mb, string name, object value, bool has_value)
		{
			MethodInfo m = PickMethod(FindMethods(mb.GetType(), name), value, has_value);
			if (m == null) return false;
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				args = new[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
			}
			Call(mb, m, args);
			return true;
		}

		static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
			catch (Exception e) { Debug.LogException(e, mb); }
			return null;
		}

		internal static void SendMessage(GameObject go, string name, object value, bool has_value, SendMessageOptions options)
		{
			bool received = Deliver(go, name, value, has_value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void BroadcastMessage(GameObject go, string name, object value, bool has_value, SendMessageOptions options)
		{
			var targets = new List<GameObject>();
			foreach (Transform t in go.GetComponentsInChildren<Transform>(false)) targets.Add(t.gameObject);
			bool received = false;
			foreach (GameObject target in targets) received |= Deliver(target, name, value, has_value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + name + " has no receiver!");
		}

		internal static void SendMessageUpwards(GameObject go, string name, object value, bool has_value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = go.transform; t != null; t = t.m_parent) received |= Deliver(t.gameObject, name, value, has_value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + name + " has no receiver!");
		}

		static bool Deliver(GameObject go, string name, object value, bool has_value)
		{
			if (go.m_destroyed || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_destroyed) received |= CallByName(mb, name, value, has_value);
			return received;
		}

		// coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method_name)
		{
			if (owner.m_destroyed || owner.m_game_object == null || !owner.m_game_object.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_owner = owner, m_routine = routine, m_method_name = method_name };
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Resume(co);
			return co;
		}

		internal static Coroutine StartCoroutineByName(MonoBehaviour owner, string method_name, object value, bool has_value)
		{
			MethodInfo m = PickMethod(FindMethods(owner.GetType(), method_name), value, has_value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + method_name + "' couldn't be started!");
				return null;
			}
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				args = new[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
			}
			IEnumerator routine;
			try { routine = (IEnumerator)m.Invoke(owner, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, owner); return null; }
			if (routine == null) return null;
			return StartCoroutine(owner, routine, method_name);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string method_name, IEnumerator routine)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_owner != (object)owner || co.m_done) continue;
				if (method_name != null && co.m_method_name != method_name) continue;
				if (routine != null && co.m_routine != routine) continue;
				Finish(co);
			}
		}

		internal static void StopCoroutine(Coroutine co) { if (!co.m_done) Finish(co); }

		static bool Ready(Coroutine co)
		{
			switch (co.m_wait)
			{
				case Wait.NextFrame: return Time.frameCount > co.m_frame;
				case Wait.Seconds: return Time.frameCount > co.m_frame && Time.time + 1e-5f >= co.m_until;
				case Wait.Coroutine: return ((Coroutine)co.m_wait_on).m_done;
				case Wait.Operation: return ((AsyncOperation)co.m_wait_on).isDone;
			}
			return false;
		}

		/// Runs the coroutine on to its next yield (into nested routines, back out of ended ones).
		static void Resume(Coroutine co)
		{
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e, co.m_owner);
					Finish(co);
					return;
				}
				if (co.m_done) return;
				if (!more)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				co.m_frame = Time.frameCount;
				co.m_wait_on = null;
				if (y is IEnumerator nested) { co.m_stack.Push(nested); continue; }
				if (y is WaitForSeconds wait) { co.m_wait = Wait.Seconds; co.m_until = Time.time + wait.m_seconds; }
				else if (y is WaitForEndOfFrame) { co.m_wait = Wait.EndOfFrame; co.m_frame = s_in_end_of_frame ? Time.frameCount + 1 : Time.frameCount; }
				else if (y is Coroutine other)
				{
					if (other.m_done) continue;
					co.m_wait = Wait.Coroutine;
					co.m_wait_on = other;
				}
				else if (y is AsyncOperation op)
				{
					if (op.isDone) continue;
					co.m_wait = Wait.Operation;
					co.m_wait_on = op;
				}
				else co.m_wait = Wait.NextFrame;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_done = true;
			co.m_stack.Clear();
			s_coroutines.Remove(co);
			// whoever waits on it goes on at once
			foreach (Coroutine waiting in s_coroutines.ToArray())
				if (!waiting.m_done && waiting.m_wait == Wait.Coroutine && waiting.m_wait_on == co) Resume(waiting);
		}

		// Invoke

		internal static void AddInvoke(MonoBehaviour owner, string method_name, float time, float repeat)
		{
			s_invokes.Add(new InvokeCall { owner = owner, method_name = method_name, at = Time.time + Math.Max(0f, time), repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method_name)
		{
			s_invokes.RemoveAll(i => i.owner == (object)owner && (method_name == null || i.method_name == method_name));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method_name)
		{
			return s_invokes.Exists(i => i.owner == (object)owner && (method_name == null || i.method_name == method_name));
		}

		static void RunInvokes()
		{
			foreach (InvokeCall call in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(call)) continue;
				if (call.owner.m_destroyed) { s_invokes.Remove(call); continue; }
				if (call.at > Time.time + 1e-5f) continue;
				if (call.repeat > 0f) call.at += call.repeat;
				else s_invokes.Remove(call);
				if (!CallByName(call.owner, call.method_name, null, false))
					Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method_name + " couldn't be called.");
			}
		}

		// destroy

		internal static void QueueDestroy(Object obj, float t)
		{
			s_destroy.Add(new PendingDestroy { target = obj, at = Time.time + Math.Max(0f, t) });
		}

		/// Destroys at once: OnDisable and OnDestroy of the scripts, then the object (a GameObject
		/// with its children) is gone and compares equal to null.
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			if (obj is GameObject go)
			{
				var scripts = new List<MonoBehaviour>();
				CollectBehaviours(go.transform, scripts);
				foreach (MonoBehaviour mb in scripts) BeforeDestroy(mb);
				go.transform.Detach();
				MarkDestroyed(go);
				foreach (MonoBehaviour mb in scripts) s_behaviours.Remove(mb);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					BeforeDestroy(mb);
					s_behaviours.Remove(mb);
				}
				c.m_destroyed = true;
				c.m_game_object?.m_components.Remove(c);
			}
			else obj.m_destroyed = true;
		}

		static void BeforeDestroy(MonoBehaviour mb)
		{
			if (mb.m_destroyed) return;
			if (mb.m_on)
			{
				mb.m_on = false;
				CallMessage(mb, "OnDisable");
			}
			StopCoroutines(mb, null, null);
			CancelInvoke(mb, null);
			if (mb.m_awoken) CallMessage(mb, "OnDestroy");
		}
	}
}
