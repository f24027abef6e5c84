// Stand-in for DOTween's (DG.Tweening) TweenSettingsExtensions and TweenExtensions: the chained
// settings (ease, loops, delay, callbacks) and the controls (play, pause, restart, kill)
// of a tween.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.m_ease = ease == Ease.Unset ? Ease.OutQuad : ease;
			return t;
		}

		/// <summary>
		/// Plays the tween loops times (-1 for ever), each loop from the start (Restart) or back and
		/// forth (Yoyo).
		/// </summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.m_loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
			t.m_loop_type = loopType;
			return t;
		}

		/// <summary>
		/// Waits delay seconds before the tween starts.
		/// </summary>
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.m_delay = delay;
			if (!t.m_started)
			{
				t.m_delay_left = delay;
			}
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onKill = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			if (t.m_active && !t.m_complete)
			{
				t.m_playing = true;
			}
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			t.m_playing = false;
			return t;
		}

		/// <summary>
		/// Puts the target back at the start values and plays again (waiting the delay again when
		/// includeDelay is set).
		/// </summary>
		public static void Restart(this Tween t, bool includeDelay = true)
		{
			t.DoRestart(includeDelay);
		}

		/// <summary>
		/// Stops the tween for good (after sending it to its end if complete is set).
		/// </summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			t.DoKill(complete);
		}
	}
}
