/// <summary>
/// Quest guide types (QuestGuide "quest_guide_type") that lead to a building: 100 places a new
/// one, 101 upgrades one (BaseGuideUtil).
/// </summary>
public enum GUIDE_DIRECT
{
    LEFT = 100,
    RIGHT = 101,
}
