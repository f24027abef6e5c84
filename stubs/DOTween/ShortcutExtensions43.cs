// Stand-in for DOTween's (DG.Tweening) ShortcutExtensions43: the colour tweens of a SpriteRenderer.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions43
	{
		static Color Lerp(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			Color start = Color.white;
			return DOTween.Add(new Tweener(target, duration,
				() => start = target.color,
				t => target.color = Lerp(start, endValue, t)));
		}

		/// <summary>
		/// Tweens only the alpha of the colour.
		/// </summary>
		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			float start = 1f;
			return DOTween.Add(new Tweener(target, duration,
				() => start = target.color.a,
				t =>
				{
					Color c = target.color;
					c.a = start + (endValue - start) * t;
					target.color = c;
				}));
		}
	}
}
