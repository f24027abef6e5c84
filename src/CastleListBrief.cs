/// <summary>
/// Castle summary: troop and fort counts as longs, current and maximum defenders, the resource
/// brief, and current and maximum pairs for unlockable spaces and for buildings inside, outside and
/// special.
/// </summary>
public struct CastleListBrief
{
    public long troops_num;
    public long fort_num;

    public int cur_defend_num;
    public int max_defend_num;

    public ResourceListBrief resource_list_brief;

    public int cur_can_unlock_space;
    public int max_can_unlock_space;

    public int cur_can_building_outside;
    public int max_can_building_outside;

    public int cur_can_building_inside;
    public int max_can_building_inside;

    public int cur_can_building_special;
    public int max_can_building_special;
}
