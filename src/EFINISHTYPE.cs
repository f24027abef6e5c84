/// <summary>
/// Quest guide types that QuestGuideModel.RequestQuestFinish reports: 129 finishes the task of
/// tapping a tile type (task_operate with key0 0 and the tile type).
/// </summary>
public enum EFINISHTYPE
{
	EFINISHTYPE_GUILD_TASK = 129,
}
