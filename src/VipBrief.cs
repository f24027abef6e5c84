/*
 * Per-level VIP data; m_vip_bonus is null in a default instance.
 */
using UnityEngine;
using System.Collections.Generic;

public struct VipBrief
{
    public int m_level;
    public int m_need_point;
    public int m_status;
    public int m_stage;
    public int m_unlock_item;
    public List<BuffReward> m_vip_bonus;
    public int m_top_buff_num;
}
