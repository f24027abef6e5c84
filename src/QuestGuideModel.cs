/*
 * Turns task and quest types from game data into guide descriptions and decides whether a guide
 * can run. There are two parallel paths. HasTaskGuide and GetBaseQuestGuideByCondition accept one
 * set of related quest types; HasQuestGuide and GetBaseQuestGuideByQuest accept another. Both fill
 * a BaseQuestGuide with a guide type, target id, level-up mode, target count and target level.
 * CheckGuideForce then uses the guide type, target id and level-up mode to inspect building or
 * research state. RequestQuestFinish builds the server request that completes a guide.
 */
using UnityEngine;

public class QuestGuideModel: MonoBehaviour
{
    public QuestGuideModel()
    {
    }

    /// <summary>
    /// Reads op_quest_guide.json from the protocol path on every call and returns the member keyed
    /// by the guide type's decimal text, so type 101 reads key "101".
    /// </summary>
    public static JSONObject FakeLoad(int quest_guide_type)
    {
        string path = Util.GetProtocolPath() + "op_quest_guide.json";
        string text = CFileUtil.LoadFile(path);
        JSONObject json = new JSONObject(text);
        return json[quest_guide_type.ToString()];
    }

    /// <summary>
    /// Returns true exactly for the types that GetBaseQuestGuideByCondition maps. The explicit
    /// false list and the default give the same answer, so 15 or 99 both yield false.
    /// </summary>
    public static bool HasTaskGuide(int type, int quest_id=0)
    {
        bool ret = false;
        switch(type)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 23:
            case 24:
            case 25:
            case 26:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 36:
            case 37:
            case 38:
            case 39:
            case 41:
            case 42:
            case 46:
            case 47:
            case 52:
            case 53:
            case 54:
            case 55:
            case 56:
            case 57:
            case 58:
            case 60:
            case 61:
            case 62:
            case 63:
            case 64:
            case 65:
            case 66:
            case 68:
            case 69:
            case 70:
            case 76:
            case 77:
            case 78:
                ret = true;
                break;

            case 15:
            case 22:
            case 27:
            case 40:
            case 43:
            case 44:
            case 45:
            case 48:
            case 49:
            case 50:
            case 51:
            case 59:
            case 67:
            case 71:
            case 72:
            case 73:
            case 74:
            case 75:
                ret = false;
                break;

            default:
                ret = false;
                break;
        }

