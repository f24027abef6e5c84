// Stand-in for NGUI's UIPanel: the container of widgets with its own alpha and depth and, when it
// clips, the clip rectangle (baseClipRegion moved by clipOffset). Nothing is drawn or clipped.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	/// <summary>
	/// The clip rectangle as centre x, centre y, width, height in the panel's space.
	/// </summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	/// <summary>
	/// How far the clip rectangle is moved from baseClipRegion (a scroll view scrolls this way).
	/// </summary>
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	/// <summary>
	/// The rectangle the panel shows: the moved clip rectangle when it clips, else the screen in
	/// UI units around the panel's origin.
	/// </summary>
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			if (mClipping != UIDrawCall.Clipping.None)
			{
				return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
			}
			return new Vector4(0f, 0f, size.x, size.y);
		}
	}

	public float width
	{
		get { return GetViewSize().x; }
	}

	Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None)
		{
			return new Vector2(mClipRange.z, mClipRange.w);
		}
		Vector2 size = new Vector2(Screen.width, Screen.height);
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root != null)
		{
			size *= root.pixelSizeAdjustment;
		}
		return size;
	}
}
