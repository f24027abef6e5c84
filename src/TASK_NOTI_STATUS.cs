/// <summary>
/// Task notice states; the values skip 1, going from NORMAL at 0 to FINISH at 2.
/// </summary>
public enum TASK_NOTI_STATUS
{

	NORMAL = 0,
	FINISH = 2,
	HAS_NEW = 3,

}
