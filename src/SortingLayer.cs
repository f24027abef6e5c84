/// <summary>
/// Sorting layer ids that the windows set on their widgets by name; the others are written as
/// numbers (1 to 5 on the world map).
/// </summary>
public enum SortingLayer
{
    QUEST_BUBBLE = 0,
}
