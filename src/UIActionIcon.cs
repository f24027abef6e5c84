/// <summary>
/// Icon ids of ICON_TYPE.ACTION_ICON, one per kind of action in the action lists
/// (ActionModel.GetActionIcon).
/// </summary>
public enum UIActionIcon
{
    BUILDING,
    FORGE,
    SUIT,
    RESEARCH,
    TRAIN,
    ALLIANCE_BUILDING,
    HOSPITAL,
    SKILL_BOOK,
    FORT,
    BOOK,
    RUN,
}
