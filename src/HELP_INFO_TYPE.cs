/// <summary>
/// Help pages of the HelpInfo window ("src_type").
/// </summary>
public enum HELP_INFO_TYPE
{
    /// <summary>
    /// The monster core stripping help.
    /// </summary>
    HIT_BARBARIAN,
}
