// Stand-in for DOTween's (DG.Tweening) enums and callback type: the eases, loop types, path types
// and modes, log levels and TweenCallback that the callers pass.
namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// How a tween's progress maps to the share of the way from start to end value: Linear, or the
	/// power curves (Quad 2, Cubic 3, Quart 4, Quint 5) easing in, out or both. Unset takes
	/// DOTween's default, OutQuad.
	/// </summary>
	public enum Ease
	{
		Unset,
		Linear,
		InQuad,
		OutQuad,
		InOutQuad,
		InCubic,
		OutCubic,
		InOutCubic,
		InQuart,
		OutQuart,
		InOutQuart,
		InQuint,
		OutQuint,
		InOutQuint,
	}

	public enum LoopType
	{
		/// <summary>
		/// Each loop starts again from the start value.
		/// </summary>
		Restart,
		/// <summary>
		/// Loops go to the end value and back in turn.
		/// </summary>
		Yoyo,
	}

	public enum PathType
	{
		/// <summary>
		/// Straight lines between the waypoints.
		/// </summary>
		Linear,
		/// <summary>
		/// A smooth curve through the waypoints.
		/// </summary>
		CatmullRom,
	}

	/// <summary>
	/// How an object moving on a path would be turned to face along it (no turning is done here).
	/// </summary>
	public enum PathMode
	{
		Ignore,
		Full3D,
		TopDown2D,
		Sidescroller2D,
	}

	public enum LogBehaviour
	{
		Default,
		Verbose,
		ErrorsOnly,
	}
}
