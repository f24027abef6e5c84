/// <summary>
/// How the scouted troop and wall lists are shown.
/// </summary>
public static class ListModel
{
    /// <summary>
    /// How much of each scouted troop count shows (ReportParamScout.m_show_troop_type and
    /// m_show_citywall_type, set from the scout level; 0 shows no list at all): NONE the rough view
    /// with no counts, UNIT a rough count, EXACT the exact count.
    /// </summary>
    public static class ShowTroopNumType
    {
        public const int NONE = 1;
        public const int UNIT = 2;
        public const int EXACT = 3;
    }
}
