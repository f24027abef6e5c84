/// <summary>
/// Icon groups of the skill art, used as DataUtil.GetIconName's group ("group-id"): the lord's, the
/// dragon's and the ancient dragon's skills. Numbered on after the groups that ICON_TYPE takes, so
/// that no two kinds of icon share a group.
/// </summary>
public enum ResourceType
{
    lord_skill_icon = 121,
    dragon_skill_icon = 122,
    dragon_skill_monster_icon = 123,
}
