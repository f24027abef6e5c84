/// <summary>
/// One title as the title lists show it: what it is (m_info), who holds it (m_owner) and where it
/// comes from (m_source). A slot that nobody holds has only m_info; owner and source stay null.
/// </summary>
public class TitleDetail
{
    public TitleInfo m_info;
    public TitleOwner m_owner;
    public TitleSource m_source;
}
