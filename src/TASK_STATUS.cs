/// <summary>
/// Task states with power-of-two values 1, 2, 4 and 8, so each has its own bit.
/// </summary>
public enum TASK_STATUS
{

	NORMAL = 1,
	PROGRESS_UPDATE = 2,
	NEW = 4,
	NEW_UPDATE = 8,

}
