/// <summary>
/// Help pages ("src_type" of the HelpInfo window) by the window that opens them.
/// </summary>
public class HelpInfoSrcType
{
    public const int RallyWar = (int)HELP_INFO_SRC_TYPE.RALLY_WAR;
}
