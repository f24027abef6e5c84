// Stand-in for NGUI's UIProgressBar: a value from 0 to 1 shown by a foreground widget over a
// background; changing it runs onChange with UIProgressBar.current set, fills a filled foreground
// sprite that far and moves the thumb (if any) to the matching point along the bar.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection
	{
		LeftToRight,
		RightToLeft,
		BottomToTop,
		TopToBottom,
	}

	/// <summary>
	/// The bar whose onChange delegates are running.
	/// </summary>
	public static UIProgressBar current;

	/// <summary>
	/// The object moved to the point along the bar that the value marks.
	/// </summary>
	public Transform thumb;

	public FillDirection fillDirection = FillDirection.LeftToRight;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;

	public UIWidget foregroundWidget
	{
		get { return mFG; }
		set
		{
			if (mFG != value)
			{
				mFG = value;
				ForceUpdate();
			}
		}
	}

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue != val)
			{
				mValue = val;
				ForceUpdate();
				if (current == null && EventDelegate.IsValid(onChange))
				{
					current = this;
					EventDelegate.Execute(onChange);
					current = null;
				}
			}
		}
	}

	/// <summary>
	/// Shows the value on the foreground and the thumb.
	/// </summary>
	public void ForceUpdate()
	{
		UIBasicSprite sprite = mFG as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
		{
			sprite.fillAmount = mValue;
		}

		UIWidget bar = (mBG != null) ? mBG : mFG;
		if (thumb != null && bar != null)
		{
			Vector3[] corners = bar.worldCorners;
			Vector3 start;
			Vector3 end;
			if (fillDirection == FillDirection.LeftToRight || fillDirection == FillDirection.RightToLeft)
			{
				start = Vector3.Lerp(corners[0], corners[1], 0.5f);
				end = Vector3.Lerp(corners[2], corners[3], 0.5f);
			}
			else
			{
				start = Vector3.Lerp(corners[0], corners[3], 0.5f);
				end = Vector3.Lerp(corners[1], corners[2], 0.5f);
			}
			if (fillDirection == FillDirection.RightToLeft || fillDirection == FillDirection.TopToBottom)
			{
				Vector3 swap = start;
				start = end;
				end = swap;
			}
			thumb.position = Vector3.Lerp(start, end, mValue);
		}
	}
}
