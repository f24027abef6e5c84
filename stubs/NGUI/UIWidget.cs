// Stand-in for NGUI's UIWidget: a rectangle of width x height placed on its transform by its pivot,
// with a colour (and alpha) and a depth. Nothing is drawn; the state is kept for the callers, for
// NGUIMath's bounds (from the corners) and for the host's screen listing.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	/// <summary>
	/// Set whenever the state changes; there is no geometry to rebuild.
	/// </summary>
	protected bool mChanged = true;

	public Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				mColor = value;
				mChanged = true;
			}
		}
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			if (mColor.a != value)
			{
				mColor.a = value;
				mChanged = true;
			}
		}
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot != value)
			{
				mPivot = value;
				mChanged = true;
			}
		}
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			if (value < 2)
			{
				value = 2;
			}
			if (mWidth != value)
			{
				mWidth = value;
				mChanged = true;
			}
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			if (value < 2)
			{
				value = 2;
			}
			if (mHeight != value)
			{
				mHeight = value;
				mChanged = true;
			}
		}
	}

	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				mChanged = true;
			}
		}
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	/// <summary>
	/// The four corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 offset = GetPivotOffset(mPivot);
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[]
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f),
			};
		}
	}

	/// <summary>
	/// The four corners in world space, in the order of localCorners.
	/// </summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			Transform trans = transform;
			for (int i = 0; i < 4; ++i)
			{
				corners[i] = trans.TransformPoint(corners[i]);
			}
			return corners;
		}
	}

	public virtual void MarkAsChanged()
	{
		mChanged = true;
	}

	/// <summary>
	/// Snaps the local position to whole units; sprites and textures also take their image's size.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		transform.localPosition = pos;
		mChanged = true;
	}

	/// <summary>
	/// Where the pivot sits inside the rectangle: (0,0) bottom-left, (1,1) top-right.
	/// </summary>
	static Vector2 GetPivotOffset(Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == Pivot.Top || pv == Pivot.Center || pv == Pivot.Bottom)
		{
			v.x = 0.5f;
		}
		else if (pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight)
		{
			v.x = 1f;
		}
		if (pv == Pivot.Left || pv == Pivot.Center || pv == Pivot.Right)
		{
			v.y = 0.5f;
		}
		else if (pv == Pivot.TopLeft || pv == Pivot.Top || pv == Pivot.TopRight)
		{
			v.y = 1f;
		}
		return v;
	}
}
