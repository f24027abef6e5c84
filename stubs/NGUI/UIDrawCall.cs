// Stand-in for NGUI's UIDrawCall, of which only the clipping modes that panels use stand here
// (nothing is drawn).
public class UIDrawCall
{
	public enum Clipping
	{
		/// <summary>
		/// Nothing is clipped; the panel covers the screen.
		/// </summary>
		None,
		/// <summary>
		/// Clipped to baseClipRegion, with soft edges.
		/// </summary>
		SoftClip,
		/// <summary>
		/// baseClipRegion only bounds dragging; nothing is clipped.
		/// </summary>
		ConstrainButDontClip,
	}
}
