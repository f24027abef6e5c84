/*
 * Turns special-guide entries from the operations config into a QuestGuide open broadcast. Init
 * attaches SpGuideTipsHelper, which polls HasTaskTips and CanStartGuide and then calls
 * PopTaskRewardTips. That path and CheckSpGuide read the guide id stored in UserData, parse its
 * config with ParseSpGuideConfig and hand it to StartGuide, which broadcasts only when
 * CanStartGuide holds. StartSpecialGuide instead takes an explicit id, skips guides already in the
 * player's finish list and forces the broadcast past the window checks. RequestFinishSpGuide only
 * builds the server request; sending it is left to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialGuideModel
{

    public SpecialGuideModel ()
    {
    }
    public static void Init()
    {
        // Must run once so that the helper's Update polling exists; each call adds another
        // component to the manager object.
        Manager.GetManagerObj().AddComponent<SpGuideTipsHelper>();
    }
    public static void StartSpecialGuide(int guide_id)
    {
        JSONObject user_json = UserData.GetPlayerJson();


        JSONObject finish_guide_list = user_json["finish_guide_list"];

        if (finish_guide_list != null)
        {
            for (int i = 0; i < finish_guide_list.list_count; ++i)
            {
                // A guide whose id appears in the finish list is never restarted here, even though
                // the start below is forced.
                if (finish_guide_list[i].n1 == guide_id)
                {

                    return;
                }
            }
        }

        JSONObject config_json = OpData.GetSpGuideConfig();


        if (JSONObject.IsValid(config_json) && config_json.HasField(guide_id.ToString()))
        {
            JSONObject content_json = config_json[guide_id.ToString()];

            

            SpGuideConfigBrief guide_config = ParseSpGuideConfig(guide_id, content_json);

            // force = true bypasses CanStartGuide, so the guide can open while tips, popups or
            // other scenes are showing.
            StartGuide(guide_config, true);
        }
    }

    public static void CheckSpGuide(Hashtable hash)
    {

        int sp_guide_id = UserData.GetSpGuideId();
        if (sp_guide_id <= 0)
        {
            return;
        }

        JSONObject config_json = OpData.GetSpGuideConfig();
       



        if (JSONObject.IsValid(config_json) && config_json.HasField(sp_guide_id.ToString()))
        {
            JSONObject content_json = config_json[sp_guide_id.ToString()];

            SpGuideConfigBrief guide_config = ParseSpGuideConfig(sp_guide_id, content_json);

            StartGuide(guide_config);
        }
        else
        {
            Debug.LogError("sp_guide_config json or guide id is invalid, guide_id =" + sp_guide_id);
        }

    }

    /// <summary>
    /// Builds the hashtable that the QuestGuide open action reads. Without force, the guide is
    /// dropped silently while another window or tip is showing, and the polling helper can retry
    /// the stored guide on a later frame.
    /// </summary>
    private static void StartGuide(SpGuideConfigBrief brief, bool force = false)
    {
        if (!CanStartGuide() && !force)
        {
            return;
        }

        Hashtable hash = new Hashtable();
        hash.Add("quest_guide_type", brief.m_guide_id);
        hash.Add("id", brief.m_target_id);
        hash.Add("target_num", brief.m_target_num);
        hash.Add("target_level", brief.m_target_level);
        hash.Add("template_guide_id", brief.m_temp_guide_id);
        hash.Add("force", brief.m_force);
        hash.Add("label_list", brief.m_label_list);


        hash.Add("sp_guide_id", brief.m_id);
        MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_open"), hash);
    }

    public static bool CanStartGuide()
    {
        return MdUtil.CanPopSpGuideWindow() && !TipModel.HasTips() && !PopTipsCtl.PopTipsShowing
               && MdUtil.IsOnlyMainSceneOpen()
               && !PopWindowModel.HasPopWindow() && !PopWindowModel.IsShowingWindow();
    }

    /// <summary>
    /// Config layout: "b" holds guide id, target id, target count and target level at indexes 0 to
    /// 3. Optional "g" holds the template guide id, a force flag where 1 means true, and a list of
    /// label ids. Without "g", the brief keeps template id -1, force false and an empty label list.
    /// A label id missing from the label dictionary yields a placeholder message naming that id
    /// instead of failing.
    /// </summary>
    private static SpGuideConfigBrief ParseSpGuideConfig(int id, JSONObject config_json)
    {
        SpGuideConfigBrief brief = new SpGuideConfigBrief();
        brief.m_id = id;

        JSONObject content_json = config_json["b"];
        brief.m_guide_id = (int)content_json[0].l;
        brief.m_target_id = (int)content_json[1].l;
        brief.m_target_num = (int)content_json[2].l;
        brief.m_target_level = (int)content_json[3].l;

        brief.m_temp_guide_id = -1;
        brief.m_force = false;
        brief.m_label_list = new List<string>();

        JSONObject content_json_guide = config_json["g"];

        Dictionary<int, string> label_dict = DocmData.GetguideDict();
        if (JSONObject.IsValid(content_json_guide) && content_json_guide.list_count > 0)
        {
            brief.m_temp_guide_id = (int)content_json_guide[0].l;
            brief.m_force = ((int)content_json_guide[1].l == 1) ? true : false;

            for (int i = 0; i < content_json_guide[2].list_count; ++i)
            {
                int label_id = (int)content_json_guide[2][i].l;
                string label_content = "label_id is not exist, label_id="+label_id;
                if (label_dict.ContainsKey(label_id))
                {
                    label_content = label_dict[label_id];
                }

                brief.m_label_list.Add(label_content);
            }
        }

        return brief;
    }

    public static MdNetParam RequestFinishSpGuide(int guide_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "person_guide");
        param.AddParam("key0", guide_id);

        return param;
    }

    /// <summary>
    /// True only when the stored id is positive and the config has a key for it; an id of 0 or
    /// below gives false even if such a key exists.
    /// </summary>
    public static bool HasTaskTips()
    {
        int sp_guide_id = UserData.GetSpGuideId();

        bool guide_valid = false;
        JSONObject config_json = OpData.GetSpGuideConfig();
        if (JSONObject.IsValid(config_json) && config_json.HasField(sp_guide_id.ToString()))
        {
            guide_valid = true;
        }

        return sp_guide_id > 0 && guide_valid;
    }

    /// <summary>
    /// Called by the polling helper after its checks pass; StartGuide still re-checks CanStartGuide
    /// because this path is not forced.
    /// </summary>
    public static void PopTaskRewardTips()
    {
        int sp_guide_id = UserData.GetSpGuideId();
        if (sp_guide_id <= 0 )
        {
            return;
        }

        JSONObject config_json = OpData.GetSpGuideConfig();
        if (JSONObject.IsValid(config_json) && config_json.HasField(sp_guide_id.ToString()))
        {
            JSONObject content_json = config_json[sp_guide_id.ToString()];

            SpGuideConfigBrief guide_config = ParseSpGuideConfig(sp_guide_id, content_json);

            StartGuide(guide_config);
        }
        else
        {
            Debug.LogError("sp_guide_config json or guide id is invalid, guide_id =" + sp_guide_id);
        }
    }

}
