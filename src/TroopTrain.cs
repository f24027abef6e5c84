/*
 * Value record for one troop entry tied to an action id.
 */
using UnityEngine;

public struct TroopTrain
{
    public int m_id;
    public string m_name;
    public int m_num;
    public long m_action_id;
    public string m_icon_name;
    public int action_btn_type; //三种类型的结果
}
