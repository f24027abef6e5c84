/// <summary>
/// One scoring rule of a theme event: a description and float points.
/// </summary>
public struct ThemeEventScoreRule
{

	public string m_doc;
	public float m_points;

}
