/// <summary>
/// Pairs a space id with its area type.
/// </summary>
public struct SpacePosition
{

	public int m_id;
	public int m_area_type;

}
