// Stand-in for DOTween's (DG.Tweening) Tween, Tweener and Sequence: a tween waits its delay, then
// moves its target's value from where it stood at its start to its end value over its duration,
// eased, for its loops (Restart or Yoyo; -1 for ever), calling onUpdate after each step; at the end
// it calls onComplete and, being auto-killed, is killed (calling onKill). DOTween's updater
// (DOTweenComponent) steps every live tween once a frame.
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		/// <summary>
		/// What the tween changes (the shortcut's component), for DOKill and DOTween.Kill.
		/// </summary>
		public object target;

		public TweenCallback onUpdate;
		public TweenCallback onComplete;
		public TweenCallback onKill;

		internal float m_duration;
		internal float m_delay;
		internal Ease m_ease = Ease.OutQuad;
		internal int m_loops = 1;
		internal LoopType m_loop_type = LoopType.Restart;
		internal bool m_auto_kill = true;

		internal bool m_active = true;
		internal bool m_playing = true;
		internal bool m_started = false;
		internal bool m_complete = false;
		internal float m_delay_left;
		internal float m_position;
		internal int m_completed_loops;

		/// <summary>
		/// Takes the target's start values (when the delay is over).
		/// </summary>
		internal abstract void Startup();

		/// <summary>
		/// Sets the target's value for the eased share t of the way from start to end.
		/// </summary>
		internal abstract void Apply(float t);

		internal bool TargetDestroyed()
		{
			Object unity_target = target as Object;
			return !ReferenceEquals(unity_target, null) && unity_target == null;
		}

		internal void Step(float delta)
		{
			if (!m_active || !m_playing || m_complete)
			{
				return;
			}
			if (TargetDestroyed())
			{
				DoKill(false);
				return;
			}
			if (m_delay_left > 0f)
			{
				m_delay_left -= delta;
				if (m_delay_left > 0f)
				{
					return;
				}
				delta = -m_delay_left;
				m_delay_left = 0f;
			}
			if (!m_started)
			{
				m_started = true;
				Startup();
			}

			m_position += delta;
			if (m_duration <= 0f)
			{
				m_position = 0f;
				m_completed_loops = m_loops < 0 ? m_completed_loops + 1 : m_loops;
				m_complete = m_loops >= 0;
			}
			else
			{
				while (m_position >= m_duration)
				{
					m_completed_loops++;
					if (m_loops >= 0 && m_completed_loops >= m_loops)
					{
						m_position = m_duration;
						m_complete = true;
						break;
					}
					m_position -= m_duration;
				}
			}

			ApplyPosition();
			if (onUpdate != null)
			{
				onUpdate();
			}
			if (m_complete)
			{
				OnCompleted();
			}
		}

		/// <summary>
		/// Sets the value for the current loop and position; odd loops of a Yoyo run backwards.
		/// </summary>
		internal void ApplyPosition()
		{
			float raw = m_duration > 0f ? Mathf.Clamp01(m_position / m_duration) : 1f;
			int loop_index = m_complete ? m_completed_loops - 1 : m_completed_loops;
			if (m_loop_type == LoopType.Yoyo && loop_index % 2 == 1)
			{
				raw = 1f - raw;
			}
			Apply(EaseValue(m_ease, raw));
		}

		void OnCompleted()
		{
			m_playing = false;
			if (onComplete != null)
			{
				onComplete();
			}
			if (m_auto_kill)
			{
				DoKill(false);
			}
		}

		/// <summary>
		/// Sends the tween to its end (not one that loops for ever).
		/// </summary>
		internal void DoComplete()
		{
			if (!m_active || m_complete || m_loops < 0)
			{
				return;
			}
			if (!m_started)
			{
				m_started = true;
				Startup();
			}
			m_delay_left = 0f;
			m_position = m_duration;
			m_completed_loops = m_loops;
			m_complete = true;
			ApplyPosition();
			if (onUpdate != null)
			{
				onUpdate();
			}
			OnCompleted();
		}

		/// <summary>
		/// Takes the tween out of the updater, after sending it to its end if complete is set.
		/// </summary>
		internal void DoKill(bool complete)
		{
			if (!m_active)
			{
				return;
			}
			if (complete)
			{
				DoComplete();
				if (!m_active)
				{
					return;
				}
			}
			m_active = false;
			m_playing = false;
			DOTween.Remove(this);
			if (onKill != null)
			{
				onKill();
			}
		}

		/// <summary>
		/// Puts the target back at the start values and plays again from the beginning.
		/// </summary>
		internal void DoRestart(bool include_delay)
		{
			if (!m_active)
			{
				return;
			}
			if (!m_started)
			{
				m_started = true;
				Startup();
			}
			m_position = 0f;
			m_completed_loops = 0;
			m_complete = false;
			m_delay_left = include_delay ? m_delay : 0f;
			ApplyPosition();
			m_playing = true;
		}

		internal static float EaseValue(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InQuad: return EaseIn(t, 2);
				case Ease.InOutQuad: return EaseInOut(t, 2);
				case Ease.InCubic: return EaseIn(t, 3);
				case Ease.OutCubic: return EaseOut(t, 3);
				case Ease.InOutCubic: return EaseInOut(t, 3);
				case Ease.InQuart: return EaseIn(t, 4);
				case Ease.OutQuart: return EaseOut(t, 4);
				case Ease.InOutQuart: return EaseInOut(t, 4);
				case Ease.InQuint: return EaseIn(t, 5);
				case Ease.OutQuint: return EaseOut(t, 5);
				case Ease.InOutQuint: return EaseInOut(t, 5);
				default: return EaseOut(t, 2);
			}
		}

		static float EaseIn(float t, int power)
		{
			return Mathf.Pow(t, power);
		}

		static float EaseOut(float t, int power)
		{
			return 1f - Mathf.Pow(1f - t, power);
		}

		static float EaseInOut(float t, int power)
		{
			if (t < 0.5f)
			{
				return 0.5f * Mathf.Pow(2f * t, power);
			}
			return 1f - 0.5f * Mathf.Pow(2f - 2f * t, power);
		}
	}

	/// <summary>
	/// A tween of one value of its target, between the value it finds at its start and an end value.
	/// </summary>
	public class Tweener : Tween
	{
		readonly System.Action m_startup;
		readonly System.Action<float> m_apply;

		internal Tweener(object target, float duration, System.Action startup, System.Action<float> apply)
		{
			this.target = target;
			m_duration = duration;
			m_startup = startup;
			m_apply = apply;
		}

		internal override void Startup()
		{
			m_startup();
		}

		internal override void Apply(float t)
		{
			m_apply(t);
		}
	}

	/// <summary>
	/// A tween made of moves that run together (as a jump is: across and up-and-down); it plays
	/// linearly unless given an ease.
	/// </summary>
	public class Sequence : Tween
	{
		readonly System.Action m_startup;
		readonly System.Action<float> m_apply;

		internal Sequence(object target, float duration, System.Action startup, System.Action<float> apply)
		{
			this.target = target;
			m_duration = duration;
			m_ease = Ease.Linear;
			m_startup = startup;
			m_apply = apply;
		}

		internal override void Startup()
		{
			m_startup();
		}

		internal override void Apply(float t)
		{
			m_apply(t);
		}
	}
}
