// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's widget or panel (UIRect) from
// 'from' to 'to'.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	bool mCached = false;
	/// <summary>
	/// The alpha kept when the object has neither widget nor panel.
	/// </summary>
	float mAlpha = 1f;

	void Cache()
	{
		mCached = true;
		UIRect[] rects = GetComponents<UIRect>();
		mRect = rects.Length > 0 ? rects[0] : null;
	}

	public float value
	{
		get
		{
			if (!mCached)
			{
				Cache();
			}
			return mRect != null ? mRect.alpha : mAlpha;
		}
		set
		{
			if (!mCached)
			{
				Cache();
			}
			if (mRect != null)
			{
				mRect.alpha = value;
			}
			else
			{
				mAlpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	/// <summary>
	/// Tweens go's alpha from where it stands to alpha over duration seconds; at once if duration is
	/// 0 or less.
	/// </summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
