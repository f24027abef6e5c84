// Stand-in for NGUI's NGUIMath: the bounds that the widgets under a transform cover, from each
// widget's size, pivot and position (relative to a transform, or in world space), and the spring
// interpolation that SpringPosition moves by.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// The bounds of the active widgets under trans (trans included), in trans's own space.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans, false);
	}

	/// <summary>
	/// As above; with considerInactive the inactive widgets count too.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
	{
		return CalculateRelativeWidgetBounds(trans, trans, considerInactive);
	}

	/// <summary>
	/// The bounds of the active widgets under content, in relativeTo's space.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		return CalculateRelativeWidgetBounds(relativeTo, content, false);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		if (content == null || relativeTo == null)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}

		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>(considerInactive);
		bool is_set = false;
		Vector3 vmin = Vector3.zero;
		Vector3 vmax = Vector3.zero;

		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!considerInactive && !w.enabled)
			{
				continue;
			}
			Vector3[] corners = w.worldCorners;
			for (int j = 0; j < 4; ++j)
			{
				Vector3 v = relativeTo.InverseTransformPoint(corners[j]);
				Encapsulate(v, ref vmin, ref vmax, ref is_set);
			}
		}

		if (!is_set)
		{
			// A blank placeholder (a part of a prefab that is not shipped, such as a list's row
			// template) measures as one widget of the default size, as the prefab's parts have one.
			if (Engine.IsPlaceholder(content.gameObject))
			{
				return new Bounds(Vector3.zero, new Vector3(100f, 100f, 0f));
			}
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		return new Bounds((vmin + vmax) * 0.5f, vmax - vmin);
	}

	/// <summary>
	/// The world-space bounds of the active widgets under trans (trans included); a point at trans's
	/// position when there are none.
	/// </summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		if (trans == null)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}

		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		bool is_set = false;
		Vector3 vmin = Vector3.zero;
		Vector3 vmax = Vector3.zero;

		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!w.enabled)
			{
				continue;
			}
			Vector3[] corners = w.worldCorners;
			for (int j = 0; j < 4; ++j)
			{
				Encapsulate(corners[j], ref vmin, ref vmax, ref is_set);
			}
		}

		if (!is_set)
		{
			return new Bounds(trans.position, Vector3.zero);
		}
		return new Bounds((vmin + vmax) * 0.5f, vmax - vmin);
	}

	static void Encapsulate(Vector3 v, ref Vector3 vmin, ref Vector3 vmax, ref bool is_set)
	{
		if (!is_set)
		{
			vmin = v;
			vmax = v;
			is_set = true;
			return;
		}
		vmin = Vector3.Min(vmin, v);
		vmax = Vector3.Max(vmax, v);
	}

	/// <summary>
	/// The share of the remaining distance a spring of that strength covers in delta_time seconds
	/// (each millisecond covers strength / 1000 of what is left).
	/// </summary>
	public static float SpringLerp(float strength, float delta_time)
	{
		if (delta_time > 1f)
		{
			delta_time = 1f;
		}
		int ms = Mathf.RoundToInt(delta_time * 1000f);
		float step = Mathf.Clamp01(0.001f * strength);
		return 1f - Mathf.Pow(1f - step, ms);
	}

	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float delta_time)
	{
		return Vector3.Lerp(from, to, SpringLerp(strength, delta_time));
	}
}
