/// <summary>
/// Base ids of the guide steps (BaseGuideStep.m_base_id, "baseid" of the guide config) that the
/// quest guide starts; the extended-base guides always use OPEN_TWO.
/// </summary>
public class Guide_Base
{
    public const int OPEN_ZERO = 0;
    public const int OPEN_ONE = 1;
    public const int OPEN_TWO = 2;
}
