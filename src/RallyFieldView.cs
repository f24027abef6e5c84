/*
 * Shows the rally field window. view_init caches the tween, builds a vertical CameraView over the
 * scroll view, and records the default local positions of the scroll view and its bottom_right
 * child. view_open makes the window clickable and visible and plays the tween forward. It then
 * asks the plugin to set the building info and fills five stat rows, each with text and a buff
 * icon, from the brief the controller put in the map. It hides the defend row when that value is
 * not positive and refreshes the camera view. view_close either plays the tween backward or, with
 * no tween, hides the window directly.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//RallyFieldView
public class RallyFieldView : BuildingBaseView
{
    private UIPlayTween play_tween = null;

    private CameraView m_camera_view = null;
    /// <summary>
    /// These two positions are only stored within this file; view_init records them.
    /// </summary>
    private Vector3 m_rallyfield_scroll_view_default_pos; 
    private Vector3 m_rallyfield_scroll_view_bottom_right_default_pos;

    private LevelHelpInfo m_help_info;

    public override void view_init( Hashtable map )
    {
        base.view_init( map );

        // Prepare has to run before any of the container lookups below.
        m_ui_container.Prepare( );

        play_tween = m_trans.GetComponent<UIPlayTween>();

        m_camera_view = new CameraView();
        m_camera_view.Init(m_ui_container["rallyfield_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_rallyfield_scroll_view_default_pos = m_ui_container["rallyfield_scroll_view"].transform.localPosition;
        m_rallyfield_scroll_view_bottom_right_default_pos = m_ui_container["rallyfield_scroll_view"]["bottom_right"].transform.localPosition;
    }
    public override IEnumerator view_open( Hashtable map )
    {
        UiUtil.SetClickable(transform, true);

        Util.SetActive(m_trans, true);

        if( play_tween != null )
        {
            play_tween.Play( true );
        }

        MsgManager.Broadcast( MsgHelper.Action( m_cur_plugin, "action_set_building_info" ), new Hashtable() );

        //设置信息
        RallyFieldBrief _rally_field_brief = ( RallyFieldBrief )map[ "rally_field_brief" ];
        m_ui_container[ "march_num_item" ][ "desc" ].text = _rally_field_brief.m_march_count.ToString();
        m_ui_container[ "troops_num_item" ][ "desc" ].text = Util.LongValueToCommaString( _rally_field_brief.m_troops_num );
        m_ui_container[ "rally_war_num_item" ][ "desc" ].text = Util.LongValueToCommaString( _rally_field_brief.m_rally_war_num );
        // Both values are passed through DocmData.GetEscLabel with a fixed label id instead of
        // being shown as plain numbers.
        m_ui_container[ "max_march_size_item" ][ "desc" ].text = DocmData.GetEscLabel( 64, Util.LongValueToCommaString(_rally_field_brief.m_max_march_size));
        m_ui_container[ "troops_defend_item" ][ "desc" ].text = DocmData.GetEscLabel( 2, _rally_field_brief.m_troops_defend.ToString() );

        // Each row's icon is the small buff icon of the player attribute that matches that row's
        // value.
        m_ui_container[ "march_num_item" ][ "text_box" ][ "icon" ].icon = DataUtil.GetIconName( ICON_TYPE.BUFF_SMALL_ICON, PLAYER_ATTR.MAX_MARCH_COUNT );
        m_ui_container[ "troops_num_item" ][ "text_box" ][ "icon" ].icon = DataUtil.GetIconName( ICON_TYPE.BUFF_SMALL_ICON, PLAYER_ATTR.MAX_TROOP_NUM );
        m_ui_container[ "rally_war_num_item" ][ "text_box" ][ "icon" ].icon = DataUtil.GetIconName( ICON_TYPE.BUFF_SMALL_ICON, PLAYER_ATTR.MAX_RALLYWAR_ASSEMBLE );
        m_ui_container[ "max_march_size_item" ][ "text_box" ][ "icon" ].icon = DataUtil.GetIconName( ICON_TYPE.BUFF_SMALL_ICON, PLAYER_ATTR.MAX_MARCH_SIZE );
        m_ui_container[ "troops_defend_item" ][ "text_box" ][ "icon" ].icon = DataUtil.GetIconName( ICON_TYPE.BUFF_SMALL_ICON, PLAYER_ATTR.TROOP_DEFEND );

        //驻防信息
        if( _rally_field_brief.m_troops_defend <= 0f )
        {
            m_ui_container[ "troops_defend_item" ].active = false;
        }
        else
        {
            m_ui_container[ "troops_defend_item" ].active = true;
        }

        // The camera view is refreshed only after all row contents and visibility are set, so it
        // works with the final layout.
        m_camera_view.UpdateView( true, false, true );

        yield return false;
    }

    public override IEnumerator view_close( Hashtable map )
    {
        // SetClickable(false) returns a BoxCollider, and that collider, when one is returned, is
        // switched back on.
        BoxCollider c = UiUtil.SetClickable( this.transform , false );
        if( c != null )
            c.enabled = true;

        if( play_tween != null )
        {
            play_tween.Play( false );
        }
        else
        {
            // With no tween there is no reverse animation, so the window root is deactivated at
            // once.
            m_ui_container[ m_trans ].active = false;
        }

        yield return false;
    }
}//RallyFieldView
