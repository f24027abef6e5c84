// Stand-in for DOTween's (DG.Tweening) ShortcutExtensions: the DO* tweens of a Transform (move, local
// move, scale, punch, jump, path) and DOKill on any component. Each starts from the value the
// target has when the tween starts and ends exactly on its end value.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// a to b by t, not clamped (eases may overshoot).
		/// </summary>
		static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		static Vector3 Snap(Vector3 v, bool snapping)
		{
			return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
		}

		/// <summary>
		/// Kills the tweens of this component (sent to their end first if complete is set).
		/// </summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			Vector3 start = Vector3.zero;
			return DOTween.Add(new Tweener(target, duration,
				() => start = target.position,
				t => target.position = Snap(Lerp(start, endValue, t), snapping)));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			Vector3 start = Vector3.zero;
			return DOTween.Add(new Tweener(target, duration,
				() => start = target.localPosition,
				t => target.localPosition = Snap(Lerp(start, endValue, t), snapping)));
		}

		/// <summary>
		/// Moves only the local y; x and z stay as they are.
		/// </summary>
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			float start = 0f;
			return DOTween.Add(new Tweener(target, duration,
				() => start = target.localPosition.y,
				t =>
				{
					Vector3 pos = target.localPosition;
					pos.y = start + (endValue - start) * t;
					if (snapping)
					{
						pos.y = Mathf.Round(pos.y);
					}
					target.localPosition = pos;
				}));
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.one;
			return DOTween.Add(new Tweener(target, duration,
				() => start = target.localScale,
				t => target.localScale = Lerp(start, endValue, t)));
		}

		/// <summary>
		/// Shakes the scale by punch and back, vibrato times, dying away to the start scale;
		/// elasticity (0..1) is how far each swing goes the other way.
		/// </summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Vector3 start = Vector3.one;
			Tweener tween = new Tweener(target, duration,
				() => start = target.localScale,
				t =>
				{
					float swing = Mathf.Sin(t * Mathf.Max(vibrato, 1) * Mathf.PI) * (1f - t);
					if (swing < 0f)
					{
						swing *= Mathf.Clamp01(elasticity);
					}
					target.localScale = start + punch * swing;
				});
			tween.m_ease = Ease.Linear;
			return DOTween.Add(tween);
		}

		/// <summary>
		/// Moves to endValue (local) while jumping numJumps times jumpPower high on the way.
		/// </summary>
		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			Vector3 start = Vector3.zero;
			int jumps = Mathf.Max(numJumps, 1);
			return DOTween.Add(new Sequence(target, duration,
				() => start = target.localPosition,
				t =>
				{
					Vector3 pos = Lerp(start, endValue, t);
					float k = Mathf.Clamp01(t) * jumps;
					float frac = k - Mathf.Floor(k);
					pos.y += jumpPower * 4f * frac * (1f - frac);
					target.localPosition = Snap(pos, snapping);
				}));
		}

		/// <summary>
		/// Moves along the waypoints (after the position the tween starts from) at an even speed, in
		/// straight lines or on a smooth curve through them, ending on the last one.
		/// </summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			Vector3[] points = null;
			float[] lengths = null;
			float total = 0f;
			return DOTween.Add(new Tweener(target, duration,
				() =>
				{
					int count = path != null ? path.Length : 0;
					points = new Vector3[count + 1];
					points[0] = target.position;
					for (int i = 0; i < count; ++i)
					{
						points[i + 1] = path[i];
					}
					lengths = new float[points.Length - 1];
					total = 0f;
					for (int i = 0; i < lengths.Length; ++i)
					{
						lengths[i] = Vector3.Distance(points[i], points[i + 1]);
						total += lengths[i];
					}
				},
				t => target.position = PathPoint(points, lengths, total, pathType, t)));
		}

		static Vector3 PathPoint(Vector3[] points, float[] lengths, float total, PathType pathType, float t)
		{
			if (lengths.Length == 0 || total <= 0f)
			{
				return points[points.Length - 1];
			}
			float distance = Mathf.Clamp01(t) * total;
			int seg = 0;
			while (seg < lengths.Length - 1 && distance > lengths[seg])
			{
				distance -= lengths[seg];
				++seg;
			}
			float u = lengths[seg] > 0f ? Mathf.Clamp01(distance / lengths[seg]) : 1f;
			Vector3 p1 = points[seg];
			Vector3 p2 = points[seg + 1];
			if (pathType == PathType.Linear)
			{
				return Lerp(p1, p2, u);
			}
			Vector3 p0 = seg > 0 ? points[seg - 1] : p1;
			Vector3 p3 = seg + 2 < points.Length ? points[seg + 2] : p2;
			float u2 = u * u;
			float u3 = u2 * u;
			return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
		}
	}
}
