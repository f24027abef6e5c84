// Stand-in for DOTween's (DG.Tweening) DOTween class: keeps the live tweens and steps them once a
// frame through its updater (DOTweenComponent, on a "[DOTween]" object made when first needed);
// Init makes the updater and takes the settings, Kill kills the tweens of a target, Clear kills
// every tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		/// <summary>
		/// Whether a tween whose target was destroyed is killed quietly (it always is here).
		/// </summary>
		public static bool useSafeMode = true;

		public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;

		static readonly List<Tween> s_tweens = new List<Tween>();
		static DOTweenComponent s_component;

		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			if (useSafeMode.HasValue)
			{
				DOTween.useSafeMode = useSafeMode.Value;
			}
			if (logBehaviour.HasValue)
			{
				DOTween.logBehaviour = logBehaviour.Value;
			}
			EnsureUpdater();
		}

		/// <summary>
		/// Kills every tween (without completing it); with destroy the updater object goes too.
		/// </summary>
		public static void Clear(bool destroy = false)
		{
			foreach (Tween tween in s_tweens.ToArray())
			{
				tween.DoKill(false);
			}
			s_tweens.Clear();
			if (destroy && s_component != null)
			{
				Object.Destroy(s_component.gameObject);
				s_component = null;
			}
		}

		/// <summary>
		/// Kills the tweens of that target (sent to their end first if complete is set); returns how
		/// many were killed.
		/// </summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			int killed = 0;
			foreach (Tween tween in s_tweens.ToArray())
			{
				if (tween.m_active && Equals(tween.target, targetOrId))
				{
					tween.DoKill(complete);
					++killed;
				}
			}
			return killed;
		}

		static void EnsureUpdater()
		{
			if (s_component == null)
			{
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				s_component = go.AddComponent<DOTweenComponent>();
			}
		}

		internal static T Add<T>(T tween) where T : Tween
		{
			EnsureUpdater();
			s_tweens.Add(tween);
			return tween;
		}

		internal static void Remove(Tween tween)
		{
			s_tweens.Remove(tween);
		}

		/// <summary>
		/// Steps every live tween by delta seconds (tweens made during the step start next frame).
		/// </summary>
		internal static void Update(float delta)
		{
			foreach (Tween tween in s_tweens.ToArray())
			{
				tween.Step(delta);
			}
		}
	}

	/// <summary>
	/// The updater: steps DOTween's tweens in each frame's Update by the frame's game time.
	/// </summary>
	public class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update(Time.deltaTime);
		}
	}
}
