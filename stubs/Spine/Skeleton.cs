// Stand-in for the Spine runtime's Skeleton (namespace Spine): the posed instance of a skeleton,
// kept as plain state (position, scale and the time it has run). Nothing is posed or drawn.
namespace Spine
{
	public class Skeleton
	{
		public float X;
		public float Y;
		public float ScaleX = 1f;
		public float ScaleY = 1f;

		/// <summary>
		/// Seconds the skeleton has been updated for.
		/// </summary>
		public float Time;

		public void Update(float delta)
		{
			Time += delta;
		}
	}
}
