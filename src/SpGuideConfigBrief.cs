// SpGuideModel.cs
// Feature: 新手引导模型

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain data holder with no logic. m_label_list starts null because nothing here creates it.
/// </summary>
public class SpGuideConfigBrief
{
    public int m_id;
    public int m_guide_id;
    public int m_target_id;
    public int m_target_num;
    public int m_target_level;
    public int m_temp_guide_id;
    public bool m_force;
    public List<string> m_label_list;
}
