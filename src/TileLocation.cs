/// <summary>
/// A tile location as an int sid and a position id.
/// </summary>
public struct TileLocation
{

	public int m_sid;
	public int m_pos_id;

}
