/// <summary>
/// Every field is an int, so copies are fully independent and a default instance has every target
/// field at 0.
/// </summary>
public struct BaseQuestGuide
{
    public int m_quest_guide_type;      //任务指引类型
    public int m_target_id;             //目标id
    public int m_level_up_type;         //升级类型
    public int m_target_num;            //目标数量
    public int m_target_level;          //目标等级
}