        return ret; 
    }

    /// <summary>
    /// Any type not listed keeps guide type -1 and target id -1, matching HasTaskGuide's false
    /// answers. Only cases that assign target_id carry the caller's target forward.
    /// </summary>
    public static BaseQuestGuide GetBaseQuestGuideByCondition(int related_quest_type, int related_target_id, int related_target_num=0,int related_tatget_level=0)
    {
        BaseQuestGuide base_quest_guide = new BaseQuestGuide();
        int quest_guide_type = -1;
        int target_id = -1;
        int level_up_type = 0;
        // Most entries map type n to guide 99 + n, such as 1 to 100 and 29 to 128. Several share a
        // guide: 31 to 33 and 62 to 66 all become 130, and 2, 41, 46, 47 and 52 to 58 all become
        // 101.
        switch(related_quest_type)
        {
            case 1:
                quest_guide_type = 100;
                target_id = related_target_id;
                break;
            // Level-up mode 2 makes CheckGuideForce use GetMiddleLevelCommonStatusLocation with
            // the passed id and level.
            case 2:
                target_id = related_target_id;
                quest_guide_type = 101;
                level_up_type = 2;
                break;
            case 3:
                quest_guide_type = 102;
                target_id = related_target_id;
                break;
            case 4:
                quest_guide_type = 103;
                target_id = related_target_id;
                break;
            case 5:
                quest_guide_type = 104;
                target_id = related_target_id;
                break;
            case 6:
                quest_guide_type = 105;
                target_id = related_target_id;
                break;
            case 7:
                quest_guide_type = 106;
                target_id = related_target_id;
                break;
            case 8:
                quest_guide_type = 107;
                target_id = related_target_id;
                break;
            case 9:
                quest_guide_type = 108;
                target_id = related_target_id;
                break;
            case 10:
                quest_guide_type = 109;
                target_id = related_target_id;
                break;
            case 11:
                quest_guide_type = 110;
                target_id = related_target_id;
                break;
            case 12:
                quest_guide_type = 111;
                break;
            case 13:
                quest_guide_type = 112;
                break;
            case 14:
                quest_guide_type = 113;
                break;
            case 16:
                quest_guide_type = 115;
                break;
            case 17:
                quest_guide_type = 116;
                target_id = related_target_id;
                break;
            case 18:
                quest_guide_type = 117;
                break;
            case 19:
                quest_guide_type = 118;
                break;
            case 20:
                quest_guide_type = 119;
                break;
            case 21:
                quest_guide_type = 120;
                break;
            case 23:
                quest_guide_type = 122;
                break;
            case 24:
                quest_guide_type = 123;
                break;
            case 25:
                quest_guide_type = 124;
                break;
            case 26:
                quest_guide_type = 125;
                break;
            case 28:
                quest_guide_type = 127;
                break;
            case 29:
                quest_guide_type = 128;
                break;
            case 30:
                quest_guide_type = 129;
                target_id = related_target_id;
                break;
            case 31:
                quest_guide_type = 130;
                target_id = related_target_id;
                break;
            case 32:
                quest_guide_type = 130;
                target_id = related_target_id;
                break;
            case 33:
                quest_guide_type = 130;
                target_id = related_target_id;
                break;
            case 34:
                quest_guide_type = 131;
                target_id = related_target_id;
                break;
            case 35:
                quest_guide_type = 132;
                break;
            case 36:
                quest_guide_type = 133;
                break;
            case 37:
                quest_guide_type = 134;
                break;
            case 38:
                quest_guide_type = 135;
                break;
            case 39:
                quest_guide_type = 136;
                target_id = related_target_id;
                break;
            // These upgrade cases ignore related_target_id and take the id of the building
            // attribute for a fixed building type; type 41 uses building type 14. Mode 1 makes
            // CheckGuideForce examine the lowest-level building of that function.
            case 41:
                quest_guide_type = 101;
                target_id = BuildingModel.GetBuildingAttrByType(14).m_id;
                level_up_type = 1;
                break;
            // Cases 42 and 60 reuse guides 103 and 107 without a target, leaving target id -1.
            case 42:
                quest_guide_type = 103;
                break;
            case 46:
                quest_guide_type = 101;
                target_id = BuildingModel.GetBuildingAttrByType(5).m_id;
                level_up_type = 1;
                break;
            case 47:
                quest_guide_type = 101;
                target_id = BuildingModel.GetBuildingAttrByType(23).m_id;
                level_up_type = 1;
                break;
            case 52:
                quest_guide_type = 101;
                target_id = BuildingModel.GetBuildingAttrByType(6).m_id;
                level_up_type = 1;
                break;
            case 53:
                quest_guide_type = 101;
                target_id = BuildingModel.GetBuildingAttrByType(6).m_id;
                level_up_type = 1;
                break;
            case 54:
                quest_guide_type = 101;
                target_id = BuildingModel.GetBuildingAttrByType(15).m_id;
                level_up_type = 1;
                break;
            case 55:
                quest_guide_type = 101;
                target_id = BuildingModel.GetBuildingAttrByType(16).m_id;
                level_up_type = 1;
                break;
            case 56:
                quest_guide_type = 101;
                target_id = BuildingModel.GetBuildingAttrByType(17).m_id;
                level_up_type = 1;
                break;
            case 57:
                quest_guide_type = 101;
                target_id = BuildingModel.GetBuildingAttrByType(18).m_id;
                level_up_type = 1;
                break;
            case 58:
                quest_guide_type = 101;
                target_id = BuildingModel.GetBuildingAttrByType(12).m_id;
                level_up_type = 1;
                break;
            case 60:
                quest_guide_type = 107;
                break;
            case 61:
                quest_guide_type = 144;
                target_id = related_target_id;
                break;
            case 62:
            case 63:
            case 64:
            case 65:
            case 66:
                quest_guide_type = 130;
                target_id = related_target_id;
                break;
            case 68:
                quest_guide_type = 146;
                target_id = related_target_id;
                break;
            case 69:
                quest_guide_type = 147;
                break;
            case 70:
                quest_guide_type = 148;
                break;
            case 76:
                quest_guide_type = 149;
                break;
            case 77:
                quest_guide_type = 151;
                break;
            case 78:
                quest_guide_type = 153;
                break;
        }

        
        
        // Target count and level are copied from the caller unchanged for every type.
        base_quest_guide.m_quest_guide_type = quest_guide_type;
        base_quest_guide.m_target_id = target_id;
        base_quest_guide.m_level_up_type = level_up_type;
        base_quest_guide.m_target_num = related_target_num;
        base_quest_guide.m_target_level = related_tatget_level;

       return base_quest_guide;
    }

    /// <summary>
    /// Guide types below 300 become a task_operate request with a key0 chosen per type. Only 111,
    /// 113, 115, 121, 129 and 153 are recognised; any other type below 300 returns null. Types 300
    /// and above become a finish_guide request carrying sp_guide_id. The request is built and
    /// returned, not sent here.
    /// </summary>
    public static MdNetParam RequestQuestFinish(int quest_guide_type, int id=-1, int sp_guide_id=-1)
    {
        int key0 = -1;
        int key1 = id;

        if(quest_guide_type < 300)
        {
            if(quest_guide_type == 111)
            {
                key0 = 4;
            }
            else if(quest_guide_type == 113)
            {
                key0 = 1;
            }
            else if(quest_guide_type == 115)
            {
                key0 = 2;
            }
            else if(quest_guide_type == 121)
            {
                key0 = 3;
            }
            else if (quest_guide_type == 129)
            {
                key0 = 0;
                key1 = id;
            }
            else if (quest_guide_type == 153)
            {
                key0 = 5;
            }

            if(key0 != -1)
            {
                // Both request kinds use Const.s_server_url; only the action name and keys differ.
                MdNetParam finish_task = new MdNetParam(Const.s_server_url, "task_operate");
                finish_task.AddParam("key0", key0);
                // key1 is added only when an id was given. RequestQuestFinish(111) sends key0 = 4
                // alone, while RequestQuestFinish(129, 7) sends key0 = 0 and key1 = 7.
                if (key1 != -1)
                {
                    finish_task.AddParam("key1", key1);
                }
                return finish_task;
            }
        }
        else
        {
            MdNetParam finish_guide = new MdNetParam(Const.s_server_url, "finish_guide");
            finish_guide.AddParam("key0", sp_guide_id);
            return finish_guide;
        }
        return null;
     }

     /// <summary>
     /// Accepts exactly the types that GetBaseQuestGuideByQuest maps: 0, 1, 2, 5 and 15.
     /// </summary>
     public static bool HasQuestGuide(int type, int quest_id=0)
     {
        bool ret = false;
        switch (type)
        {
                case 0:
                case 1:
                case 2:
                case 5:
                case 15:
            ret = true;
            break;

            default:
            ret = false;
            break;
        }
        return ret; 
     }

     /// <summary>
     /// Level-up mode and target level are always 0 on this path, so a 101 guide from type 0 checks
     /// the highest-level building of the target's function.
     /// </summary>
     public static BaseQuestGuide GetBaseQuestGuideByQuest(int related_quest_type, int related_target_id, int related_target_num=0)
     {
        BaseQuestGuide base_quest_guide = new BaseQuestGuide();
        int quest_guide_type = -1;
        int target_id = -1;
        int level_up_type = 0;
        switch(related_quest_type)
        {

            // Quest type 0 maps to upgrade guide 101 on the passed target.
            case 0: 
                quest_guide_type = 101;
                target_id = related_target_id;
                break;
           
            case 1:
                {
                    // A build target that already has a construction position gets guide 150
                    // instead of 100. CheckGuideForce has no case for 150, so it reports true for
                    // it.
                    int pos = BuildingModel.GetConstructBuildingPos(related_target_id);
                    if (pos == -1)
                    {
                        quest_guide_type = 100;
                    }
                    else
                    {
                        quest_guide_type = 150;
                    }
                }
                target_id = related_target_id;
                break;

            case 2:
                quest_guide_type = 103;
                target_id = related_target_id;
                break;

            case 5:
                quest_guide_type = 107;
                target_id = related_target_id;
                break;

            case 15: 
                quest_guide_type = 109;
                target_id = related_target_id;
                break;
        }

        
        
        base_quest_guide.m_quest_guide_type = quest_guide_type;
        base_quest_guide.m_target_id = target_id;
        base_quest_guide.m_level_up_type = level_up_type;
        base_quest_guide.m_target_num = related_target_num;
        base_quest_guide.m_target_level = 0;

       return base_quest_guide;
     }

    /// <summary>
    /// Returns true for any guide type without a case, including 107, 109 and 150. For the handled
    /// types, the result is true only when the looked-up building or research reports status 0, and
    /// false when no position is found.
    /// </summary>
    public static bool CheckGuideForce(int type, int id, int level, int level_up_type=0, Vector3 camera_pos=new Vector3())
    {
        bool result = true;
        switch (type)
        {
            case 100:
                // A building still to be built has no position yet (-1).
                result = BuildingModel.GetBuildingDetail(id, level, -1).m_build_status == 0 ? true : false;
                break;
            case 101:
                int pos = 0;
                // Level-up mode chooses which building is examined: 0 the highest level of the
                // function, 1 the lowest, and 2 the one matching the given id and level.
                if(level_up_type == 0)
                {
                    // Max and min lookups both start from the function type of the attribute with
                    // this id, so any building of that function may be chosen.
                    pos = BuildingModel.GetMaxLevelCommonStatusLocation(BuildingModel.GetBuildingAttribute(id).m_function_type); 
                }
                else if(level_up_type == 1)
                {
                    pos = BuildingModel.GetMinLevelCommonStatusLocation(BuildingModel.GetBuildingAttribute(id).m_function_type);
                }
                else if(level_up_type == 2)
                {
                    pos = BuildingModel.GetMiddleLevelCommonStatusLocation(id, level);
                }
                else
                {
                    Debug.LogError("level_up_type is error, level_up_type="+level_up_type);
                }

                // A position of -1 gives false without reading any building detail.
                if(pos == -1)
                {
                    result = false;
                }
                else
                {
                    result = BuildingModel.GetBuildingDetailByPos(pos).m_build_status == 0 ? true : false;
                }
                break;

            case 103:
                // Research guides check the research id directly, without a position lookup.
                result = ResearchModel.GetResearchDetail(id).m_research_status == 0 ? true : false;

                break;
            case 102:
                // The demolition target is the obstacle nearest camera_pos, which defaults to the
                // origin when it is not passed.
                int demolish_pos = BuildingModel.GetNearestObstaclePos(camera_pos);
                if(demolish_pos == -1)
                {
                    result = false;
                }
                else
                {
                    // The obstacle's detail is read by position, as in the upgrade case.
                    result = BuildingModel.GetBuildingDetailByPos(demolish_pos).m_build_status == 0 ? true : false;
                }
                break;

        }
        return result;
    }
}
