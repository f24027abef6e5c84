/// <summary>
/// Two task styles, normal and castle; normal is the zero default.
/// </summary>
public enum TASK_STYLE
{

	NORMAL = 0,
	CASTLE = 1,

}
