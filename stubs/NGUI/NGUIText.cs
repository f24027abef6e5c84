// Stand-in for NGUI's NGUIText: the text layout helper, of which the callers use the horizontal
// alignment of a label's lines.
public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}
}
