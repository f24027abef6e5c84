using System;
using System.Collections;

/// <summary>
/// Controller of the help window. The opener names the help by "src_type" (a help id of the help
/// text table, or one of the HELP_INFO_SRC_TYPE sources: a building, a research, a skill ... with
/// its "id" and level "lv"; plain "content" for TEXT); HelpModel builds the help and the view shows
/// it on the building page (a building's levels), the crystal page or the word page (the rest).
/// </summary>
public class HelpInfoCtl : WindowBaseCtl
{
    public HelpInfoCtl()
    {
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        RenderView(hash_param);

        // Some openers pass the source as its enum, so it is converted rather than unboxed.
        int src_type = Convert.ToInt32(hash_param["src_type"]);
        long id = hash_param.ContainsKey("id") ? Convert.ToInt64(hash_param["id"]) : 0L;
        int lv = hash_param.ContainsKey("lv") ? Convert.ToInt32(hash_param["lv"]) : -1;
        string content = hash_param.ContainsKey("content") ? (string)hash_param["content"] : string.Empty;

        Hashtable page_param = new Hashtable();
        if (src_type == (int)HELP_INFO_SRC_TYPE.CRYSTAL)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open_crystal_info_page"), page_param);
            yield break;
        }
        page_param.Add("help_info", HelpModel.GetHelpInfo(src_type, id, lv, content));
        page_param.Add("re_pos", true);
        if (src_type == (int)HELP_INFO_SRC_TYPE.BUILDING)
        {
            // No building of the town is named here, so the page offers no removal (id -1).
            BuildingDetail building_detail = new BuildingDetail();
            building_detail.m_id = -1;
            page_param.Add("building_detail", building_detail);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open_build_help_page"), page_param);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open_word_help_page"), page_param);
        }
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_open_build_help_page(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_open_word_help_page(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_open_crystal_info_page(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }
}
