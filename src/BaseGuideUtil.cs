/*
 * Builds and hands out the ordered steps of one tutorial guide. The constructor reads the guide's
 * JSON node from OpData's quest guide config, keyed by the guide type or by a template id when one
 * is given. It turns each element of that node into a BaseGuideStep. For some action types the
 * click target is not taken from the config but worked out from the current building, city or
 * research state, by guide type. If such a lookup fails, the guide is flagged invalid and step
 * building stops. Callers check IsInvalidGuide and IsFinish and pull steps one at a time with
 * NextStep, which advances a shared cursor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

class BaseGuideUtil
{
    /// <summary>
    /// Index of the step NextStep returns next; IsFinish compares it with the step count, and
    /// NextStep resets it to 0 when it discards an invalid guide.
    /// </summary>
    int m_cur_index;
    /// <summary>
    /// Created and filled by GetQuestGuide during construction, so it is never null afterwards;
    /// NextStep empties it when the guide is invalid.
    /// </summary>
    List<BaseGuideStep> m_step_list;
    /// <summary>
    /// Config key for the steps, unless a template id is set, and the switch selector for target
    /// resolution, special click objects and window closing.
    /// </summary>
    int m_guide_type = -1;
    /// <summary>
    /// Passed to BuildingModel.GetBuildingAttribute for guide types 100, 101 and 150, to
    /// ResearchModel for 103 and 152, and to TrainModel for 107; for the other list-item branches
    /// it is written straight into the target name.
    /// </summary>
    int m_id = -1;
    /// <summary>
    /// When true, every step's base id is forced to 2 and the config's baseid is ignored.
    /// </summary>
    bool m_extend_base_type;
    /// <summary>
    /// Read only by guide type 101, to choose between the max-level, min-level and target-level
    /// location lookups; any other value leaves the target unchanged.
    /// </summary>
    int m_level_up_type; //0:max level; 1:minimal level; 2: respective level
    public int m_target_num;
    /// <summary>
    /// Only level-up type 2 uses it, passing it with m_id to GetMiddleLevelCommonStatusLocation.
    /// </summary>
    public int m_target_level;
    /// <summary>
    /// Replacement caption texts, consumed in step order by UpdateCaptionLabel when a template is
    /// used; may be null.
    /// </summary>
    List<string> m_label_list;
    /// <summary>
    /// -1 means no template. Any other value selects the config node instead of the guide type, and
    /// it also turns on the label-list and force-flag overrides.
    /// </summary>
    int m_guide_template_id = -1;
    /// <summary>
    /// Next unused entry of m_label_list; it is shared across all steps, so each replacement label
    /// is given out at most once.
    /// </summary>
    int m_label_list_idx = 0;
    /// <summary>
    /// Set when a target lookup returns -1. It stops further step building and makes NextStep
    /// discard the whole guide.
    /// </summary>
    bool m_invalid_guide = false;
    /// <summary>
    /// Replaces every step's forcecheck value, but only when a template id is set.
    /// </summary>
    bool m_force;
    /// <summary>
    /// When not null or empty, replaces the people icon of every step.
    /// </summary>
    string m_icon_name;

    /// <summary>
    /// Counts the steps appended so far; GetQuestGuide resets it to 0 before its loop.
    /// </summary>
    int m_step_idx;

    public BaseGuideUtil(int quest_guide_type, int id, bool extend_base_type, int level_up_type, Vector3 camera_pos, int target_num = 0, int target_level = 0,
        int guide_template_id = -1, List<string> label_list = null, bool force = false, string icon_name = null)
    {
        m_id = id;
        m_guide_type = quest_guide_type;
        m_extend_base_type = extend_base_type;
        m_level_up_type = level_up_type;
        m_cur_index = 0;
        m_target_num = target_num;
        m_target_level = target_level;
        m_guide_template_id = guide_template_id;
        m_label_list = label_list;
        m_label_list_idx = 0;
        m_force = force;
        m_icon_name = icon_name;

        // Steps are built only after every field above is set, because GetQuestGuide reads them.
        // camera_pos is used only during this call, to find build spots and the nearest obstacle,
        // so the steps reflect the camera and game state at construction time.
        GetQuestGuide(camera_pos);
    }

    /// <summary>
    /// True once the cursor has passed the last step. It is also true at once when the config gave
    /// no valid node, which leaves the list empty, and right after NextStep has cleared an invalid
    /// guide.
    /// </summary>
    public bool IsFinish()
    {

        if (m_cur_index >= m_step_list.Count)
            return true;

        return false;
    }

    public bool IsInvalidGuide()
    {
        return m_invalid_guide;
    }


    /// <summary>
    /// The answer depends only on m_guide_type; a template id plays no part here.
    /// </summary>
    public bool IsNeedCloseAllWindow()
    {
        switch (m_guide_type)
        {
            // guide type that cant not close all window
            case 152:
            case 154:
            case 300:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// For an invalid guide this empties the list and resets the cursor, so IsFinish becomes true,
    /// and it returns a new step with action type -1. Otherwise it returns the stored step at the
    /// cursor and advances the cursor. Past the end, it returns a new BaseGuideStep that was never
    /// filled from config.
    /// </summary>
    public BaseGuideStep NextStep()
    {
        var ret = new BaseGuideStep();

        if (m_invalid_guide)
        {
            m_cur_index = 0;
            m_step_list.Clear();
            ret.m_action_type = -1;

        }
        else if (m_cur_index < m_step_list.Count)
        {
            ret = m_step_list[m_cur_index];
            m_cur_index++;
        }
        return ret;
    }

    /// <summary>
    /// Looks up the label text by id. If the lookup fails, the text falls back to "label" plus the
    /// id, so id 42 gives "label42". Outside release builds the user id is appended, giving
    /// "label42 , uid= " followed by the id.
    /// </summary>
    string GetGuideLabel(int id)
    {
        var ret = "label" + id;
        var label = string.Empty;
        if (DocmData.TryguideById(id, ref label))
        {
            ret = label;
        }
        if (!Const.IS_RELEASE)
        {
            ret = ret + " , uid= " + UserData.GetUserId();
        }

        return ret;
    }

    
    /// <summary>
    /// Each element of the guide's config node becomes one step, in array order. Keys checked with
    /// HasField get defaults when absent; the remaining keys are read without a presence check.
    /// </summary>
    void GetQuestGuide(Vector3 camera_pos)
    {
        m_step_list = new List<BaseGuideStep>();

        JSONObject j_root = OpData.GetQuestGuideConfig();

        JSONObject j_quest_guide = j_root[m_guide_type.ToString()];
        // A template id replaces the guide type only as the config key. Target resolution and
        // HandleSpecialClickObj still switch on m_guide_type.
        if (m_guide_template_id != -1)
        {
            j_quest_guide = j_root[m_guide_template_id.ToString()];
        }
        

        // When the node is not valid, the step list stays empty after the error log, so IsFinish
        // is true and NextStep returns an unfilled step.
        if (JSONObject.IsValid(j_quest_guide))
        {
            int building_id = -1;
            m_step_idx = 0;
            for (int i = 0; i < j_quest_guide.list_count; i++)
            {
                // The flag is checked before each node, so the step whose lookup failed is still
                // completed and added. NextStep later clears the whole list anyway.
                if (m_invalid_guide)
                    break;

                var j_node = j_quest_guide[i];
                BaseGuideStep step = new BaseGuideStep();
                step.m_action_type = (int)j_node["actiontype"].l;
                step.m_scene_type = (int)j_node["scenetype"].l;
                if (m_extend_base_type) {
                    step.m_base_id = 2;
                }
                else {
                    step.m_base_id = (int)j_node["baseid"].l;
                }
                step.m_click_button_type = (int)j_node["click_button_type"].l;

                // Action types 0, 6, 7 and 8 copy the click object as given, and 1 and 3 treat it
                // as a building id. Types 2 and 4 compute it from game state by guide type. Any
                // other action type does not assign the target here.
                switch (step.m_action_type)
                {
                    case 0:
                    case 6:
                    case 7:
                    case 8:
                        step.m_target_click_obj = j_node["clickobj"].str;
                        break;
                    case 1:
                    case 3:
                        // The click object from the config holds the building id; the parsed id
                        // picks the building whose highest-level location is targeted.
                        step.m_target_click_obj = j_node["clickobj"].str;
                        // If parsing fails, building_id becomes 0 and the attribute lookup uses 0.
                        // Example: clickobj "12" looks up building 12; if the highest-level
                        // location of its function type is 5, the target becomes "[5]place".
                        int.TryParse(step.m_target_click_obj, out building_id);
                        var building_attr = BuildingModel.GetBuildingAttribute(building_id);
                        var building_index = BuildingModel.GetMaxLevelCommonStatusLocation(building_attr.m_function_type);
                        if (building_index != -1)
                        {
                            step.m_target_click_obj = "[" + building_index.ToString() + "]place";
                        }
                        else
                        {
                            Debug.LogError("invalid guide here");
                            m_invalid_guide = true;
                        }
                        break;
                    case 2:
                        // The config's click button type decides whether this points at a map
                        // location or at a list item.
                        GetClickObjByGuideType(ref step.m_target_click_obj, step.m_click_button_type, camera_pos);
                        break;
                    case 4:
                        // Always resolves a map location; the click button type is not consulted.
                        GetTargetbjByGuideType(ref step.m_target_click_obj, camera_pos);
                        break;
                }
                step.m_sub_target_click_obj = j_node["subclickobj"].str;
                step.m_force_check = j_node["forcecheck"].b;
                step.m_camera = j_node["camera"].str;
                step.m_scroll_camera_name = j_node["scrollcamera"].str;
                step.m_scroll_camera_pos = (float)j_node["scrollcamerapos"].n;

                step.m_black_layer = j_node["blacklayer"].b;
                var label_id = (int)(j_node["labelid"].l);
                // This label may still be replaced further down for caption status 1 or 2.
                step.m_label = GetGuideLabel(label_id);
                step.m_people_icon_name = j_node["people"].str;
                step.m_caption_status = (int)j_node["captionstatus"].l;
                step.m_param = j_node["param"].str;
                if (j_node.HasField("msg_recev_obj"))
                {
                    step.m_msg_recev_obj = j_node["msg_recev_obj"].str;
                }
                else
                {
                    step.m_msg_recev_obj = string.Empty;
                }

                // A missing arrow direction defaults to 1.
                if (j_node.HasField("arrow_direction"))
                {
                    step.m_arrow_direction = (int)j_node["arrow_direction"].l;
                }
                else
                {
                    step.m_arrow_direction = 1;
                }

                // The iPad direction falls back to the regular direction resolved just above, so
                // that block must run first.
                if (j_node.HasField("ipad_arrow_direction"))
                {
                    step.m_ipad_arrow_direction = (int)j_node["ipad_arrow_direction"].l;
                }
                else
                {
                    step.m_ipad_arrow_direction = step.m_arrow_direction;
                }

                // Arrows are shown unless the node sets show_arrow to false.
                step.m_show_arrow = true;
                if (j_node.HasField("show_arrow"))
                {
                    step.m_show_arrow = j_node["show_arrow"].b;
                }

                if (j_node.HasField("target_border"))
                {
                    step.m_target_border = (int)j_node["target_border"].l;
                }
                else
                {
                    step.m_target_border = 0;
                }

                
                if (j_node.HasField("delay_time"))
                {
                    step.m_delay_time = (float)j_node["delay_time"].n;
                }
                else
                {
                    step.m_delay_time = 0f;
                }

                // Only these steps consume m_label_list entries, one each, in step order. Outside
                // release builds, a label that is not replaced carries both the GetGuideLabel uid
                // suffix and the longer suffix added here.
                if (step.m_caption_status == 1 || step.m_caption_status == 2)
                {
                    step.m_label = UpdateCaptionLabel(step.m_label);
                }

                // template
                step.m_force_check = m_guide_template_id != -1 ? m_force : step.m_force_check;
                
                if (!string.IsNullOrEmpty(m_icon_name))
                {
                    step.m_people_icon_name = m_icon_name;
                }

                // Runs last so it sees the target chosen by the action-type switch. It is keyed on
                // m_guide_type even when a template selected the config node.
                step.m_target_click_obj = HandleSpecialClickObj(m_guide_type, step);

                m_step_list.Add(step);
                m_step_idx++;
            }
        }
        else
        {
            Debug.LogError("invalid jason, guide_type =[" + m_guide_type.ToString() + "]");
        }
    }

    /// <summary>
    /// For guide types 225 and 226, a target containing "buff_normal_list_item" is swapped for the
    /// name BuffInfoModel returns for this step. Null, empty and all other targets are returned
    /// unchanged.
    /// </summary>
    string HandleSpecialClickObj(int guide_type, BaseGuideStep step)
    {
        var ret = step.m_target_click_obj;
        switch (guide_type)
        {
            case 225:
            case 226:
                if (!string.IsNullOrEmpty(ret) && ret.Contains("buff_normal_list_item"))
                {
                    ret = BuffInfoModel.GetGuideBuffNormalListItemName(step);
                }
                break;

        }
        return ret;
    }

    /// <summary>
    /// Click button type 2 points at a building location on the map, usually written as
    /// "[index]place", so index 7 gives "[7]place". Button types 0 and 1 point at list items by id
    /// or index. A lookup returning -1 sets m_invalid_guide, yet the target string is still
    /// written, for example "[-1]place". A guide type or button type with no branch leaves
    /// target_click_obj as it was passed in.
    /// </summary>
    void GetClickObjByGuideType(ref string target_click_obj, int click_btn_type, Vector3 camera_pos)
    {
        var location_index = -1;
        int research_index = -1;
        switch (m_guide_type)
        {
            // GUIDE_TYPE_UPGRAGE_BUILDING, _BY_BUILD_TYPE, _BY_BUILD_TYPE_AND_TARGET_LEVEL,
            case 101:
                // 0 targets the highest-level location of this building's function type, 1 the
                // lowest, and 2 the location found from m_id and m_target_level.
                if (m_level_up_type == 0)
                {
                    location_index = BuildingModel.GetMaxLevelCommonStatusLocation(BuildingModel.GetBuildingAttribute(m_id).m_function_type);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                else if (m_level_up_type == 1)
                {
                    location_index = BuildingModel.GetMinLevelCommonStatusLocation(BuildingModel.GetBuildingAttribute(m_id).m_function_type);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                else if (m_level_up_type == 2)
                {
                    location_index = BuildingModel.GetMiddleLevelCommonStatusLocation(m_id, m_target_level);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if(m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                break;


            // GUIDE_TYPE_BUILD_BUILDING, _BY_BUILD_TYPE
            case 100:
                // CityModel is asked for a free spot that fits the building's size near the
                // camera's x and y. The target is the bare index, with no brackets or suffix. On
                // failure, an error dialog carrying error text 10075 is also broadcast.
                if (click_btn_type == 2)
                {
                    location_index = CityModel.GetValidPosByCameraPos(BuildingModel.GetBuildingAttribute(m_id).m_size, camera_pos.x, camera_pos.y);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                        
                        Hashtable evt_data = new Hashtable();
                        evt_data.Add("content", DocmData.GetErrorDesc(10075));
                        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), evt_data);
                    }
                    target_click_obj = location_index.ToString();
                }
                else if (click_btn_type == 1)
                {
                    // Example: m_id 5 gives "[5]building_list_item".
                    target_click_obj = "[" + m_id + "]building_list_item";
                }
                break;

            
            // GUIDE_UPGRADE_ONGOING_BUILDING
            case 150:
                var building = BuildingModel.GetBuildingAttribute(m_id);
                location_index = BuildingModel.GetUpgradingBuildingPos(m_id);
                m_invalid_guide = location_index == -1 ? true : false;
                if (m_invalid_guide)
                {
                    Debug.LogError("invalid guide here");
                }
                target_click_obj = "[" + location_index.ToString() + "]place";
                break;


            // GUIDE_TYPE_REMOVE_OBSTALCE, _BY_BUILD_TYPE
            case 102:
                if (click_btn_type == 2)
                {
                    // Picks the obstacle nearest the camera; a failure here sets the flag without
                    // logging.
                    location_index = BuildingModel.GetNearestObstaclePos(camera_pos);
                    m_invalid_guide = location_index == -1 ? true : false;

                    target_click_obj = location_index.AddParam() + "place";
                }
                break;


            // GUIDE_TYPE_TECH, _BY_RESEARCH_TYPE, _BY_TECH_ID
            case 103:
                // Button 2 uses the highest-level location of function type 2. Button 0 names the
                // research category's list item, and button 1 names the item's index in the
                // research brief list.
                if (click_btn_type == 2)
                {
                    location_index = BuildingModel.GetMaxLevelLocation(2);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                else if (click_btn_type == 0)
                {
                    target_click_obj = "[" + ResearchModel.GetResearchCategory(m_id) + "]research_list_item";
                }
                else if (click_btn_type == 1)
                {
                    research_index = ResearchModel.GetIndexInResearchBriefListByID(m_id);
                    m_invalid_guide = research_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + research_index.ToString() + "]tech_item";
                }
                break;


            // GUIDE_TYPE_TRAIN
            case 107:
                if (click_btn_type == 2)
                {
                    // The location is the highest-level building whose function type matches the
                    // troop brief's function type.
                    location_index = BuildingModel.GetMaxLevelCommonStatusLocation(TrainModel.GetTroopBrief(m_id).m_function_type);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                else if (click_btn_type == 1)
                {
                    target_click_obj = m_id.AddParam() + "train_list_item";
                }
                break;

            // GUIDE_TYPE_HEAL
            case 109:
                if (click_btn_type == 2)
                {
                    // Guide types 109 and 110 both look up function type 1.
                    location_index = BuildingModel.GetMaxLevelCommonStatusLocation(1);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                else if (click_btn_type == 1)
                {
                    target_click_obj = m_id.AddParam() + "heal_list_item";
                }
                break;

            // GUIDE_TYPE_HOSPITAL_HEAL
            case 110:
                if (click_btn_type == 2)
                {
                    location_index = BuildingModel.GetMaxLevelCommonStatusLocation(1);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                break;

            // GUIDE_TYPE_BARRACK_FIRE_FORGE_HERO_TRAIN
            case 140:
                if (click_btn_type == 2)
                {
                    // Function type 3 also serves 141 and 142, but only 140 has a list-item branch
                    // for button type 1.
                    location_index = BuildingModel.GetMaxLevelCommonStatusLocation(3);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                else if (click_btn_type == 1)
                {
                    target_click_obj = "[" + m_id.ToString() + "]hero_item";
                }
                break;

            // GUIDE_TYPE_BARRACK_FIRE_FORGE_REWARD
            case 137:
            case 138:
            case 139:
            case 147:
            case 148:
                if (click_btn_type == 2)
                {
                    // Five guide types share this function type 8 lookup.
                    location_index = BuildingModel.GetMaxLevelCommonStatusLocation(8);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                break;

            // GUIDE_TYPE_BARRACK_FIRE_FORGE_HERO_LIST
            case 141:
            case 142:
                if (click_btn_type == 2)
                {
                    location_index = BuildingModel.GetMaxLevelCommonStatusLocation(3);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                break;


            // GUIDE_TYPE_BLACKSMITH
            case 108:
                if (click_btn_type == 2)
                {
                    location_index = BuildingModel.GetMaxLevelCommonStatusLocation(14);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                break;


            // GUIDE_TYPE_EQUIPMENT_FORGE_NORMAL
            case 116:
                if (click_btn_type == 1)
                {
                    // Only button type 1 is handled; the other button types keep the incoming
                    // target.
                    target_click_obj = m_id.AddParam() + "normal_item";
                }
                break;

            // GUIDE_TYPE_SHOPPING_MALL_EQUIPMENT
            case 136:
                if (click_btn_type == 0)
                {
                    target_click_obj = m_id.AddParam() + "equipment_item";
                }
                break;

            // GUIDE_TYPE_RESEARCH_UPGRADE
            case 152:
                if (click_btn_type == 1)
                {
                    // Same index lookup as button 1 of guide type 103.
                    research_index = ResearchModel.GetIndexInResearchBriefListByID(m_id);
                    m_invalid_guide = research_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + research_index.ToString() + "]tech_item";
                }
                break;


            // GUIDE_TYPE_CURRENCY_STORAGE_BUILD
            case 119:
                if (click_btn_type == 2)
                {
                    location_index = BuildingModel.GetMaxLevelCommonStatusLocation(0);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                break;

            // GUIDE_TYPE_HERO_LEVEL_UP
            case 154:
                if (click_btn_type == 1)
                {
                    // The index is fixed at 0, so this branch never flags the guide invalid and
                    // always targets tech_item index 0.
                    research_index = 0;
                    m_invalid_guide = research_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = research_index.AddParam() + "tech_item";
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Resolves targets for action type 4, which here are all map locations, choosing the lookup by
    /// guide type alone. A failed lookup sets m_invalid_guide. For guide types 100, 107, 108, 109,
    /// 110 and 140 to 142 it also broadcasts an error dialog.
    /// </summary>
    void GetTargetbjByGuideType(ref string target_click_obj, Vector3 camera_pos)
    {
        var location_index = -1;
        switch (m_guide_type)
        {
            // GUIDE_TYPE_BUILD_BUILDING, _BY_BUILD_TYPE
            case 100:
                var building_attr = BuildingModel.GetBuildingAttribute(m_id);
                // Same size-and-camera search as button type 2 for guide type 100, including the
                // 10075 error dialog on failure.
                location_index = CityModel.GetValidPosByCameraPos(building_attr.m_size, camera_pos.x, camera_pos.y);
                m_invalid_guide = location_index == -1 ? true : false;
                if (m_invalid_guide)
                {
                    Debug.LogError("invalid guide here");

                    {
                        Hashtable evt_data = new Hashtable();
                        evt_data.Add("content", DocmData.GetErrorDesc(10075));
                        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), evt_data);
                    }
                }
                target_click_obj = location_index.ToString();
                break;

            // GUIDE_UPGRADE_ONGOING_BUILDING
            case 150:
                var building = BuildingModel.GetBuildingAttribute(m_id);
                location_index = BuildingModel.GetUpgradingBuildingPos(m_id);
                m_invalid_guide = location_index == -1 ? true : false;
                if (m_invalid_guide)
                {
                    Debug.LogError("invalid guide here");
                }
                target_click_obj = "[" + location_index.ToString() + "]place";
                break;

            // GUIDE_TYPE_UPGRAGE_BUILDING, _BY_BUILD_TYPE, _BY_BUILD_TYPE_AND_TARGET_LEVEL
            case 101:
                // Same three level-up choices as in GetClickObjByGuideType.
                if (m_level_up_type == 0)
                {
                    var tmp_building = BuildingModel.GetBuildingAttribute(m_id);
                    location_index = BuildingModel.GetMaxLevelCommonStatusLocation(tmp_building.m_function_type);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                else if (m_level_up_type == 1)
                {
                    var tmp_building = BuildingModel.GetBuildingAttribute(m_id);
                    location_index = BuildingModel.GetMinLevelCommonStatusLocation(tmp_building.m_function_type);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                else if (m_level_up_type == 2)
                {
                    location_index = BuildingModel.GetMiddleLevelCommonStatusLocation(m_id, m_target_level);
                    m_invalid_guide = location_index == -1 ? true : false;
                    if (m_invalid_guide)
                    {
                        Debug.LogError("invalid guide here");
                    }
                    target_click_obj = "[" + location_index.ToString() + "]place";
                }
                break;

            // GUIDE_TYPE_REMOVE_OBSTALCE, _BY_BUILD_TYPE
            case 102:
                // Unlike the button-type path, a failure here is also logged.
                location_index = BuildingModel.GetNearestObstaclePos(camera_pos);
                m_invalid_guide = location_index == -1 ? true : false;
                if (m_invalid_guide)
                {
                    Debug.LogError("invalid guide here");
                }

                target_click_obj = location_index.AddParam() + "place";
                break;


            // GUIDE_TYPE_TECH, _BY_RESEARCH_TYPE, _BY_TECH_ID
            case 103:
                // Uses GetMaxLevelCommonStatusLocation for function type 2, not the
                // GetMaxLevelLocation used by button type 2 in GetClickObjByGuideType.
                location_index = BuildingModel.GetMaxLevelCommonStatusLocation(2);
                m_invalid_guide = location_index == -1 ? true : false;
                if (m_invalid_guide)
                {
                    Debug.LogError("invalid guide here");
                }
                target_click_obj = "[" + location_index.ToString() + "]place";
                break;

            // GUIDE_TYPE_TRAIN
            case 107:
                location_index = BuildingModel.GetMaxLevelCommonStatusLocation(TrainModel.GetTroopBrief(m_id).m_function_type);
                m_invalid_guide = location_index == -1 ? true : false;
                if (m_invalid_guide)
                {
                    Debug.LogError("invalid guide here");

                    {
                        Hashtable evt_data = new Hashtable();
                        // Error text 10018 is filled with the name of the building for the troop's
                        // function type. If DocmData has no entry, the building id's digits are
                        // used as the name, so id 3 shows "3".
                        var building_id = BuildingModel.GetBuildingAttrByType(TrainModel.GetTroopBrief(m_id).m_function_type).m_id;
                        var doc_building = new DocmBaseData.Building();
                        if (!DocmData.TryBuildingById(building_id, ref doc_building))
                        {
                            doc_building.name = building_id.ToString();
                        }
                        var building_name = doc_building.name;
                        evt_data.Add("content", DocmData.GetEscLabel(DocmData.GetErrorDesc(10018), building_name));
                        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), evt_data);
                    }
                }
                target_click_obj =  "[" + location_index.ToString() + "]place";
                break;

            // GUIDE_TYPE_HEAL
            case 109:
                location_index = BuildingModel.GetMaxLevelCommonStatusLocation(1);
                m_invalid_guide = location_index == -1 ? true : false;
                if (m_invalid_guide)
                {
                    Debug.LogError("invalid guide here");

                    {
                        Hashtable evt_data = new Hashtable();
                        // Same error pattern as guide type 107, for the function type 1 building.
                        var building_id = BuildingModel.GetBuildingAttrByType(1).m_id;
                        var doc_building = new DocmBaseData.Building();
                        if (!DocmData.TryBuildingById(building_id, ref doc_building))
                        {
                            doc_building.name = building_id.ToString();
                        }
                        var building_name = doc_building.name;
                        evt_data.Add("content", DocmData.GetEscLabel(DocmData.GetErrorDesc(10018), building_name));
                        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), evt_data);
                    }
                }
                target_click_obj = "[" + location_index.ToString() + "]place";
                break;

            // GUIDE_TYPE_HOSPITAL_HEAL
            case 110:
                location_index = BuildingModel.GetMaxLevelCommonStatusLocation(1);
                m_invalid_guide = location_index == -1 ? true : false;
                if (m_invalid_guide)
                {
                    Debug.LogError("invalid guide here");

                    {
                        Hashtable evt_data = new Hashtable();
                        // Identical to guide type 109, including the dialog.
                        var building_id = BuildingModel.GetBuildingAttrByType(1).m_id;
                        var doc_building = new DocmBaseData.Building();
                        if (!DocmData.TryBuildingById(building_id, ref doc_building))
                        {
                            doc_building.name = building_id.ToString();
                        }
                        var building_name = doc_building.name;
                        evt_data.Add("content", DocmData.GetEscLabel(DocmData.GetErrorDesc(10018), building_name));
                        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), evt_data);
                    }
                }
                target_click_obj = "[" + location_index.ToString() + "]place";
                break;

            // GUIDE_TYPE_BARRACK_FIRE_FORGE_HERO_TRAIN
            case 140:
            case 141:
            case 142:
                // Guide types 140, 141 and 142 all target the function type 3 building and name it
                // in the error dialog on failure.
                location_index = BuildingModel.GetMaxLevelCommonStatusLocation(3);
                m_invalid_guide = location_index == -1 ? true : false;
                if (m_invalid_guide)
                {
                    Debug.LogError("invalid guide here");

                    {
                        Hashtable evt_data = new Hashtable();
                        var building_id = BuildingModel.GetBuildingAttrByType(3).m_id;
                        var doc_building = new DocmBaseData.Building();
                        if (!DocmData.TryBuildingById(building_id, ref doc_building))
                        {
                            doc_building.name = building_id.ToString();
                        }
                        var building_name = doc_building.name;
                        evt_data.Add("content", DocmData.GetEscLabel(DocmData.GetErrorDesc(10018), building_name));
                        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), evt_data);
                    }
                }
                target_click_obj = "[" + location_index.ToString() + "]place";
                break;


            // GUIDE_TYPE_BARRACK_FIRE_FORGE_REWARD
            case 137:
            case 138:
            case 139:
            case 147:
            case 148:
                // A failure here only logs; no dialog is broadcast.
                location_index = BuildingModel.GetMaxLevelCommonStatusLocation(8);
                m_invalid_guide = location_index == -1 ? true : false;
                if (m_invalid_guide)
                {
                    Debug.LogError("invalid guide here");
                }
                target_click_obj = "[" + location_index.ToString() + "]place";
                break;

            // GUIDE_TYPE_BLACKSMITH
            case 108:
                location_index = BuildingModel.GetMaxLevelCommonStatusLocation(14);
                m_invalid_guide = location_index == -1 ? true : false;
                if (m_invalid_guide)
                {
                    Debug.LogError("invalid guide here");

                    {
                        Hashtable evt_data = new Hashtable();
                        // Names the function type 14 building in the error dialog.
                        var building_id = BuildingModel.GetBuildingAttrByType(14).m_id;
                        var doc_building = new DocmBaseData.Building();
                        if (!DocmData.TryBuildingById(building_id, ref doc_building))
                        {
                            doc_building.name = building_id.ToString();
                        }
                        var building_name = doc_building.name;
                        evt_data.Add("content", DocmData.GetEscLabel(DocmData.GetErrorDesc(10018), building_name));
                        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), evt_data);
                    }
                }
                target_click_obj = "[" + location_index.ToString() + "]place";
                break;


            // GUIDE_TYPE_CURRENCY_STORAGE_BUILD
            case 119:
                // A failure here only logs; no dialog is broadcast.
                location_index = BuildingModel.GetMaxLevelCommonStatusLocation(0);
                m_invalid_guide = location_index == -1 ? true : false;
                if (m_invalid_guide)
                {
                    Debug.LogError("invalid guide here");
                }
                target_click_obj = "[" + location_index.ToString() + "]place";
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// The config label is replaced only when a template is set and an unused list entry remains,
    /// and each replacement consumes one entry. Example: two labels and three caption steps give
    /// entries 0 and 1 to the first two steps and the config label to the third. Outside release
    /// builds the uid, guide type and template id are appended.
    /// </summary>
    string UpdateCaptionLabel(string label)
    {
        if (m_guide_template_id != -1 && m_label_list != null && m_label_list_idx < m_label_list.Count)
        {
            label = m_label_list[m_label_list_idx];
            m_label_list_idx++;
        }
        if (!Const.IS_RELEASE)
        {
            label = label + ", uid=" + UserData.GetUserId() + ", guide_type=" + m_guide_type + ", temp_id=" + m_guide_template_id;
        }
        return label;
    }


}
