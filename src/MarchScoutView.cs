/*
 * Shows the scout window from the table built by MarchScoutCtl: travel time, icon, a description
 * chosen by the tile's server type, the scout cost in resource 0, and the tile's server id and
 * coordinates. The cost is kept in m_scout_resource_num so SetFontStatus can recolour it again
 * when the resource window returns.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 侦查页面的View
/// </summary>
public class MarchScoutView : WindowBaseView 
{
    /// <summary>
    /// Scout cost in resource 0, copied from resource_num on open and compared with the player's
    /// total each time SetFontStatus runs.
    /// </summary>
    private long m_scout_resource_num = 0;

	private MarchSelectParam m_march_param = new MarchSelectParam();

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="map">Map.</param>
	public override void view_init(Hashtable map)
	{
        m_ui_container.Prepare(needAddWidgetObj);
	}


	/// <summary>
	/// 页面打开
	/// </summary>
	public override IEnumerator view_open(Hashtable map)
	{
		m_ui_container[m_trans].active = true;
		m_ui_container[m_trans].PlayTween();

		SetScoutPage(map);

		yield return false;
	}
	
	/// <summary>
	/// 设置侦查界面
	/// </summary>
	/// <param name="map">Map.</param>
	private void SetScoutPage(Hashtable map)
	{
		m_march_param = (MarchSelectParam)map["march_param"];
        // resource_num must be boxed as a long; any other numeric type makes the unboxing cast
        // throw.
        m_scout_resource_num = (long)map["resource_num"];
        int server_id = (int)map["server_id"];
        MapTileBase map_tile_base = (MapTileBase)map["map_tile_base"];

		m_ui_container["scout_time_root"]["time_lb"].text = Util.SecToString(m_march_param.m_cost_time);
		DataUtil.SetBtnInnerInfo(m_ui_container["scout_time_root"].transform);
		m_ui_container["scout_icon"].icon = DataUtil.GetIconName((int)ICON_TYPE.HERO, (int)ProtocolEnum.RESOURCE_TYPE.RT_INVESTIGATION_ICON);

        // Resource stations and camps get their own descriptions; any other server type uses label
        // 33042.
        if (map_tile_base.m_server_type == (int)SVR_WILD_TYPE.RESOURCE_STATION)
        {
            m_ui_container["scout_desc"].text = DocmData.GetLabel(33142);
        }
        else if (map_tile_base.m_server_type == (int)SVR_WILD_TYPE.CAMP)
        {
            m_ui_container["scout_desc"].text = DocmData.GetLabel(33143);
        }
        else
        {
            m_ui_container["scout_desc"].text = DocmData.GetLabel(33042);
        }
        m_ui_container["require_root"]["gold_sp"].icon = DataUtil.GetIconName((ICON_TYPE.RESOURCE_MIN_ICON), (int)RESOURCE_MIN_ICON_ID.WOOD);
        SetFontStatus();

        Coord coord = map_tile_base.m_tile_coord;
        m_ui_container["window_title_desc"].text = DocmData.GetLabel(23059);
        // Server id, x and y are joined with & into the one argument of escaped label 86.
        m_ui_container["id_desc"].text = DocmData.GetEscLabel(86, string.Concat(server_id, "&", coord.m_x, "&", coord.m_y));
    }

    /// <summary>
    /// Rechecks the cost after the resource window, where the player's total may have changed.
    /// </summary>
    void view_add_resource_callback(Hashtable hash_param)
    {
        SetFontStatus();
    }

    void SetFontStatus()
    {
        // A cost equal to the total counts as affordable: with 300 owned, a cost of 300 shows the
        // normal tab and 301 the red one.
        if (m_scout_resource_num <= ResourceModel.GetTotalResourceById(0))
        {
            m_ui_container["normal_status"].SetTab();
            m_ui_container["normal_status"]["resource_num_desc"].text = Util.LongValueToCommaString(m_scout_resource_num);
        }
        else
        {
            m_ui_container["red_status"].SetTab();
            m_ui_container["red_status"]["resource_num_desc"].text = Util.LongValueToCommaString(m_scout_resource_num);
        }
    }

	/// <summary>
	/// 页面关闭
	/// </summary>
	/// <returns>The close.</returns>
	/// <param name="map">Map.</param>
	public override IEnumerator view_close(Hashtable map)
	{
		m_ui_container[m_trans].PlayTween(false);
		yield return false;
	}

    /// <summary>
    /// Passed to Prepare in view_init.
    /// </summary>
    static string[] needAddWidgetObj = new string[]{
        //侦查
        "scout_icon","scout_desc","scout_time_root", "require_root"
    };
}
