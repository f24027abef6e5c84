/// <summary>
/// Task condition ids (Condition.m_id): 30 is tapping a world map tile of the type in
/// m_target_id, which QuestGuideModel guides as quest guide type 129.
/// </summary>
public enum EGUTIDETASKTYPE
{
	EGUTIDETASKTYPE_WORLD_MAP_TILE = 30,
}
