/*
 * Describes one tip for display: its kind, icon, reward, text, sound, resources, animation and
 * timing. The constructor marks tip type, reward type and content type unset with -1 and derives
 * the stay time from TipModel's shared offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class TipDetail
{
    /// <summary>
    /// m_tip_type of the tips the city map shows: NORMAL as TIP_TYPE's, ERROR (a refused action)
    /// numbered after TIP_TYPE's categories.
    /// </summary>
    public enum TIP_TYPE
    {
        NORMAL = (int)global::TIP_TYPE.NORMAL,
        ERROR = (int)global::TIP_TYPE.MATTER + 1,
    }

    /// <summary>
    /// m_content_type of the city map's tips: UPGRADE is a building's level done
    /// (TIP_CONTENT_TYPE.BUILDING_OK).
    /// </summary>
    public enum CONTENT_TYPE
    {
        UPGRADE = (int)TIP_CONTENT_TYPE.BUILDING_OK,
    }

    public int                                  m_tip_type;
    public string                               m_icon_name;
    public string                               m_quality_icon_name;
    public Reward                               m_reward;
    public string                               m_title;
    public string                               m_content;
    public int                                  m_music;
    public int                                  m_content_type;
    public int                                  m_war_status;
    public List<int>                            m_resource_list;
    public string                               m_anim_name;
    public bool                                 m_is_top;
    public int                                  m_display_order;
    public float                                m_stay_time;
    public float                                m_delay_time;

    public TipDetail( )
    {
        m_tip_type = -1;
        
        // -1 serves as the unset reward type, like the -1 used for tip and content type.
        m_reward.m_type = -1;
        m_icon_name = string.Empty;
        m_title = string.Empty;
        m_content = string.Empty;
        // The tip uses the LEVEL_RANKING_FLY sound until a caller sets another.
        m_music = (int)MUSIC_TYPE.LEVEL_RANKING_FLY;
        m_content_type = -1;

        // The list starts empty rather than null, so callers can add resources directly.
        m_resource_list = new List<int>( );

        // Stay time is two seconds minus TipModel.m_offset_time, floored at zero: an offset of 0.5
        // gives 1.5 seconds, and an offset of 3 gives 0.
        m_stay_time = Mathf.Max( 2f - TipModel.m_offset_time, 0f );
        m_anim_name = "default";
        m_display_order = 0;
        m_delay_time = 0f;
    }
}
