/*
 * Holds the task list and a recommended task id, which Init sets to -1.
 */
using System.Collections.Generic;

public struct TaskList
{
    public List<TaskDetail> m_task_list;
    public int m_recommend_task_id;

    public void Init()
    {
        m_task_list = new List<TaskDetail>();
        m_recommend_task_id = -1;
    }
}
