/// <summary>
/// A document string paired with an untyped object holding its data.
/// </summary>
public struct StatsInfo
{

	public string m_doc_str;
	public object m_data;

}
