/// <summary>
/// Pairs an integer id with an icon name for a selectable icon.
/// </summary>
public struct SelectIconItem
{

	public int m_id;
	public string m_icon_name;

}
