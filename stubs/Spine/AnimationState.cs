// Stand-in for the Spine runtime's AnimationState (namespace Spine): the animations playing on a
// skeleton, kept as plain state (the time scale they play at). Nothing is animated.
namespace Spine
{
	public class AnimationState
	{
		/// <summary>
		/// How fast the animations play; 1 is normal speed.
		/// </summary>
		public float TimeScale = 1f;
	}
}
