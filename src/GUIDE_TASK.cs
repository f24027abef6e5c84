/// <summary>
/// Quest guide type (QuestGuide "quest_guide_type") that leads to a research: 103 (BaseGuideUtil,
/// GUIDE_TYPE_TECH).
/// </summary>
public enum GUIDE_TASK
{
    RESEARCH = 103,
}
