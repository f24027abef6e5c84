/// <summary>
/// Task.m_style of the tasks that the task tips tell apart; CASTLE is TASK_STYLE.CASTLE.
/// </summary>
public enum Enum_Task_Page_Type
{
    CASTLE = TASK_STYLE.CASTLE,
    NEW_TASK = 2,
}
