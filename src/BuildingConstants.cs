/// <summary>
/// Building groups of the castle window: main is the castle's function type, which finds the
/// castle's plot; the others are the city areas (AREA) whose buildings and limits the window lists.
/// </summary>
public static class BuildingConstants
{
    public enum type
    {
        main = BuildingModel.FUNC_CASTLE,
        outside = AREA.PUBLIC,
        livable = AREA.BASE,
        defense = 3,
        special = AREA.OCEN,
    }
}
