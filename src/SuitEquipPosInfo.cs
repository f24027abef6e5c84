/// <summary>
/// One equipment slot in a suit: position, count, icons, quality, and hero and gray flags.
/// </summary>
public struct SuitEquipPosInfo
{

	public long m_id;
	public int m_pos;
	public int m_num;
	public bool m_is_hero;
	public bool m_is_gray;
	public string m_icon_name;
	public string m_quality_icon_name;
	public int m_quality;

}
