/// <summary>
/// Indexes into the basic factor table (GameData.GetBasicFactor).
/// </summary>
public class BasicFactor
{
    /// <summary>
    /// Number of reinforcement slots of a rally war.
    /// </summary>
    public const int TYPE_RALLY_WAR_SLOT_MAX = 0;
    /// <summary>
    /// The rank list: rows shown at most, rows asked for per page and rows kept while dragging.
    /// </summary>
    public const int TYPE_RANK_SHOW_MAX_NUM = 1;
    public const int TYPE_RANK_REQUEST_NUM = 2;
    public const int TYPE_RANK_DRAG_SHOW_NUM = 3;
    /// <summary>
    /// Castle level below which the task notices show (TaskModel.NeedShowTaskNotiStatus).
    /// </summary>
    public const int TYPE_TASK_SHOW_LEVEL = 4;
}
