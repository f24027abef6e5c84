/// <summary>
/// Requirement types (Requirement.m_type) that the one-click upgrade items check: SCIENCE a
/// research level; RESEARCH_ACTION a research under way, which the item table names with the
/// number after the reward types.
/// </summary>
public class REQ_TYPE
{
    public const int SCIENCE = (int)REWARD_TYPE.RESEARCH_LEVEL;
    public const int RESEARCH_ACTION = (int)REWARD_TYPE.END + 1;
}
