// Stand-in for Unity's engine API (UnityEngine): Behaviour and MonoBehaviour (coroutines, Invoke,
// print) and the yield instructions a coroutine waits on. The frame loop that calls the scripts'
// Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy and resumes coroutines is Engine.cs.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb) Engine.RefreshBehaviour(mb);
			}
		}

	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		/// OnEnable has run and OnDisable not since.
		internal bool m_on;
		internal bool m_started;


		public static void print(object message) { Debug.Log(message); }

		/// Runs the routine at once up to its first yield, then on as the engine's frames pass.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return Engine.StartCoroutine(this, routine, null);
		}

		/// Starts this script's method of that name (taking no argument or the given one).
		public Coroutine StartCoroutine(string method_name, object value)
		{
			return Engine.StartCoroutineByName(this, method_name, value, true);
		}
		public Coroutine StartCoroutine(string method_name)
		{
			return Engine.StartCoroutineByName(this, method_name, null, false);
		}

		public void StopCoroutine(string method_name) { Engine.StopCoroutines(this, method_name, null); }
		public void StopCoroutine(IEnumerator routine) { if (routine != null) Engine.StopCoroutines(this, null, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutine(routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null); }

		/// Calls this script's method of that name after time seconds.
		public void Invoke(string method_name, float time) { Engine.AddInvoke(this, method_name, time, -1f); }
		/// Calls it after time seconds, then every repeat_rate seconds.
		public void InvokeRepeating(string method_name, float time, float repeat_rate)
		{
			if (repeat_rate <= 0.00001f && repeat_rate != 0f) throw new UnityException("Invoke repeat rate has to be larger than 0.00001F)");
			Engine.AddInvoke(this, method_name, time, repeat_rate);
		}
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string method_name) { Engine.CancelInvoke(this, method_name); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public bool IsInvoking(string method_name) { return Engine.IsInvoking(this, method_name); }
	}

	public class UnityException : Exception
	{
		public UnityException() : base("A Unity Runtime error occurred!") { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception inner) : base(message, inner) { }
	}

	public class YieldInstruction
	{
	}

	/// A running coroutine; yield it to wait until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_method_name;
		internal readonly System.Collections.Generic.Stack<IEnumerator> m_stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal bool m_done;
		internal Engine.Wait m_wait;
		internal float m_until;
		internal int m_frame;
		internal object m_wait_on;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// A yield instruction of the caller's: the coroutine waits while keepWaiting is true.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	/// An asynchronous load; a coroutine that yields it waits until isDone.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done = true;
		public bool isDone { get { return IsDone(); } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		internal virtual bool IsDone() { return m_done; }
	}
}
