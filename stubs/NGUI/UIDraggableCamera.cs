// Stand-in for NGUI's UIDraggableCamera: the camera of a scroll view, which a drag (through
// UIDragCamera) moves along the axes that scale allows and which is kept inside the bounds of the
// widgets under rootForBounds: after a release, or on ConstrainToBounds, it springs back (or jumps)
// to where its view lies inside them. The view is the area between its UIViewport's corners. The
// project's own additions are kept here as the callers use them: onPress and onDrag callbacks,
// IsDraging, CalculateBounds and GetCameraOffset (how far the view sits beyond the bounds: y > 0
// past the top, y < 0 past the bottom).
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	/// <summary>
	/// The root of the content whose widgets bound the camera.
	/// </summary>
	public Transform rootForBounds;

	/// <summary>
	/// How much a drag moves the camera along each axis (0 locks the axis).
	/// </summary>
	public Vector2 scale = Vector2.one;

	/// <summary>
	/// Called with true when the view is pressed and false when it is released.
	/// </summary>
	public Callback<bool> onPress;

	/// <summary>
	/// Called after each drag step.
	/// </summary>
	public Callback onDrag;

	Bounds m_bounds;
	bool m_bounds_set = false;
	bool m_is_draging = false;

	/// <summary>
	/// Whether the view is held (pressed and not yet released).
	/// </summary>
	public bool IsDraging
	{
		get { return m_is_draging; }
	}

	/// <summary>
	/// Measures the world bounds of the widgets under rootForBounds.
	/// </summary>
	public void CalculateBounds()
	{
		if (rootForBounds == null)
		{
			m_bounds_set = false;
			return;
		}
		m_bounds = NGUIMath.CalculateAbsoluteWidgetBounds(rootForBounds);
		m_bounds_set = true;
	}

	/// <summary>
	/// Half the size of the view in world units, from the UIViewport's corners.
	/// </summary>
	Vector2 ViewHalfSize()
	{
		UIViewport[] viewports = GetComponents<UIViewport>();
		if (viewports.Length == 0 || viewports[0].topLeft == null || viewports[0].bottomRight == null)
		{
			return Vector2.zero;
		}
		Vector3 tl = viewports[0].topLeft.position;
		Vector3 br = viewports[0].bottomRight.position;
		return new Vector2(Mathf.Abs(br.x - tl.x) * 0.5f, Mathf.Abs(tl.y - br.y) * 0.5f);
	}

	/// <summary>
	/// How far (in world units) the view sits beyond the bounds last measured, along the axes the
	/// camera moves on: x > 0 past the right edge, x < 0 past the left, y > 0 past the top, y < 0
	/// past the bottom. Content smaller than the view belongs at its top-left corner.
	/// </summary>
	public Vector3 GetCameraOffset()
	{
		if (!m_bounds_set)
		{
			return Vector3.zero;
		}
		Vector3 pos = transform.position;
		Vector2 half = ViewHalfSize();
		Vector3 bmin = m_bounds.min;
		Vector3 bmax = m_bounds.max;
		Vector3 offset = Vector3.zero;

		if (scale.x != 0f)
		{
			float view_min = pos.x - half.x;
			float view_max = pos.x + half.x;
			if (half.x * 2f >= bmax.x - bmin.x)
			{
				offset.x = view_min - bmin.x;
			}
			else if (view_min < bmin.x)
			{
				offset.x = view_min - bmin.x;
			}
			else if (view_max > bmax.x)
			{
				offset.x = view_max - bmax.x;
			}
		}

		if (scale.y != 0f)
		{
			float view_min = pos.y - half.y;
			float view_max = pos.y + half.y;
			if (half.y * 2f >= bmax.y - bmin.y)
			{
				offset.y = view_max - bmax.y;
			}
			else if (view_max > bmax.y)
			{
				offset.y = view_max - bmax.y;
			}
			else if (view_min < bmin.y)
			{
				offset.y = view_min - bmin.y;
			}
		}
		return offset;
	}

	/// <summary>
	/// Brings the view back inside the bounds last measured: at once, or by a spring. False when it
	/// was inside already.
	/// </summary>
	public bool ConstrainToBounds(bool immediate)
	{
		Vector3 offset = GetCameraOffset();
		if (offset.sqrMagnitude <= 0f)
		{
			return false;
		}
		Vector3 target = transform.position - offset;
		if (immediate)
		{
			SpringPosition[] springs = GetComponents<SpringPosition>();
			if (springs.Length > 0)
			{
				springs[0].enabled = false;
			}
			transform.position = target;
		}
		else
		{
			SpringPosition sp = SpringPosition.Begin(gameObject, target, 13f);
			sp.worldSpace = true;
			sp.ignoreTimeScale = true;
		}
		return true;
	}

	/// <summary>
	/// The view is pressed (true) or released (false); a release springs it back inside its bounds.
	/// </summary>
	public void Press(bool isPressed)
	{
		if (isPressed)
		{
			SpringPosition[] springs = GetComponents<SpringPosition>();
			if (springs.Length > 0)
			{
				springs[0].enabled = false;
			}
			CalculateBounds();
		}
		m_is_draging = isPressed;

		if (onPress != null)
		{
			onPress(isPressed);
		}
		if (!isPressed)
		{
			ConstrainToBounds(false);
		}
	}

	/// <summary>
	/// Moves the camera against a drag of delta screen pixels, along the axes scale allows.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		Vector2 offset = Vector2.Scale(delta, -scale);
		UIRoot root = NGUITools.FindInParents<UIRoot>(rootForBounds);
		if (root != null)
		{
			offset *= root.pixelSizeAdjustment;
		}
		transform.localPosition += new Vector3(offset.x, offset.y, 0f);

		if (onDrag != null)
		{
			onDrag();
		}
	}
}
