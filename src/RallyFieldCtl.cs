/*
 * Drives the rally field building window. On open it makes sure the map carries the building's
 * position and runs the base open. It then fetches a RallyFieldBrief from RallyFieldModel and
 * gives it to the view under "rally_field_brief" before rendering. Close clears the params and
 * renders again. The rally war button opens the RallyWar window for a player in an alliance; for
 * any other player it closes this window and opens the Alliance window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//RallyFieldCtl
public class RallyFieldCtl : BuildingBaseCtl
{
    private RallyFieldBrief m_rally_field_brief = new RallyFieldBrief();

    public override IEnumerator action_init( Hashtable map )
    {
        yield return StartCoroutine( base.action_init( map ) );
    }

    public override IEnumerator action_open( Hashtable map )
    {
        // A position the caller supplied wins. The key is filled in before base.action_open
        // receives the map, and the check also keeps Hashtable.Add from throwing on a duplicate
        // key.
        if( false == map.ContainsKey( "building_pos" ) )
        {
            int _pos = BuildingModel.GetPosByType( ( int )BUILDING_TYPE.RALLYFIELD );
            map.Add( "building_pos", _pos );
        }

        yield return StartCoroutine( base.action_open( map ) );

        // The view reads this brief from the map key added below, so it has to be fetched before
        // RenderView.
        m_rally_field_brief = RallyFieldModel.GetRallyFieldBrief();

        AddParam( map, "rally_field_brief", m_rally_field_brief );
        RenderView( map );
    }

    public override IEnumerator action_close( Hashtable map )
    {
        yield return StartCoroutine( base.action_close( map ) );

        ClearParam( map );
        RenderView( map );

        yield return null;
    }

    private IEnumerator action_back_btn( Hashtable map )
    {
        ClearParam( map );
        yield return MsgManager.Broadcast( MsgHelper.Action( m_cur_plugin, "action_close" ) );
    }

    //联盟战争
    private IEnumerator action_rallywar_btn( Hashtable hash_param )
    {
        // Only an alliance id above zero counts as membership; zero or a negative id takes the
        // else branch.
        if( UserData.GetAllianceId() > 0 )
        {
            Hashtable hash = new Hashtable();
            hash.Add( "page_state", 0 );
            hash.Add( "status", 0 );
            MsgManager.Broadcast( MsgHelper.Action( "RallyWar", "action_open" ), hash );
        }
        else
        {
            // This window is closed first, then the Alliance window is opened with an empty map.
            MsgManager.Broadcast( MsgHelper.Action( m_cur_plugin, "action_close" ) );
            MsgManager.Broadcast( MsgHelper.Action( "Alliance", "action_open" ), new Hashtable() );
        }

        yield break;
    }

}//RallyFieldCtl
