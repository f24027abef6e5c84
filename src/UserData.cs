/*
 * Serves as a static read layer over server-sent data tables. Almost every getter asks
 * DataManager.GetTable for a table by name and returns one of three things: the whole JSON, one
 * nested node, or a number or string read from it. When the table or field is absent it falls back
 * to null, 0, an empty string or a fixed default. A few members combine these reads with other
 * models, such as buff totals minus consumed skill points, energy capped by a buffed maximum, or a
 * cached BaseBasic parsed from the first city entry. Shared static state holds the current server
 * and kingdom ids, a kvk display flag, and the cached BaseBasic with its sequence marker, which
 * SwitchServer resets so the next GetBaseBasic call re-parses. The request builders create
 * MdNetParam objects against Const.s_server_url, and three of them attach a success callback that
 * refreshes the map and broadcasts a map message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserData
{
    #region Kingdom & Server Operations
    /// <summary>
    /// Both ids start at -1 and stay there until SwitchServer or SwitchKindom is called, so
    /// GetServerId and GetKindomId return -1 before any switch, and CantMoveMoveOut passes that -1
    /// straight on to ServerModel.
    /// </summary>
    static int m_current_server = -1;
    static int m_current_kindom = -1;
    /// <summary>
    /// Read and written only through the ShowKvkEvent property. It starts true and is not touched
    /// by SwitchServer or SwitchKindom, so its value carries across server changes.
    /// </summary>
    static bool show_kvk_event = true;


    /// <summary>
    /// Changes only the server id and the base sequence marker. The kingdom id set by SwitchKindom
    /// is left as it was, so a move to another kingdom needs both calls.
    /// </summary>
    public static void SwitchServer(int id)
    {
        m_current_server = id;
        // Setting -1 works because GetBaseBasic re-parses whenever the marker is below the table's
        // m_seq_num, so any sequence number above -1 triggers a fresh parse.
        m_last_update_base_seq = -1;//when switch server ,
                                    //we must reset the value to reload base data
    }

    /// <summary>
    /// Stores the kingdom id read back by GetKindomId. No cached data is invalidated here, unlike
    /// SwitchServer, which also resets the base sequence marker.
    /// </summary>
    public static void SwitchKindom(int id)
    {
        m_current_kindom = id;
    }

    public static int GetKindomId()
    {
        return m_current_kindom;
    }

    public static int GetServerId()
    {
        return m_current_server;
    }

    /// <summary>
    /// Reads the language from local config through ConfigUtil rather than from a server table, so
    /// the result does not depend on DataManager having any table loaded.
    /// </summary>
    public static int GetLanguageId()
    {
        return ConfigUtil.GetIntField(ConfigType.LANGUAGE);
    }

    /// <summary>
    /// Comes from PlayerModel's own player detail (its m_csid), not from m_current_server. It can
    /// therefore differ from GetServerId once SwitchServer has moved the client to another server.
    /// </summary>
    public static int GetBirthServerId()
    {
        return PlayerModel.GetSelfPlayerDetail().m_csid;
    }

    public static bool ShowKvkEvent
    {
        get { return show_kvk_event; }
        set { show_kvk_event = value; }
    }
    #endregion

    #region Dragon Operations
    /// <summary>
    /// Returns the dragon node only when four conditions hold: svr_player exists, it carries
    /// has_dragon, that value cast from long to int is exactly 1, and a dragon field is present. A
    /// has_dragon of 0 or 2, or an absent dragon field, gives null. GetDragonEquipJson,
    /// GetHeroEnergy and GetEnergyRecoveryTime all build on this result and inherit its null.
    /// </summary>
    public static JSONObject GetDragonJson()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("has_dragon"))
        {
            if ((int)table.m_data["has_dragon"].l == 1)
            {
                if (table.m_data.HasField("dragon"))
                {
                    return table.m_data["dragon"];
                }
                else
                    return null;
            }
            else
                return null;
        }
        else
            return null;
    }
    /// <summary>
    /// Reads has_dragon through n1 and does not look for the dragon field. It can therefore report
    /// true while GetDragonJson still returns null, when has_dragon is 1 but the dragon node itself
    /// is absent.
    /// </summary>
    public static bool HasDragon()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("has_dragon"))
        {
            return table.m_data["has_dragon"].n1 == 1;
        }
        else
            return false;
    }

    /// <summary>
    /// Two-step lookup through GetDragonJson. The result is null when there is no dragon node, or
    /// when that node has no equip field; otherwise it is the equip node itself, as stored under
    /// the dragon.
    /// </summary>
    public static JSONObject GetDragonEquipJson()
    {
        JSONObject dragon_json = UserData.GetDragonJson();
        if (dragon_json == null)
        {
            return null;
        }
        if (!dragon_json.HasField("equip"))
        {
            return null;
        }

        return dragon_json["equip"];
    }

    /// <summary>
    /// Returns the whole svr_crystal_preset object. GetCrystalPlanJsonById indexes the same table
    /// by the decimal string of an id, so preset 3 is read from key "3".
    /// </summary>
    public static JSONObject GetCrystalPlanJson()
    {
        DataTable table = DataManager.GetTable("svr_crystal_preset");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

    public static JSONObject GetCrystalPlanJsonById(int id)
    {
        DataTable table = DataManager.GetTable("svr_crystal_preset");
        if (null != table)
        {
            return table.m_data[id.ToString()];
        }

        return null;
    }
    #endregion

    #region Skill Operations
    /// <summary>
    /// Whole svr_dragon_skill object, keyed by skill id strings with point values.
    /// GetDragonSkillPoint reads one entry of it, and GetAssignedDragonSkillPoint sums all of them.
    /// </summary>
    public static JSONObject GetDragonSkillJson()
    {
        DataTable table = DataManager.GetTable("svr_dragon_skill");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

    /// <summary>
    /// Skill points are keyed by the decimal string of the skill id, so skill 12 is read from "12".
    /// An unknown id or an absent table yields 0, and the stored long is narrowed to int.
    /// </summary>
    public static int GetDragonSkillPoint(int id)
    {
        DataTable table = DataManager.GetTable("svr_dragon_skill");
        if (null != table && table.m_data.HasField(id.ToString()))
        {
            return (int)table.m_data[id.ToString()].l;
        }

        return 0;
    }

    /// <summary>
    /// Adds every value in the table by position, ignoring the keys, so the result totals points
    /// across all skills; for example {"1": 3, "7": 5} gives 8. An absent table or an empty object
    /// gives 0, and each long is cast to int before it is added.
    /// </summary>
    public static int GetAssignedDragonSkillPoint()
    {
        DataTable table = DataManager.GetTable("svr_dragon_skill");
        int sum = 0;
        if (null != table)
        {
            for (int i = 0; i < table.m_data.list_count; i++)
            {
                sum += (int)table.m_data[i].l;
            }
        }

        return sum;
    }

    /// <summary>
    /// Returns true only when svr_op_conf is valid and has is_invalid_read_name equal to 0. An
    /// absent table, invalid JSON or an absent field all leave result at its initial false, as does
    /// any non-zero value.
    /// </summary>
    public static bool CanGetRedname()
    {
        bool result = false;
        DataTable	table = DataManager.GetTable("svr_op_conf");
        if (table != null && JSONObject.IsValid(table.m_data) && table.m_data.HasField("is_invalid_read_name"))
        {
            result = table.m_data["is_invalid_read_name"].n1 == 0;
        }

        return result;
    }

    /// <summary>
    /// Lord skills live in svr_lord_skill and follow the dragon skill layout: string skill id keys
    /// mapped to point values, or null when the table is absent.
    /// </summary>
    public static JSONObject GetHeroSkillJson()
    {
        DataTable table = DataManager.GetTable("svr_lord_skill");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// Same keyed lookup as GetDragonSkillPoint, run against svr_lord_skill: the skill id as a
    /// decimal string, with 0 returned when the table or key is absent.
    /// </summary>
    public static int GetHeroSkillPoint(int id)
    {
        DataTable table = DataManager.GetTable("svr_lord_skill");
        if (null != table && table.m_data.HasField(id.ToString()))
        {
            return (int)table.m_data[id.ToString()].l;
        }
        return 0;
    }

    /// <summary>
    /// Same positional sum as GetAssignedDragonSkillPoint, over every value of svr_lord_skill
    /// regardless of key; an empty or absent table gives 0.
    /// </summary>
    public static int GetAssignedLordSkillPoint()
    {
        DataTable table = DataManager.GetTable("svr_lord_skill");
        int sum = 0;
        if (null != table)
        {
            for (int i = 0; i < table.m_data.list_count; i++)
            {
                sum += (int)table.m_data[i].l;
            }
        }

        return sum;
    }
    #endregion

    #region lord / unlock lord image
    /// <summary>
    /// Returns the raw svr_unlock_lord_image object for callers to interpret, or null when
    /// DataManager holds no such table.
    /// </summary>
    static public JSONObject GetUnlockLordImage()
    {
        DataTable table = DataManager.GetTable("svr_unlock_lord_image");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }
    #endregion

    #region monster skill operation
    /// <summary>
    /// Monster skill points use svr_dragon_monster_skill, with the same string-keyed point layout
    /// as the dragon and lord skill tables.
    /// </summary>
    public static JSONObject GetMonsterSkillJson()
    {
        DataTable table = DataManager.GetTable("svr_dragon_monster_skill");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// Keyed by the skill id's decimal string. An absent table or key gives 0, which callers cannot
    /// tell apart from a stored 0.
    /// </summary>
    public static int GetMonsterSkillPoint(int id)
    {
        DataTable table = DataManager.GetTable("svr_dragon_monster_skill");
        if (null != table && table.m_data.HasField(id.ToString()))
        {
            return (int)table.m_data[id.ToString()].l;
        }
        return 0;
    }

    /// <summary>
    /// Positional sum over every monster skill value, each cast to int. For values 2, 0 and 4 the
    /// result is 6; an absent table gives 0.
    /// </summary>
    public static int GetAssignedMonsterSkillPoint()
    {
        DataTable table = DataManager.GetTable("svr_dragon_monster_skill");
        int sum = 0;
        if (null != table)
        {
            for (int i = 0; i < table.m_data.list_count; i++)
            {
                sum += (int)table.m_data[i].l;
            }
        }

        return sum;
    }
    #endregion

    #region 特殊技能
    /// <summary>
    /// Whole svr_skill_special object. GetHeroSpecialSkillPoint below reads single entries from it
    /// by the skill id string.
    /// </summary>
    public static JSONObject GetHeroSpecialSkillJson()
    {
        DataTable table = DataManager.GetTable("svr_skill_special");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// Same keyed lookup pattern as the other skill point getters, on svr_skill_special. Absence of
    /// the table or the key gives 0.
    /// </summary>
    public static int GetHeroSpecialSkillPoint(int id)
    {
        DataTable table = DataManager.GetTable("svr_skill_special");
        if (null != table && table.m_data.HasField(id.ToString()))
        {
            return (int)table.m_data[id.ToString()].l;
        }
        return 0;
    }
    #endregion

    #region Ex队列
    /// <summary>
    /// Returns the whole svr_ex_queue object, or null when the table is absent, so callers must
    /// handle null before indexing.
    /// </summary>
    public static JSONObject GetExQueue()
    {
        DataTable table = DataManager.GetTable("svr_ex_queue");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }
    #endregion

    #region backpack data

    /// <summary>
    /// Walks svr_backpack, then the equip section, then limit_grid_num. The crystal and material
    /// methods below follow the same path under their own sections. An absent table gives a limit
    /// of 0.
    /// </summary>
    public static int GetEquipmentGridLimit()
    {
        DataTable table = DataManager.GetTable("svr_backpack");
        if (null != table)
        {
            return (int)table.m_data["equip"]["limit_grid_num"].l;
        }

        return 0;
    }

    public static int GetCrystalGridLimit()
    {
        DataTable table = DataManager.GetTable("svr_backpack");
        if (null != table)
        {
            return (int)table.m_data["crystal"]["limit_grid_num"].l;
        }

        return 0;
    }

    public static int GetMaterialGridLimit()
    {
        DataTable table = DataManager.GetTable("svr_backpack");
        if (null != table)
        {
            return (int)table.m_data["material"]["limit_grid_num"].l;
        }

        return 0;
    }

    /// <summary>
    /// Get user's equipment list data.
    /// </summary>
    public static JSONObject GetUserEquipmentListJson()
    {
        DataTable table = DataManager.GetTable("svr_backpack");
        if (null != table)
        {
            // Returns the equip_list node under the equip section. GetUserEquipmentJson below
            // reads one entry of the same node by bag index.
            return table.m_data["equip"]["equip_list"];
        }
        return null;
    }

    public static JSONObject GetUserEquipmentJson(int bag_idx)
    {
        DataTable table = DataManager.GetTable("svr_backpack");
        if (null != table)
        {
            // Equipment entries are keyed by the bag index as a decimal string, so slot 12 is read
            // from key "12".
            return table.m_data["equip"]["equip_list"][bag_idx.ToString()];
        }
        return null;
    }

    /// <summary>
    /// Get user's crystal list data.
    /// </summary>
    public static JSONObject GetUserCrystalListJson()
    {
        DataTable table = DataManager.GetTable("svr_backpack");
        if (null != table)
        {
            // Returns the crystal_list node. GetUserCrystalNum below reads a single count from the
            // same node.
            return table.m_data["crystal"]["crystal_list"];
        }
        return null;
    }

    /// <summary>
    /// Returns the whole svr_compute_res object even though the method name speaks of an action id;
    /// it is null when the table is absent.
    /// </summary>
    public static JSONObject GetNewActionIdJson()
    {
        DataTable table = DataManager.GetTable("svr_compute_res");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

    public static int GetUserCrystalNum(int id)
    {
        DataTable table = DataManager.GetTable("svr_backpack");
        // Guards three levels before reading: the table, the crystal section, and the crystal id
        // key inside crystal_list. A miss at any level yields 0, and a present count is a long
        // truncated to int.
        if (null != table && table.m_data.HasField("crystal") && table.m_data["crystal"]["crystal_list"].HasField(id.ToString()))
        {
            return (int)table.m_data["crystal"]["crystal_list"][id.ToString()].l;
        }
        return 0;
    }

    /// <summary>
    /// Get user's material list data.
    /// </summary>
    public static JSONObject GetUserMaterialListJson()
    {
        DataTable table = DataManager.GetTable("svr_backpack");
        if (null != table)
        {
            // Returns the material_list node under the material section. GetUserMaterialNum reads
            // single counts from it.
            return table.m_data["material"]["material_list"];
        }
        return null;
    }

    /// <summary>
    /// Get user's material's number from list.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public static int GetUserMaterialNum(int id)
    {
        DataTable table = DataManager.GetTable("svr_backpack");
        // The material id is looked up as its decimal string inside material_list. The count is
        // cast to int, and 0 is returned when the table or key is absent.
        if (null != table && table.m_data["material"]["material_list"].HasField(id.ToString()))
        {
            return (int)table.m_data["material"]["material_list"][id.ToString()].l;
        }
        return 0;
    }

    #endregion

    #region login data
    /// <summary>
    /// Get gems from user's svr_login.
    /// </summary>
    public static int GetGems()
    {
        DataTable table = DataManager.GetTable("svr_login");
        // Besides the table, this checks m_data and the gem node against null before reading. The
        // long value is cast to int, and 0 is returned when any piece is absent.
        if (table != null && table.m_data != null && table.m_data["gem"] != null)
        {
            return (int)table.m_data["gem"].l;
        }
        return 0;
    }

    /// <summary>
    /// Get gem seq from user's svr_login.
    /// </summary>
    public static long GetGemSeq()
    {
        // Returns gem_seq as a full long without narrowing, unlike GetGems, which casts to int; 0
        // when svr_login is absent.
        DataTable table = DataManager.GetTable("svr_login");
        if (null != table)
        {
            return table.m_data["gem_seq"].l;
        }
        return 0;
    }

    public static long GetPlayerKeyLv()
    {
        DataTable table = DataManager.GetTable("svr_login");
        // kf_lv is returned as a long; an absent table or field gives 0.
        if (table != null && table.m_data.HasField("kf_lv"))
        {
            return table.m_data["kf_lv"].l;
        }
        return 0;
    }

    public static bool IsFirstJoinAlliance()
    {
        DataTable table = DataManager.GetTable("svr_login");
        if (null != table)
        {
            // True only when first_al_time is exactly 0. Any other timestamp gives false, and an
            // absent svr_login also gives false.
            return table.m_data["first_al_time"].l == 0;
        }

        return false;
    }

    public static JSONObject GetGuideFlagJson()
    {
        DataTable table = DataManager.GetTable("svr_login");
        if (null != table)
        {
            // guide_flag is handed back as a raw node for callers to interpret; null only when
            // svr_login itself is absent.
            return table.m_data["guide_flag"];
        }

        return null;
    }

    public static JSONObject GetShowFlagJson()
    {
        DataTable table = DataManager.GetTable("svr_login");
        if (null != table)
        {
            // show_flag is handed back the same way as guide_flag: raw node, null when svr_login
            // is absent.
            return table.m_data["show_flag"];
        }

        return null;
    }

    /// <summary>
    /// Reads apns_switch as an int. When svr_login is absent it falls back to 31 rather than 0, so
    /// callers see that value before login data exists. GetNewPushNotiFlagJson returns the same
    /// field as a raw node instead.
    /// </summary>
    public static int GetPushNotificationFlag()
    {
        DataTable table = DataManager.GetTable("svr_login");
        if (null != table)
        {
            return (int)table.m_data["apns_switch"].l;
        }

        return 31;
    }

    public static JSONObject GetNewPushNotiFlagJson()
    {
        DataTable table = DataManager.GetTable("svr_login");
        // Unlike GetPushNotificationFlag, this checks the field first and returns null rather than
        // a numeric default when it is absent.
        if (null != table && table.m_data.HasField("apns_switch"))
        {
            return table.m_data["apns_switch"];
        }
        return null;
    }

    public static int GetGemPayInfo()
    {
        DataTable table = DataManager.GetTable("svr_login");
        // gem_pay is read through n1 as an int; an absent table or field gives 0.
        if (null != table && table.m_data.HasField("gem_pay"))
        {
            return table.m_data["gem_pay"].n1;
        }
        return 0;
    }
    #endregion

    #region Proto Get Method
    #region svr_player Proto's method

    public static JSONObject GetPlayerJson()
    {
        // Whole svr_player object. Most svr_player getters below read one field each, with a
        // HasField check and a 0 or empty-string default.
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// Get user id from user's svr_player.
    /// </summary>
    public static int GetUserId()
    {
        // Resolves the id in a fixed order. First comes the quick-login key from config, used only
        // while Const.IsRleaseOrEditor() is true, DataManager.LoginOver is still false and
        // USE_QUICK_LOGIN is set. Then uid from svr_player, then m_uid from the res_header table,
        // and finally 0. Once LoginOver turns true the config key is no longer consulted.
        if (Const.IsRleaseOrEditor() && !DataManager.LoginOver
            && ConfigUtil.GetBoolField(ConfigType.USE_QUICK_LOGIN))
        {
            return ConfigUtil.GetIntField(ConfigType.QUICK_LOGIN_KEY);
        }

        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("uid"))
        {
            return (int)table.m_data["uid"].l;
        }

        // Fallback when svr_player has no uid: the res_header table carries the id on the
        // DataTable itself (m_uid) rather than inside its JSON.
        DataTable resHeaderTable = DataManager.GetTable("res_header");
        if (resHeaderTable != null)
        {
            return resHeaderTable.m_uid;
        }
            
        return 0;
    }

    public static bool IsSelf(int uid)
    {
        // Compares against GetUserId with all of its fallbacks. When no source is available
        // GetUserId returns 0, so IsSelf(0) is then true.
        return uid == GetUserId();
    }

    /// <summary>
    /// Get user name from user's svr_player.
    /// </summary>
    public static string GetUserName()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("uname"))
        {
            // uname is returned as its str value, with string.Empty as the fallback when the table
            // or field is absent.
            return table.m_data["uname"].str;
        }

        return string.Empty;
    }

    /// <summary>
    /// Get alliance id from user's svr_player.
    /// </summary>
    public static int GetAllianceId()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("aid"))
        {
            // aid is narrowed to int. A player with no alliance field, or no svr_player table,
            // reads as alliance 0.
            return (int)table.m_data["aid"].l;
        }
        return 0;
    }

    /// <summary>
    /// Get alliance position from user's svr_player.
    /// </summary>
    public static int GetAlliancePos()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("alpos"))
        {
            // alpos is read the same way as aid: narrowed to int, 0 when the table or field is
            // absent.
            return (int)table.m_data["alpos"].l;
        }
        return 0;
    }

    public static int GetReqAllianceId()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("req_al"))
        {
            // req_al is narrowed to int, 0 when absent; the same guard pattern as the other
            // svr_player fields.
            return (int)table.m_data["req_al"].l;
        }
        return 0;
    }

    /// <summary>
    /// Get alliance name from table svr_player
    /// </summary>
    public static string GetAllianceName()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("alname"))
        {
            // alname falls back to string.Empty, never to null from this method's own fallback
            // path.
            return table.m_data["alname"].str;
        }

        return string.Empty;
    }

    /// <summary>
    /// Get user's level from user's svr_player.
    /// </summary>
    public static int GetUserLevel()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("level"))
        {
            // level is narrowed to int. With svr_player absent the level reads as 0, which
            // GetLordHasReachMaxLevel then compares against the maximum.
            return (int)table.m_data["level"].l;
        }
        return 0;
    }

	/// <summary>
	/// Get the lord max level.
	/// </summary>
	public static int GetLordMaxLevel()
	{
		// The top level is the last index of the lord experience list, so a list of 31 entries
		// gives 30. An empty list gives -1, and GetLordHasReachMaxLevel then reports true for any
		// level from 0 up.
		int maxLevel = GameData.GetLordExpList ().Count - 1;
        return maxLevel;
	}

	public static bool GetLordHasReachMaxLevel()
	{
		// Uses >=, so a level above the list's last index still counts as maxed.
		return GetUserLevel () >= GetLordMaxLevel();
	}

    /// <summary>
    /// Get user's sp_guide_id from user's svr_player.
    /// </summary>
    public static int GetSpGuideId()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("guide_id"))
        {
            // guide_id is narrowed to int, 0 when svr_player or the field is absent.
            return (int)table.m_data["guide_id"].l;
        }
        return 0;
    }

    public static int GetLordRemainPoint()
    {
        // Remaining lord points are the total of buff 204 from BuffModel minus the points
        // HeroSkillModel reports as consumed, floored at zero. For example, a total of 10 with 12
        // consumed gives -2, which is returned as 0.
        int remain_skill = BuffModel.GetTotalBuff(204, true) - HeroSkillModel.GetHeroConsumedSkillPoint();
        if (remain_skill < 0)
        {
            remain_skill = 0;
        }
        return remain_skill;
    }

    public static int GetDragonRemainPoint()
    {
        // Same calculation with buff 203 and the dragon consumption total.
        // GetPlanDragonRemainPoint uses the same buff id against a per-plan consumption instead.
        int remain_skill = BuffModel.GetTotalBuff(203, true) - HeroSkillModel.GetDragonConsumedSkillPoint();
        if (remain_skill < 0)
        {
            remain_skill = 0;
        }
        return remain_skill;
    }

    public static int GetMonsterRemainPoint()
    {
        // Same pattern with buff 205 and monster consumption. It is mirrored by
        // GetPlanMonsterRemainPoint for plans.
        int remain_skill = BuffModel.GetTotalBuff(205, true) - HeroSkillModel.GetMonsterConsumedSkillPoint();
        if (remain_skill < 0)
        {
            remain_skill = 0;
        }
        return remain_skill;
    }

    #endregion

    #region svr_research Proto's method

    /// <summary>
    /// Get user's research list svr_research
    /// </summary>
    public static JSONObject GetResearchListJson()
    {
        // Returns the whole svr_research object, or null when DataManager holds no such table.
        DataTable table = DataManager.GetTable("svr_research");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    #endregion

    #region svr_active_kingdom_buff's method
    /// <summary>
    ///  获取用户皇国buffsvr_active_kingdom_buff
    /// </summary>
    /// <returns>The kingdom buff json.</returns>
    public static JSONObject GetKingdomBuffJson()
    {
        // Whole svr_active_kingdom_buff object, null when absent; no field is checked.
        DataTable table = DataManager.GetTable("svr_active_kingdom_buff");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }
    #endregion

    #region svr_throne_info's method
    /// <summary>
    /// Get the manor json.
    /// </summary>
    /// <returns>The manor json.</returns>
    public static JSONObject GetManorJson()
    {
        // Reads svr_throne_info_new, not a table named after manors. It returns the whole object,
        // or null.
        DataTable table = DataManager.GetTable("svr_throne_info_new");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }
    #endregion

    #region svr_fortress_stat 
    public static JSONObject GetFortressBuffJson()
    {
        DataTable table = DataManager.GetTable("svr_fortress_stat");
        // Requires the table, valid JSON and a buff_stat field. The two getters below apply the
        // same gate and then also check their own field inside buff_stat.
        if (table != null && JSONObject.IsValid(table.m_data) && table.m_data.HasField("buff_stat"))
        {
            return table.m_data["buff_stat"];
        }

        return null;
    }

    public static int GetFortressBuffGiftLevel()
    {
        DataTable table = DataManager.GetTable("svr_fortress_stat");
        if (table != null && JSONObject.IsValid(table.m_data) && table.m_data.HasField("buff_stat"))
        {
            // buffJson is validated here, but the value is then re-read from m_data along the same
            // path. gift_lv comes back as an int via n1, or 0 when any level is absent.
            JSONObject buffJson = table.m_data["buff_stat"];
            if (JSONObject.IsValid(buffJson) && buffJson.HasField("gift_lv"))
            {
                return table.m_data["buff_stat"]["gift_lv"].n1;
            }
        }  

        return 0;
    }

    public static int GetFortressBuffPos()
    {
        DataTable table = DataManager.GetTable("svr_fortress_stat");
        if (table != null && JSONObject.IsValid(table.m_data) && table.m_data.HasField("buff_stat"))
        {
            // Same two-stage validation as GetFortressBuffGiftLevel, reading fortress_pos instead;
            // 0 when absent.
            JSONObject buffJson = table.m_data["buff_stat"];
            if (JSONObject.IsValid(buffJson) && buffJson.HasField("fortress_pos"))
            {
                return table.m_data["buff_stat"]["fortress_pos"].n1;
            }
        }  

        return 0;
    }
    #endregion


    public static bool IsNewHandProtecting()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table)
        {
            // Tests the bit with value 4 in status. Status 5 (binary 101) gives true and status 3
            // (binary 011) gives false. An absent table gives false.
            int status = (int)table.m_data["status"].l;
            return (status & 4) == 4;
        }
        return false;
    }

    #region hero_equip data

    public static JSONObject GetHeroEquipJson()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("equip"))
        {
            // This is the equip field at the top level of svr_player, distinct from the equip node
            // under the dragon that GetDragonEquipJson returns.
            return table.m_data["equip"];
        }
        return null;
    }

    #endregion

    #region hero_energy and monster_attack_buff_time and max_defeat_level

    public static int GetHeroEnergy()
    {
        JSONObject json = GetDragonJson();
        if (JSONObject.IsValid(json))
        {
            // Caps the stored energy at GetHeroMaxEnergy, so stored 120 with a maximum of 100
            // returns 100. With no dragon node, or an invalid one, the result is 0.
            int energy = (int)json["energy"].l;
            return Mathf.Min(energy, GetHeroMaxEnergy());
        }

        return 0;
    }

    public static int GetHeroMaxEnergy()
    {
        long max_energy = GameData.GetBasicFactor(59);
        int buff_value = BuffModel.GetTotalBuff(128, true);
        // Scales base factor 59 by buff 128, taken in units of 1/10000. For example, base 100 with
        // buff 2500 gives 100 * 12500 / 10000 = 125. The product is computed in long because
        // max_energy is long, and the division truncates before the cast to int.
        int buff_max_energy = (int)(max_energy * (10000 + buff_value) / 10000);
        return buff_max_energy;
    }

    public static long GetEnergyRecoveryTime()
    {
        JSONObject json = GetDragonJson();
        if (JSONObject.IsValid(json))
        {
            // next_recovery_time is returned as a raw long; 0 when there is no valid dragon node.
            return json["next_recovery_time"].l;
        }

        return 0;
    }

    /// <summary>
    /// svr_player -> hero_monster_attack
    /// </summary>
    /// <returns>The monster attack time.</returns>
    public static int GetMonsterAttackTime()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("hero_monster_attack"))
        {
            // hero_monster_attack is narrowed to int, while hero_monster_time below stays a long;
            // both default to 0.
            return (int)table.m_data["hero_monster_attack"].l;
        }

        return 0;
    }

    /// <summary>
    /// svr_player -> hero_monster_time;
    /// </summary>
    /// <returns>The monster attack buff time.</returns>
    public static long GetMonsterAttackBuffTime()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("hero_monster_time"))
        {
            return table.m_data["hero_monster_time"].l;
        }
        return 0;
    }

    /// <summary>
    /// svr_player -> max_defeat_monster_lv
    /// </summary>
    /// <returns>The max defeat level.</returns>
    public static int GetMaxDefeatLevel()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table && table.m_data.HasField("max_defeat_monster_lv"))
        {
            // max_defeat_monster_lv is narrowed to int, 0 when svr_player or the field is absent.
            return (int)table.m_data["max_defeat_monster_lv"].l;
        }
        return 0;
    }
    #endregion

    #region donate point and bless

    /// <summary>
    /// 用于判断玩家当前捐献数和捐献恢复间隔
    /// svr_player -> donate
    /// </summary>
    /// <returns>The self donate point.</returns>
    public static int GetSelfDonatePoint()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table)
        {
            JSONObject json = table.m_data;
            // donate is read as a positional array: index 0 here and index 1 in
            // GetSelfDonatePointUpdateTime. Both getters require at least two entries, so a
            // one-element array yields 0 from each.
            if (JSONObject.IsValid(json["donate"]) && json["donate"].list_count > 1)
            {
                return json["donate"][0].n1;
            }
        }
        return 0;
    }

    public static long GetSelfDonatePointUpdateTime()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (null != table)
        {
            JSONObject json = table.m_data;
            if (JSONObject.IsValid(json["donate"]) && json["donate"].list_count > 1)
            {
                // Index 1 of the same donate array, kept as a long; the same at-least-two-entries
                // rule applies.
                return json["donate"][1].l;
            }
        }
        return 0;
    }
    #endregion

    #region svr_bag’s method
    /// <summary>
    /// Get user's bag info svr_bag.
    /// </summary>
    public static JSONObject GetBagJson()
    {
        // Whole svr_bag object, or null when DataManager holds no such table.
        DataTable table = DataManager.GetTable("svr_bag");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }


    #endregion

    #region baseBasic's method

    /// <summary>
    /// Starts at -1 and is set back to -1 by SwitchServer. GetBaseBasic re-parses whenever this
    /// value is below the svr_city_list sequence number.
    /// </summary>
    private static float m_last_update_base_seq = -1;
    /// <summary>
    /// Cached result returned by GetBaseBasic, including when svr_city_list is absent and when no
    /// re-parse happens.
    /// </summary>
    static BaseBasic m_cur_basic;
    public static BaseBasic GetBaseBasic()
    {
        DataTable data = DataManager.GetTable("svr_city_list");
        // Re-parses only when the marker is below the table's m_seq_num. The cached coordinate is
        // first replaced with a fresh Coord, so if the table has no entries the cache keeps its
        // other fields but loses its coordinate.
        if (null != data && m_last_update_base_seq < data.m_seq_num) // data is update
        {
            m_cur_basic.m_coord = new Coord();
            if (null != data && data.m_data.list_count > 0)
            {
                // Parses the base array of the first city entry only; later entries are ignored.
                m_cur_basic = ParseBaseBasic(data.m_data[0]["base"]);
            }
        }
        return m_cur_basic;
    }


    /// <summary>
    /// 返回指定部队的人数
    /// svr_city_list>troop
    /// </summary>
    /// <returns>The troop number.</returns>
    /// <param name="troop_id">Troop identifier.</param>
    public static int GetTroopNum(int troop_id)
    {
        int num = 0;
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data)
        {
            // troop is a positional array indexed by troop_id. GetAliveTroopNum and
            // GetCityWallTroopNum repeat this with live_troop and fort.
            JSONObject troopJson = data.m_data[0]["troop"];

            // An id at or beyond the array length returns 0. With 4 entries, troop_id 4 gives 0
            // while troop_id 3 reads the last slot.
            if (JSONObject.IsValid(troopJson) && troopJson.list_count > troop_id)
            {
                num = (int)troopJson[troop_id].l;
            }

            return num;
        }
        return 0;
    }

    /// <summary>
    /// 返回指定部队的存活人数
    /// svr_city_list>live_troop
    /// </summary>
    /// <returns>The alive troop number.</returns>
    /// <param name="troop_id">Troop identifier.</param>
    public static int GetAliveTroopNum(int troop_id)
    {
        int num = 0;
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data)
        {
            JSONObject troopJson = data.m_data[0]["live_troop"];

            // Same bound check as GetTroopNum, applied to live_troop; an out-of-range id gives 0.
            if (JSONObject.IsValid(troopJson) && troopJson.list_count > troop_id)
            {
                num = (int)troopJson[troop_id].l;
            }

            return num;
        }
        return 0;
    }

    /// <summary>
    /// 返回城墙中指定部队的人数
    /// svr_city_list>fort
    /// </summary>
    /// <returns>The city wall troop number.</returns>
    /// <param name="troop_id">Troop identifier.</param>
    public static int GetCityWallTroopNum(int troop_id)
    {
        int num = 0;
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data)
        {
            JSONObject troopJson = data.m_data[0]["fort"];

            // Same bound check applied to the fort array of the first city.
            if (JSONObject.IsValid(troopJson) && troopJson.list_count > troop_id)
            {
                num = (int)troopJson[troop_id].l;
            }

            return num;
        }
        return 0;
    }

    /// <summary>
    /// 获取总兵数
    /// svr_city_list >total_troop
    /// </summary>
    /// <returns>The total troop number.</returns>
    public static long GetTotalTroopNum()
    {
        long totalTroop = 0;
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data && data.m_data.list_count > 0)
        {
            // total_troop is read as a full long from the first city. An absent table or an empty
            // city list gives 0.
            totalTroop = data.m_data[0]["total_troop"].l;
            return totalTroop;
        }
        return totalTroop;
    }

    /// <summary>
    /// 获取城防军数量
    /// svr_city_list>total_fort
    /// </summary>
    /// <returns>The total fort number.</returns>
    public static long GetTotalFortNum()
    {
        long totalTroop = 0;
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data && data.m_data.list_count > 0)
        {
            // total_fort follows the same rule as total_troop: first city only, 0 when there are
            // no entries.
            totalTroop = data.m_data[0]["total_fort"].l;
            return totalTroop;
        }
        return totalTroop;
    }


    /// <summary>
    /// 受伤的
    /// </summary>
    /// <returns>The troop list.</returns>
    public static JSONObject GetTroopWoundedJson()
    {
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data && data.m_data.list_count > 0)
        {
            // Returns troop_wounded of the first city, and null when the table is absent or has no
            // city entries.
            return data.m_data[0]["troop_wounded"];
        }
        return null;
    }

    /// <summary>
    /// Get troop died list data.
    /// </summary>
    public static JSONObject GetTroopDiedJson()
    {
        DataTable table = DataManager.GetTable("svr_altar_dead_troop");
        // Checks that the JSON is valid as well as present, unlike the city-list getters around
        // it, which check only the entry count.
        if (null != table && JSONObject.IsValid(table.m_data))
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// 提供玩家监狱数据
    /// </summary>
    /// <returns>The jail data.</returns>
    public static JSONObject GetJailJson()
    {
        DataTable table = DataManager.GetTable("svr_prison");
        // Same presence-and-validity gate as GetTroopDiedJson, applied to svr_prison.
        if (null != table && JSONObject.IsValid(table.m_data))
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// 受伤的城防军
    /// </summary>
    /// <returns>The city wall troop list.</returns>
    public static JSONObject GetCityWallWoundedJson()
    {
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data && data.m_data.list_count > 0)
        {
            // Returns fort_dead of the first city; null when there are no city entries.
            return data.m_data[0]["fort_dead"];
        }
        return null;
    }

    /// <summary>
    /// 火炬建筑的秘法kill_buff
    /// </summary>
    /// <returns>The altar_kill_buff_json.</returns>
    public static JSONObject GetAltarKillBuffJson()
    {
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data && data.m_data.list_count > 0)
        {
            // Reads the altar node and then its kill_buff from the first city.
            // GetAltarKillHistoryJson reads kill_history from the same altar node.
            return data.m_data[0]["altar"]["kill_buff"];
        }
        return null;
    }

    /// <summary>
    /// 火炬建筑的秘法kill_history
    /// </summary>
    /// <returns>The altar_kill_history_json.</returns>
    public static JSONObject GetAltarKillHistoryJson()
    {
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data && data.m_data.list_count > 0)
        {
            return data.m_data[0]["altar"]["kill_history"];
        }
        return null;
    }

    /// <summary>
    /// 正在训练的部队
    /// </summary>
    /// <returns>The troop train list.</returns>
    public static JSONObject GetTroopTrainJson()
    {
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data && data.m_data.list_count > 0)
        {
            // troop_train of the first city; the matching fort_train is returned by
            // GetCityWallTrainJson.
            return data.m_data[0]["troop_train"];
        }
        return null;
    }
    /// <returns>svr_altar_dead_troop_items</returns>
    public static JSONObject GetWaitingReviveTroopItemsJson()
    {
        DataTable data = DataManager.GetTable("svr_altar_dead_troop_items");
        // Returns the items node keyed by day id strings, which GetOneReviveTroopItemByDayId
        // scans; null when items is absent.
        if (null != data && data.m_data.HasField("items"))
        {
            return data.m_data["items"];
        }
        return null;
    }
    /// <returns>"cur_num":当前涉及到的用户的天数</returns>
    public static int GetWaitingReviveTroopNum()
    {
        DataTable data = DataManager.GetTable("svr_altar_dead_troop_items");
        if (null != data && data.m_data.HasField("cur_num"))
        {
            // cur_num is read as an int through n1; 0 when the field or table is absent.
            return data.m_data["cur_num"].n1;
        }
        return 0;
    }
    /// <returns>"cur_day":服务器当前所处的天数 </returns>
    public static int GetCurWaitingQueueDayId()
    {
        DataTable data = DataManager.GetTable("svr_altar_dead_troop_items");
        if (null != data && data.m_data.HasField("cur_day"))
        {
            // cur_day is read the same way; 0 doubles as the default when the field or table is
            // absent.
            return data.m_data["cur_day"].n1;
        }
        return 0;
    }
    /// <summary>
    /// 获取某天复活队列总数据
    /// </summary>
    /// <returns>The one revive troop list by day.</returns>
    public static JSONObject GetOneReviveTroopItemByDayId(long day_id)
    {
        JSONObject json = GetWaitingReviveTroopItemsJson();
        if (JSONObject.IsValid(json))
        {
            long day = 0;
            // Scans the keys in order, parsing each as a long. Keys that do not parse are skipped,
            // and the first whose number equals day_id is returned, so key "07" would match day_id
            // 7. The result is null when nothing matches or the items node is invalid.
            for (int i = 0; i < json.keys.Count; i++)
            {
                if (long.TryParse(json.keys[i], out day) && day == day_id)
                {
                    return json[json.keys[i]];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 获取队列过期时间
    /// </summary>
    /// <returns>The revive troop expire time by day.</returns>
    /// <param name="day_id">Day identifier.</param>
    public static long GetReviveTroopExpireTimeByDay(long day_id)
    {
        long expire_time = 0;
        JSONObject revive_troop_json = GetOneReviveTroopItemByDayId(day_id);
        // Returns 0 both when no entry exists for the day and when the entry has no expire_time,
        // so a 0 result does not tell the two apart.
        if (JSONObject.IsValid(revive_troop_json) && revive_troop_json.HasField("expire_time"))
        {
            expire_time = revive_troop_json["expire_time"].l;
        }
        return expire_time;
    }

    /// <summary>
    /// 获取复活需要的某天死兵数据
    /// </summary>
    /// <returns>The one dead troop list by day identifier called json.</returns>
    /// <param name="day_id">Day identifier.</param>
    public static JSONObject GetOneDeadTroopListByDayId(long day_id)
    {
        JSONObject dead_troop_json = null;
        // Uses the same day lookup and returns that day's dead_troop node, or null when either the
        // day or the field is absent.
        JSONObject revive_troop_json = GetOneReviveTroopItemByDayId(day_id);
        if (JSONObject.IsValid(revive_troop_json) && revive_troop_json.HasField("dead_troop"))
        {
            dead_troop_json = revive_troop_json["dead_troop"];
        }
        return dead_troop_json;
    }

    /// <summary>
    /// 正在训练的城防军
    /// </summary>
    /// <returns>The city wall train list.</returns>
    public static JSONObject GetCityWallTrainJson()
    {
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data && data.m_data.list_count > 0)
        {
            // Returns fort_train of the first city; null when there are no city entries.
            return data.m_data[0]["fort_train"];
        }
        return null;
    }
    #endregion

    #region building's method
    /// <summary>
    /// 团长所有城的building数据
    /// svr_city_list.data[0]["building"]
    /// </summary>
    /// <returns>The building json.</returns>
    public static JSONObject GetBuildingJson()
    {
        JSONObject json = null;
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data)
        {
            JSONObject a_cityJson = data.m_data;
            // Takes the building node of the first city entry; other city entries are not read.
            json = a_cityJson[0]["building"];
        }
        return json;
    }

    /// <summary>
    /// get decoration data
    /// svr_decoration
    /// </summary>
    /// <returns>The decoration json.</returns>
    public static JSONObject GetDecorationJson()
    {
        JSONObject json = null;
        DataTable data = DataManager.GetTable("svr_decoration");
        if (null != data)
        {
            // Whole svr_decoration object, or null when the table is absent.
            json = data.m_data;
        }
        return json;
    }
    #endregion

    #region resource's method

    /// <summary>
    /// 用于判断玩家各种资源拥有量：木、石、铁、粮、金
    /// </summary>
    public static List<Resource> GetResoureList()
    {
        // Builds one Resource per element of the first city's resource array, using the element's
        // position as the resource id. The JSON values themselves are not read: the owned amount
        // comes from ResourceModel, the name from DocmData's resource list at the same position,
        // and the icon and unlock state from DataUtil and ResourceModel. An absent table or
        // invalid resource node gives an empty list.
        List<Resource> resourceList = new List<Resource>();
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data)
        {
            JSONObject json = data.m_data[0]["resource"];
            List<DocmBaseData.Resource> dataList = DocmData.GetResourceList();
            if (JSONObject.IsValid(json))
            {
                for (int i = 0; i < json.list_count; i++)
                {
                    Resource res = new Resource();
                    res.m_id = i;
                    // dataList must have at least as many entries as the resource array, because
                    // it is indexed by the same position.
                    res.m_name = dataList[i].name;
                    res.m_own = ResourceModel.GetTotalResourceById(res.m_id);
                    res.m_icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, res.m_id);
                    res.m_is_unlock = ResourceModel.IsResourceUnlock(res.m_id);
                    resourceList.Add(res);
                }
            }
        }
        return resourceList;
    }
    #endregion

    #region base's method

    /// <summary>
    /// 获得用户的某座城池的详细信息svr_city_list
    /// </summary>
    public static JSONObject GetBaseJson()
    {
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data)
        {
            // Returns the first city entry. The troop, building, production and resource getters
            // in this class also read only this entry.
            return data.m_data[0];
        }
        return null;
    }

    /// <summary>
    /// 获得用户的某座城池cityId
    /// </summary>
    public static int GetCityId()
    {
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data)
        {
            JSONObject a_cityJson = data.m_data;
            // The city id is element 1 of the first city's base array, the same slot
            // ParseBaseBasic stores as m_coord_id. It is read through n and cast to int.
            return (int)a_cityJson[0]["base"][1].n;
        }
        return 0;
    }

    /// <summary>
    /// 获得用户的某座城池cityName
    /// </summary>
    public static string GetCityName()
    {
        DataTable data = DataManager.GetTable("svr_city_list");
        if (null != data)
        {
            JSONObject a_cityJson = data.m_data;
            // The name is element 2 of the same base array, matching m_name in ParseBaseBasic.
            return a_cityJson[0]["base"][2].str;
        }
        return string.Empty;
    }
    #endregion


    #region alliance's method

    public static JSONObject GetAllianceSearchJson()
    {
        DataTable table = DataManager.GetTable("svr_alliance_list");
        if (null != table)
        {
            // Whole svr_alliance_list object; the recommend and brief getters below read their own
            // tables the same way.
            return table.m_data;
        }
        return null;
    }

    public static JSONObject GetAllianceRecommendJson()
    {
        DataTable table = DataManager.GetTable("svr_alliance_recommended");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

    public static JSONObject GetOtherAllianceBriefJson()
    {
        DataTable table = DataManager.GetTable("svr_al_info");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }
    #endregion

    #region blacklist's method
    /// <summary>
    /// 获得用户的黑名单svr_blacklist
    /// </summary>
    public static JSONObject GetBlackListJson()
    {
        DataTable table = DataManager.GetTable("svr_blacklist");
        if (null != table)
        {
            // Whole svr_blacklist object, or null when the table is absent.
            return table.m_data;
        }

        return null;
    }
    #endregion

    #region lord's method

    public static bool IsUpperLimitExp()
    {
        List<GameBaseData.LordExp> lordExpList = new List<GameBaseData.LordExp>();
        lordExpList = GameData.GetLordExpList();
        if (null != lordExpList && lordExpList.Count > 0)
        {
            // Strictly greater than the last entry's a0, so experience equal to that value is not
            // yet over the limit. An empty or null list gives false.
            return PlayerModel.GetSelfPlayerDetail().m_exp > lordExpList[lordExpList.Count - 1].a0;
        }

        return false;
    }

    #endregion

    #region loterry's method

    public static JSONObject GetChestResult()
    {
        DataTable table = DataManager.GetTable("svr_lottery_result");
        if (null != table)
        {
            // Returns the whole svr_lottery_result object; GetMaterialLotteryJson reads
            // svr_material_lottery the same way.
            return table.m_data;
        }

        return null;
    }

    public static JSONObject GetMaterialLotteryJson()
    {
        DataTable table = DataManager.GetTable("svr_material_lottery");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

    #endregion

    #region task's method

    public static JSONObject GetTaskJson()
    {
        DataTable table = DataManager.GetTable("svr_task");
        if (null != table)
        {
            // Whole svr_task object, or null when DataManager holds no such table.
            return table.m_data;
        }

        return null;
    }
    #endregion

    /// <summary>
    /// Maps the positional base array into a BaseBasic. Element 0 is the id, 1 the coordinate id
    /// (converted through CityModel.IdToCoord), 2 the name and 4 the unlock block; element 3 is not
    /// read. Invalid input returns a freshly constructed BaseBasic with default fields.
    /// </summary>
    private static BaseBasic ParseBaseBasic(JSONObject basic_data)
    {
        BaseBasic basic;
        basic = new BaseBasic();
        if (JSONObject.IsValid(basic_data))
        {
            basic.m_id = (int)basic_data[0].l;
            basic.m_coord_id = (int)basic_data[1].l;
            basic.m_coord = CityModel.IdToCoord(basic.m_coord_id);
            basic.m_name = basic_data[2].str;
            basic.m_unlock_block = (int)basic_data[4].l;
        }
        return basic;
    }

	public static bool HasBeenRemoved()
	{
		bool result = false;
		DataTable table = DataManager.GetTable("svr_client_show_flag");
		if (null != table) 
		{
			JSONObject json = table.m_data;
			if (JSONObject.IsValid (json) && json.list_count > 0) 
			{
				// Reads element 0 of svr_client_show_flag and reports true when it is positive.
				// HasBeenRemovedStatus returns the same element raw, and GetMoveCityPrepareTime
				// reads element 1 of this table.
				result = (int)json [0].l > 0;
			}
		}
		return result;
	}

    public static int HasBeenRemovedStatus()
    {
        int status = 0;
        DataTable table = DataManager.GetTable("svr_client_show_flag");
        if (null != table)
        {
            JSONObject json = table.m_data;
            if (JSONObject.IsValid(json) && json.list_count > 0)
            {
                status = (int)json[0].l;
            }
        }

        return status;
    }

    public static int GetMoveCityPrepareTime()
    {
        // Defaults to 1 rather than 0 when the table or element 1 is absent. The fortress and
        // alliance building versions below use the same default but read element 0 of their own
        // tables.
        int time = 1;
        DataTable table = DataManager.GetTable("svr_client_show_flag");
        if (null != table)
        {
            JSONObject json = table.m_data;
            if (JSONObject.IsValid(json) && json.list_count > 1)
            {
                time = json[1].n1;
            }
        }

        return time;
    }

    public static int GetMoveFortressPrepareTime()
    {
        // Reads element 0 of svr_fortress_flag as an int, with 1 when the table is absent or
        // empty.
        int time = 1;
        DataTable table = DataManager.GetTable("svr_fortress_flag");
        if (null != table)
        {
            JSONObject json = table.m_data;
            if (JSONObject.IsValid(json) && json.list_count > 0)
            {
                time = json[0].n1;
            }
        }

        return time;
    }

    public static int GetMoveAllianceBuildingPrepareTime()
    {
        // Reads element 0 of svr_al_building_flag with the same default of 1.
        int time = 1;
        DataTable table = DataManager.GetTable("svr_al_building_flag");
        if (null != table)
        {
            JSONObject json = table.m_data;
            if (JSONObject.IsValid(json) && json.list_count > 0)
            {
                time = json[0].n1;
            }
        }

        return time;
    }

    public static JSONObject GetFortressStat()
    {
        DataTable table = DataManager.GetTable("svr_fortress_stat");
        if (null != table )
        {
            // Unlike GetFortressBuffJson, this returns the whole svr_fortress_stat object once it
            // is valid JSON, without requiring buff_stat.
            if (JSONObject.IsValid(table.m_data))
            {
                return table.m_data;
            } 
        }

        return null;
    }

    #region advice's method
    public static MdNetParam RequestApplyPushSwitch(string token, bool open)
    {
        // Only builds and returns the request, with the token as key0 and the on/off flag as key1;
        // no success callback is attached.
        MdNetParam net = new MdNetParam(Const.s_server_url, "apns_update");
        net.AddParam("key0", token);
        net.AddParam("key1", open);
        return net;
    }

    public static MdNetParam ChangeBaseName(string new_name)
    {
        MdNetParam net = new MdNetParam(Const.s_server_url, "base_name_change");
        net.AddParam("key0", new_name);
        // Item 8 decides the payment. If at least one is owned, key1 is 0 and key2 names item 8.
        // Otherwise key1 carries the price (the sale price when the item is marked on sale) and
        // key2 is -1.
        Item item = ItemModel.GetItemById(8);
        if (item.m_own > 0)
        {
            net.AddParam("key1", 0);
            net.AddParam("key2", 8);
        }
        else
        {
            net.AddParam("key1", item.m_is_sale ? item.m_sale_price : item.m_price);
            net.AddParam("key2", -1);
        }
        // The callback calls GetCityId when the reply succeeds, not when the request is built. It
        // then refreshes the map at that city and broadcasts system:action_logic_get_map with an
        // empty Hashtable.
        net.m_suc_callback = delegate (NetParam arg1)
        {
            MapModel.Fresh(GetCityId());
            MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
        };
        return net;
    }

    public static MdNetParam ChangePlayerName(string new_name, int item_id = 0)
    {
        MdNetParam net = new MdNetParam(Const.s_server_url, "player_name_change");
        net.AddParam("key0", new_name);
        // An item_id of -1 sends 0 and -1 without consulting any item. Every other value,
        // including the default 0, falls through to the item 6 check, and item_id itself is never
        // sent, so item_id 5 behaves exactly like 0.
        if (item_id == -1)
        {
            net.AddParam("key1", 0);
            net.AddParam("key2", -1);
        }
        else
        {
            Item item = ItemModel.GetItemById(6);
            if (item.m_own > 0)
            {
                net.AddParam("key1", 0);
                net.AddParam("key2", 6);
            }
            else
            {
                net.AddParam("key1", item.m_is_sale ? item.m_sale_price : item.m_price);
                net.AddParam("key2", -1);
            }
        }

        net.m_suc_callback = delegate (NetParam arg1) {
            MapModel.Fresh(GetCityId());
            MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
        };

        return net;
    }

    public static MdNetParam RequestChangePlayerIcon(int new_icon_id, int type, int gem_cost, int item_id)
    {
        MdNetParam net = new MdNetParam(Const.s_server_url, "player_avatar_change");
        // Takes the cost and item id from the caller and forwards them as key2 and key3 without
        // checking ownership. The success callback is the same map refresh as the rename builders.
        net.AddParam("key0", new_icon_id);
        net.AddParam("key1", type);
        net.AddParam("key2", gem_cost);
        net.AddParam("key3", item_id);
        net.m_suc_callback = delegate (NetParam arg1) {
            MapModel.Fresh(GetCityId());
            MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
        };

        return net;
    }

    #endregion

    #region alliance's method

    public static JSONObject GetAllianceJson()
    {
        DataTable table = DataManager.GetTable("svr_alliance");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

    public static JSONObject GetAllianceGiftJson()
    {
        DataTable table = DataManager.GetTable("svr_al_gift_list");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// Get alliance member gift list data.
    /// </summary>
    public static JSONObject GetAllianceMemberGiftListJson()
    {
        DataTable table = DataManager.GetTable("svr_user_gift_list");
        // Requires valid JSON with an items field before returning items; null otherwise.
        if (table != null && JSONObject.IsValid(table.m_data) && table.m_data.HasField("items"))
        {
            return table.m_data["items"];
        }

        return null;
    }

    /// <summary>
    /// Get alliance member gift detail data.
    /// </summary>
    public static JSONObject GetAllianceMemberGiftDetailJson()
    {
        DataTable table = DataManager.GetTable("svr_user_gift_detail");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    public static JSONObject GetAllianceInviteJson()
    {
        DataTable	table = DataManager.GetTable("svr_recommend_player");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// Get map's json.
    /// </summary>
    public static JSONObject GetMapJson()
    {
        DataTable table = DataManager.GetTable("svr_map_new");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    public static JSONObject GetKnightJson()
    {
        DataTable table = DataManager.GetTable("svr_knight_list");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// Get production json.svr_city_list
    /// </summary>
    public static JSONObject GetProductionJson()
    {
        DataTable table = DataManager.GetTable("svr_city_list");
        if (null != table)
        {
            // Returns production of the first city. GetWildJson below reads wild_list from the
            // same entry.
            return table.m_data[0]["production"];
        }
        return null;
    }

    public static JSONObject GetWildJson()
    {
        DataTable table = DataManager.GetTable("svr_city_list");
        if (null != table)
        {
            return table.m_data[0]["wild_list"];
        }
        return null;
    }

    public static JSONObject GetAllianceMemberList()
    {
        DataTable table = DataManager.GetTable("svr_al_member_list");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    public static JSONObject GetAllianceApplyList()
    {
        DataTable table = DataManager.GetTable("svr_al_request_list");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

    public static JSONObject GetAllianceWallMsgList()
    {
        DataTable table = DataManager.GetTable("svr_wall_msg");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

    public static JSONObject GetAllianceReportList()
    {
        DataTable table = DataManager.GetTable("svr_al_report");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    #endregion

	#region quest & reward
	static public JSONObject GetTopQuestList()
	{
		DataTable table = DataManager.GetTable ("svr_quest");
		if (null != table && table.m_data.HasField ("top_quest_list")) 
		{
			return table.m_data ["top_quest_list"];
		} 
		// These quest getters log an error through Debug.LogError when the table or field is
		// absent, whereas most getters in this class return null silently.
		Debug.LogError ("no top quest list data");
		return null;
	}

    static public JSONObject GetTopQuestListToClaim()
    {
        DataTable table = DataManager.GetTable("svr_quest");
        if (null != table && table.m_data.HasField("top_quest_list_to_claim"))
        {
            return table.m_data["top_quest_list_to_claim"];
        }
        Debug.LogError("no top quest to claim list data");
        return null;
    }

	static public JSONObject GetTimeQuestIdx()
	{
		DataTable table = DataManager.GetTable ("svr_time_quest_idx");
		// All three of corn_mark, can_collect and mistery_gift must be present; otherwise the
		// whole table is treated as absent and an error is logged. GetMysteryGift relies on this
		// check before reading mistery_gift.
		if (null != table && table.m_data.HasField ("corn_mark") && table.m_data.HasField ("can_collect") && table.m_data.HasField ("mistery_gift")) 
		{
			return table.m_data;
		}
		Debug.LogError ("svr_time_quest_idx load err");
		return null;
	}

	static public JSONObject GetDailyQuestBrief()
	{
		DataTable table = DataManager.GetTable ("svr_time_quest_new");
		// daily, alliance and vip briefs are sibling fields of svr_time_quest_new. Each getter
		// logs its own error when its field is absent.
		if (null != table && table.m_data.HasField ("daily"))
		{
			return table.m_data ["daily"];
		}

		Debug.LogError ("no daily quest list data");
		return null;
	}

	static public JSONObject GetAllianceQuestBrief()
	{
		DataTable table = DataManager.GetTable ("svr_time_quest_new");
		if (null != table && table.m_data.HasField ("alliance"))
		{
			return table.m_data ["alliance"];
		}

		Debug.LogError ("no alliance quest list data");
		return null;
	}

	static public JSONObject GetVipQuestBrief()
	{
		DataTable table = DataManager.GetTable ("svr_time_quest_new");
		if (null != table && table.m_data.HasField ("vip"))
		{
			return table.m_data ["vip"];
		}

		Debug.LogError ("no vip quest list data");
		return null;
	}

	static public JSONObject GetPlayerChampionRank()
	{
		string table_name = "svr_player_champion";
		DataTable table = DataManager.GetTable (table_name);
		if (null != table) 
		{
			return table.m_data;
		}
		return null;
	}

	static public JSONObject GetAllianceChampionRank()
	{
		string table_name = "svr_alliance_champion";
		DataTable table = DataManager.GetTable (table_name);
		if (null != table) 
		{
			return table.m_data;
		}
		return null;
	}

	static public JSONObject  GetPlayerRankJson()
	{
		DataTable table = DataManager.GetTable ("svr_player_rank");
		if (null != table)
		{
			return table.m_data;
		}
		return null;
	}

	static public JSONObject  GetAllianceRankJson()
	{
		DataTable table = DataManager.GetTable ("svr_alliance_rank");
		if (null != table)
		{
			return table.m_data;
		}
		return null;
	}

	static public JSONObject GetPlayerRankListJson()
	{
		DataTable table = DataManager.GetTable ("svr_player_rank_info_list");
		if (null != table)
		{
			return table.m_data;
		}
		return null;
	}
    static public JSONObject GetSelfRankListJson()
    {
		DataTable table = DataManager.GetTable ("svr_rank_info");
		if (null != table)
        {
			return table.m_data;
		}
		return null;
	}

	static public JSONObject GetSvrListJson()
	{
		DataTable table = DataManager.GetTable ("svr_list_new");
		if (null != table)
		{
			return table.m_data;
		}
		return null;
	}

	public static bool CantMoveMoveOut()
	{
	
		// Uses the current server id, which is -1 until SwitchServer has been called.
		return ServerModel.CantMoveInOrMoveOut (UserData.GetServerId ());
	}

	static public JSONObject GetInvalidCivilizedKingdomTeleportJson()
	{
		DataTable table = DataManager.GetTable ("svr_op_conf");
		// Returns the node only when svr_op_conf is valid and has invalid_immigrand_move_city;
		// otherwise null.
		if (table != null && JSONObject.IsValid (table.m_data) && table.m_data.HasField ("invalid_immigrand_move_city"))
			return table.m_data ["invalid_immigrand_move_city"];
		return null;

	}

	static public JSONObject GetSvrTipsJson()
	{
		DataTable table = DataManager.GetTable ("svr_tips");
		if (null != table)
        {
			return table.m_data;
		}
		return null;
	}

    static public JSONObject GetEventRewardTipsJson()
    {
        DataTable table = DataManager.GetTable("svr_event_reward_window");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

    static public string GetEventInfo()
    {
        DataTable table = DataManager.GetTable("svr_event_info");
        if( null != table && table.m_data.HasField("info"))
        {
            return table.m_data["info"].str;
        }

        Debug.LogError("no svr_event_info data");
        // Logs an error and returns an empty string rather than null when svr_event_info or its
        // info field is absent.
        return "";
    }

    #endregion

    #region mystery gift

    static public MdNetParam RequestGetMystery()
    {
        // Builds a request with no parameters and no success callback.
        MdNetParam net = new MdNetParam(Const.s_server_url, "mistery_gift_collect");
        return net;
    }

    static public MysteryGift GetMysteryGift()
    {
        MysteryGift mysteryGift = new MysteryGift();
        // Starts invalid with status 0. Only a non-empty reward list marks it valid, so a present
        // table with no rewards still returns m_is_valid false even though m_end_time was filled.
        mysteryGift.m_is_valid = false;

        JSONObject trigger_json = GetTimeQuestIdx();
        if (null != trigger_json)
        {
            JSONObject mystery_json = trigger_json["mistery_gift"];

            mysteryGift.m_end_time = mystery_json["end_time"].l;

            List<Reward> rewardList = DataUtil.ParseRewardList(mystery_json["reward"]);
            if (rewardList.Count > 0)
            {
                // Only the first parsed reward is kept; any further rewards in the list are
                // dropped.
                mysteryGift.m_reward = rewardList[0];
                mysteryGift.m_is_valid = true;
            }

            bool guide_flag = false;
            bool guide_reward_flag = false;
            mysteryGift.m_status = 0;

            // Each guide flag counts as set when it is present, valid and non-zero after a
            // long-to-int cast.
            if (mystery_json.HasField("guide_flag") && JSONObject.IsValid(mystery_json["guide_flag"]))
            {
                guide_flag = (int)mystery_json["guide_flag"].l != 0 ? true : false;
            }

            if (mystery_json.HasField("guide_reward_flag") && JSONObject.IsValid(mystery_json["guide_reward_flag"]))
            {
                guide_reward_flag = (int)mystery_json["guide_reward_flag"].l != 0 ? true : false;
            }

            // guide_flag takes priority. Both flags set gives status 1, only guide_reward_flag
            // gives 2, and neither gives 0.
            if (guide_flag)  //guide_flag指引中标示
            {
                mysteryGift.m_status = 1;
            }
            else if (guide_reward_flag) //guide_reward_flag是否可领奖
            {
                mysteryGift.m_status = 2;
            }
        }
        return mysteryGift;
    }
    #endregion

    public static string GetOperateId()
    {
        // Returns "none" until DataManager.LoginOver is true, and also when svr_operate_info is
        // absent; otherwise the id long formatted as a decimal string.
        if (DataManager.LoginOver)
        {
            DataTable table = DataManager.GetTable("svr_operate_info");
            if (null != table)
            {
                return table.m_data["id"].l.ToString();
            }
        }
        return "none";
    }

    #region hypothesis buff
    static public JSONObject GetBuffEffectNumJson()
    {
        DataTable table = DataManager.GetTable("svr_buff");
        if (null != table)
        {
            // Whole svr_buff object; GetBuffEffectWithoutDragonJson reads svr_buff_without_dragon
            // the same way.
            return table.m_data;
        }

        return null;
    }
    #endregion

    #region hypothesis buff withoutdragon
    /// <summary>
    /// 未携带巨龙 svr_buff_without_dragon
    /// </summary>
    /// <returns>The buff effect number without dragon json.</returns>
    static public JSONObject GetBuffEffectWithoutDragonJson()
    {
        DataTable table = DataManager.GetTable("svr_buff_without_dragon");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }
    #endregion

    #region dailyLogin's method

    static public JSONObject GetDailyLoginJson()
    {
        DataTable table = DataManager.GetTable("svr_daily_login");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }


    #endregion

    #region Bookmark's method

    static public JSONObject GetBookmarkJson()
    {
        DataTable table = DataManager.GetTable("svr_bookmark_list");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }
    #endregion

    #region alliance relation method

    static public JSONObject GetAllianceFriendlyJson()
    {
        DataTable table = DataManager.GetTable("svr_alliance_friend");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }
    static public JSONObject GetAllianceHostiliyJson()
    {
        DataTable table = DataManager.GetTable("svr_alliance_hostile");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

    static public JSONObject GetAllianceAssistanceJson()
    {
        DataTable table = DataManager.GetTable("svr_al_assist_list");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

	static public JSONObject GetAllianceRelationJson()
	{
		DataTable table = DataManager.GetTable ("svr_diplomacy_list");
		if (null != table)
		{
			return table.m_data;
		}
		return null;
	}
    #endregion

    #region alliance store

    static public JSONObject GetAllianceStoreJson()
    {
        DataTable table = DataManager.GetTable("svr_al_store");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    #endregion

    #region knight operate Method

    static public JSONObject GetRewardShowNewJson()
    {
        DataTable table = DataManager.GetTable("svr_reward_window_new");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    static public JSONObject GetRewardShowJson()
    {
        DataTable table = DataManager.GetTable("svr_reward_window");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

    static public JSONObject GetConnLoginJson()
    {
        DataTable table = DataManager.GetTable("svr_conn_log");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

    #endregion

    #region active quest operate method

    static public JSONObject GetActiveQuestJson()
    {
        DataTable table = DataManager.GetTable("svr_active_quest");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }
    #endregion

    #region DailyLottery

    static public JSONObject GetDailyLotteryJson()
    {
        DataTable table = DataManager.GetTable("svr_daily_lottery");
        // Also checks m_data against null, as the getters from here on do, so a table with no data
        // gives null.
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }

        return null;
    }

    #endregion

    #region Throne

    static public JSONObject GetManorTroopJson()
    {
        DataTable table = DataManager.GetTable("svr_manor_info");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;

    }

    /// <summary>
    /// 皇城集结信息svr_throne_detail_info
    /// </summary>
    /// <returns>The throne info json.</returns>
    static public JSONObject GetThroneInfoJson()
    {
        DataTable table = DataManager.GetTable("svr_throne_detail_info");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// svr_al_throne_svr_list
    /// </summary>
    /// <returns>The alliance throne server list json.</returns>
    static public JSONObject GetAllianceThroneServerListJson()
    {
        DataTable table = DataManager.GetTable("svr_al_throne_svr_list");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// Gets the super throne info json.
    /// </summary>
    /// <returns>The super throne info json.</returns>
    static public JSONObject GetSuperThroneInfoJson()
    {
        DataTable table = DataManager.GetTable("svr_super_throne_detail_info");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }
    #endregion

    #region LittleThrone

    /// <summary>
    /// 原始大地图数据
    /// </summary>
    /// <returns>The little throne info json.</returns>
    static public JSONObject GetLittleThroneInfoJson()
    {
        DataTable table = DataManager.GetTable("svr_little_throne_info");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// 使用sid和pos去查询该地块信息
    /// </summary>
    /// <returns>The iron or capital info json.</returns>
    /// <param name="sid">Sid.</param>
    /// <param name="pos">Position.</param>
    static public JSONObject GetIronOrCapitalInfoJson(int sid, int pos)
    {
        JSONObject json = GetLittleThroneInfoJson();
        if (JSONObject.IsValid(json))
        {
            // Linear scan that returns the first element whose sid and pos both match as ints;
            // null when none match or the data is invalid.
            for (int i = 0; i < json.list_count; i++)
            {
                JSONObject tmp_json = json[i];
                if (tmp_json["sid"].n1 == sid && tmp_json["pos"].n1 == pos)
                {
                    return tmp_json;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 用来与服务器比对净化信息
    /// </summary>
    /// <returns>The little throne detail info json.</returns>
    static public JSONObject GetLittleThroneDetailInfoJson()
    {
        DataTable table = DataManager.GetTable("svr_little_throne_detail_info");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// 监狱
    /// </summary>
    /// <returns>The world map prison info json.</returns>
    static public JSONObject GetWorldMapPrisonInfoJson()
    {
        DataTable table = DataManager.GetTable("svr_prison_info");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }
    #endregion

    #region title's method

    /// <summary>
    /// 全服称号排行
    /// svr_all_title_info
    /// </summary>
    /// <returns>The title json.</returns>
    static public JSONObject GetTitleJson()
    {
        DataTable table = DataManager.GetTable("svr_all_title_info");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// 大称号信息
    /// svr_main_title
    /// </summary>
    /// <returns>The main title json.</returns>
    static public JSONObject GetMainTitleJson()
    {
        DataTable table = DataManager.GetTable("svr_main_title");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// 自身称号数据
    /// svr_self_title_new
    /// </summary>
    /// <returns>The self title json.</returns>
    static public JSONObject GetAllSelfTitleJson()
    {
        DataTable table = DataManager.GetTable("svr_self_title_new");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// 全服称号排行增量数据
    /// svr_all_title_info_inc
    /// </summary>
    /// <returns>The title inc json.</returns>
    static public JSONObject GetTitleIncJson()
    {
        DataTable table = DataManager.GetTable("svr_all_title_info_inc");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// 系统称号
    /// svr_all_kingdom_title_info
    /// </summary>
    /// <returns>The kingdom title json.</returns>
    static public JSONObject GetKingdomTitleJson()
    {
        DataTable table = DataManager.GetTable("svr_all_kingdom_title_info");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    #endregion
    #region Equip

    public static JSONObject GetEquipJson(long svr_equip_id)
    {
        JSONObject equip_json = null;
        JSONObject my_equips_json = GetEquipJsonList();
        // The equip id is used as a decimal string key into svr_equip; null when the table or the
        // key is absent.
        if(JSONObject.IsValid(my_equips_json) && my_equips_json.HasField(svr_equip_id.ToString()))
        {
            equip_json = my_equips_json[svr_equip_id.ToString()];
        }
        return equip_json;
    }

    public static JSONObject GetEquipJsonList()
    {
        DataTable table = DataManager.GetTable("svr_equip");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }
    #endregion

    #region Crystal

    public static JSONObject GetCrystalJson()
    {
        DataTable table = DataManager.GetTable("svr_crystal");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    public static JSONObject GetSpecialCrystalJson()
    {
        DataTable table = DataManager.GetTable("svr_sp_crystal");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    public static JSONObject GetMaterialJson()
    {
        DataTable table = DataManager.GetTable("svr_material");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    public static JSONObject GetSoulJson()
    {
        DataTable table = DataManager.GetTable("svr_soul");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    public static JSONObject GetFragmentJson()
    {
        DataTable table = DataManager.GetTable("svr_fragment");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }
    #endregion

    #region backpack Grid

    public static JSONObject GetEquipGrideJson()
    {
        DataTable table = DataManager.GetTable("svr_equip_gride");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    #endregion

    #region EquipScrolls

    /// <summary>
    /// 图纸表
    /// </summary>
    /// <returns>The equip scrolls json.</returns>
    public static JSONObject GetEquipScrollsJson()
    {
        DataTable table = DataManager.GetTable("svr_scrolls_new");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// 图纸表
    /// </summary>
    /// <returns>The equip scrolls json.</returns>
    public static JSONObject GetEquipScroll(int id)
    {
        DataTable table = DataManager.GetTable("svr_scrolls_new");
        // Returns the scroll entry under the id's decimal string only when that key exists;
        // GetEquipScrollsJson returns the whole table.
        if (null != table && table.m_data != null && table.m_data.HasField(id.ToString()))
        {
            return table.m_data[id.ToString()];
        }

        return null;
    }

    #endregion

    #region Mystery Shop

    /// <summary>
    /// Gets the mystery shop json.
    /// </summary>
    /// <returns>The mystery shop json.</returns>
    /// 
    /// 商场

    public static JSONObject GetMysteryShopJson()
    {
        DataTable table = DataManager.GetTable("svr_mystery_store");
        if (null != table && table.m_data != null)
        {
            return table.m_data;
        }
        return null;
    }
    #endregion

    #region bounty
    public static JSONObject GetBountyJson()
    {
        DataTable table = DataManager.GetTable("svr_bounty");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }
    #endregion

    #region iapCard
    static public JSONObject GetIapCardJson()
    {
        DataTable table = DataManager.GetTable ("svr_iap_card");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }
    #endregion

	#region appflyerFlag

    public static JSONObject GetRegistRewardJson()
    {
        DataTable table = DataManager.GetTable("svr_op_gift");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }


    #endregion

    /// <summary>
    /// 剧情动画的异常 一定取决于城堡，当城堡为3级的时候才运作
    /// </summary>
    public static bool AllowDownloadAsset()
    {
        // Compares BuildingModel.GetMaxLevelByFunction(0) against 3: level 3 or higher allows the
        // download, anything lower does not.
        return BuildingModel.GetMaxLevelByFunction(0) >= 3;
    }

    public static bool AllowMainSceneClickMenu()
    {
		DataTable table = DataManager.GetTable ("svr_login");
		if (null != table && table.m_data.HasField ("show_build_flag")) 
		{
			// Only an exact value of 1 counts; 0, 2 or an absent field all give false. The
			// alliance quit tip, dragon unlock tip and rating switch below follow the same rule.
			return table.m_data ["show_build_flag"].l == 1;
		}
        return false;
    }

    public static long LoginTime()
    {
        DataTable table = DataManager.GetTable("svr_login");
        if (null != table && table.m_data.HasField("login_time"))
        {
            // login_time is returned as a full long; 0 when svr_login or the field is absent.
            return table.m_data["login_time"].l;
        }
        return 0;
    }

    public static bool NeedShowNewhandAllianceQuitTip()
    {
		DataTable table = DataManager.GetTable ("svr_login");
		if (null != table && table.m_data.HasField ("new_player_al_leave_flag")) 
		{
			return table.m_data ["new_player_al_leave_flag"].l == 1;
		}
        return false;
    }

    public static bool NeedShowDragonUnlockTip()
    {
		DataTable table = DataManager.GetTable ("svr_login");
		if (null != table && table.m_data.HasField ("dragon_unlock_flag")) 
		{
			return table.m_data ["dragon_unlock_flag"].l == 1;
		}
        return false;
    }

    public static bool OpenRating()
    {
		DataTable table = DataManager.GetTable ("svr_login");
		if (null != table && table.m_data.HasField ("rating_switch")) 
		{
			return table.m_data ["rating_switch"].l == 1;
		}
        return false;
    }

    public static int GetRatingReward()
    {
		DataTable table = DataManager.GetTable ("svr_login");
		if (null != table && table.m_data.HasField ("rating_gem")) 
		{
			// rating_gem is narrowed to int, 0 when absent.
			return (int)table.m_data ["rating_gem"].l;
		}
        return 0;
    }

    public static long GetClientSeq()
    {
		DataTable table = DataManager.GetTable ("svr_login");
		if (null != table && table.m_data.HasField ("client_seq")) 
		{
			// client_seq is returned as a long; 0 when svr_login or the field is absent.
			return table.m_data ["client_seq"].l;
		}

        return 0;
    }

	static public JSONObject GetTradeInfo()
	{
		DataTable table = DataManager.GetTable("svr_trade_info");
		if (null != table)
		{
			return table.m_data;
		}
		return null;
	}

	public static JSONObject GetPeopleCollect()
	{
		DataTable table = DataManager.GetTable("svr_random_reward_info");
		if (null != table)
		{
			return table.m_data;
		}
		return null;
	}

	public static JSONObject GetDragonTrial()
	{
		DataTable table = DataManager.GetTable("svr_trial");
		if (null != table)
		{
			return table.m_data;
		}
		return null;
	}

	public static JSONObject GetMileStonel()
	{
		DataTable table = DataManager.GetTable("svr_event_list");
		if (null != table) 
		{
			// Returns the entry under key "3" of svr_event_list, not the whole table.
			return table.m_data ["3"];
		}
		return null;
	}

    public static JSONObject GetAchievement()
    {
        DataTable table = DataManager.GetTable("svr_achievement");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }


    public static JSONObject GetMapIdolDetailJson()
    {
        DataTable table = DataManager.GetTable("svr_idol_detail_info");
        if (null != table)
        {
            return table.m_data;
        }

        return null;
    }

	public static JSONObject GetMapIdolJson()
	{
		DataTable table = DataManager.GetTable("svr_idol_info");
		if (null != table)
		{
			return table.m_data;
		}

		return null;
	}

    /// <summary>
    /// 充值促销额外赠送的钻石数量
    /// </summary>
    /// <returns></returns>
    public static int GetIapExtraGems()
    {
        DataTable table = DataManager.GetTable("svr_login");
        if (null != table)
        {
            JSONObject json = table.m_data;
            if (json.HasField("iap_promote_num"))
            {
                // Multiplies iap_promote_num by basic factor 138; for example, 5 with a factor of
                // 100 gives 500. An absent field or table gives 0.
                int promoteGems = json["iap_promote_num"].n1;
                int factor = GameData.GetBasicFactor(138);
                return promoteGems * factor;
            }
            return 0;
        }

        return 0;
    }

	public static JSONObject GetBlogTimeJson()
	{
		DataTable table = DataManager.GetTable("svr_blog_time");
		if (null != table) 
		{
			return table.m_data;
		}
		return null;
	}

    public static JSONObject GetAIHelpJson()
    {
        DataTable table = DataManager.GetTable("svr_ai_help");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    /// <summary>
    /// 获取当前服务器的发包标志位
    /// </summary>
    /// <returns></returns>
    public static int GetAppflyerFlag()
    {
        // Only iPhone and Android runtimes read the flag; every other platform, the editor
        // included, returns 0.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            DataTable table = DataManager.GetTable("svr_login");
            if (null != table)
            {
                JSONObject json = table.m_data;
                if (JSONObject.IsValid(json) && json.HasField("appflyer_flag"))
                {
                    return json["appflyer_flag"].n1;
                }
                return 0;
            }
            return 0;        
        }
        else
        {
            return 0;
        }

    }

    public static JSONObject GetDragonPlanJson(int plan_id)
    {
        DataTable table = DataManager.GetTable("svr_dragon_plan");
        if( null != table && table.m_data.HasField(plan_id.ToString()) )
        {
            // Plans are keyed by the plan id's decimal string; null when the plan key is absent.
            return table.m_data[plan_id.ToString()];
        }
        return null;
    }

    public static int GetMonsterSkillPointByPlanId(int plan_id, int skill_id)
    {
        DataTable table = DataManager.GetTable("svr_dragon_plan");
        if( null != table && table.m_data.HasField(plan_id.ToString()) )
        {
            // Both the plan key and the skill key are decimal strings, and an absent plan or skill
            // returns 0. GetDragonSkillPointByPlanId does the same under dragon_skill.
            JSONObject first_json = table.m_data [plan_id.ToString ()];
            if (first_json ["monster_skill"].HasField (skill_id.ToString ()))
                return first_json ["monster_skill"] [skill_id.ToString ()].n1;
        }
        return 0;
    }

    public static int GetDragonSkillPointByPlanId(int plan_id, int skill_id)
    {
        DataTable table = DataManager.GetTable("svr_dragon_plan");
        if( null != table && table.m_data.HasField(plan_id.ToString()) )
        {
            JSONObject first_json = table.m_data [plan_id.ToString ()];
            if (first_json ["dragon_skill"].HasField (skill_id.ToString ()))
                return first_json ["dragon_skill"] [skill_id.ToString ()].n1;
        }
        return 0;
    }
    public static int GetPlanDragonRemainPoint(int plan_id)
    {
        int level = GetUserLevel();
        // Per-plan variant: buff 203 minus what CombatModeModel reports as consumed for that plan,
        // floored at zero. For example, a total of 8 with 3 consumed gives 5.
        int remain_skill = BuffModel.GetTotalBuff(203, true) - CombatModeModel.GetPlanDragonConsumedSkillPoint(plan_id);
        if (remain_skill < 0)
        {
            remain_skill = 0;
        }
        return remain_skill;
    }

    public static int GetPlanMonsterRemainPoint(int plan_id)
    {
        int level = GetUserLevel();
        // Same per-plan calculation with buff 205 and the plan's monster consumption, floored at
        // zero.
        int remain_skill = BuffModel.GetTotalBuff(205, true) - CombatModeModel.GetPlanMonsterConsumedSkillPoint(plan_id);
        if (remain_skill < 0)
        {
            remain_skill = 0;
        }
        return remain_skill;
    }

    public static JSONObject GetHeroPlanSkillJson(int plan_id)
    {
        DataTable table = DataManager.GetTable("svr_dragon_plan");
        if( null != table && table.m_data.HasField(plan_id.ToString()) )
        {
            // Returns the plan's dragon_skill node; GetHeroPlanMonsterSkillJson returns
            // monster_skill of the same plan.
            return table.m_data[plan_id.ToString()]["dragon_skill"];
        }
        return null;
    }

    public static JSONObject GetHeroPlanMonsterSkillJson(int plan_id)
    {
        DataTable table = DataManager.GetTable("svr_dragon_plan");
        if( null != table && table.m_data.HasField(plan_id.ToString()) )
        {
            return table.m_data[plan_id.ToString()]["monster_skill"];
        }
        return null;
    }

    public static JSONObject GetGemMine()
    {
        DataTable table = DataManager.GetTable("svr_gem_mine");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

	public static JSONObject GetCastleSkinJson()
	{
		DataTable table = DataManager.GetTable("svr_castle_image_new");
		if (null != table) 
		{
			return table.m_data;
		}
		return null;
	}

    public static JSONObject GetDragonSkinJson()
    {
        DataTable table = DataManager.GetTable("svr_dragon_image");
        if(null != table)
        {
            return table.m_data;
        }

        return null;
    }

    public static JSONObject GetSvrSuitExtraInfoById(int id)
    {
        DataTable table = DataManager.GetTable("svr_suit_extra_info");
        if (null != table)
        {
            // Suit entries are read by the id's decimal string from svr_suit_extra_info.
            return table.m_data[id.ToString()];
        }
        return null;
    }

	#region market

	public static JSONObject GetPublicGoods()
	{
		DataTable table = DataManager.GetTable("svr_market_info");
		if (null != table)
		{
			return table.m_data;
		}
		return null;
	}

	public static JSONObject GetMyGoods()
	{
		DataTable table = DataManager.GetTable("svr_self_market_info");
		if (null != table)
		{
			return table.m_data;
		}
		return null;
	}

	public static JSONObject GetMyTradeStatus()
	{
		DataTable table = DataManager.GetTable("svr_market_status");
		if (null != table)
		{
			return table.m_data;
		}
		return null;
	}
	#endregion

    /// 预设队列行军描述文件
    public static JSONObject GetTroopPresetById(int id)
    {
        DataTable table = DataManager.GetTable("svr_troop_preset");
        if (null != table)
        {
            // Presets are read by the id's decimal string from svr_troop_preset; null only when
            // the table is absent.
            return table.m_data[id.ToString()];
        }
        return null;
    }

    public static JSONObject GetOccupiedFortressInfo()
    {
        DataTable table = DataManager.GetTable("svr_fortress_info");
        if (null != table)
        {
            return table.m_data;
        }
        // Logs an error before returning null, unlike most whole-table getters here.
        Debug.LogError("svr_fortress_info ----- is NULL!!!");
        return null;
    }

    public static JSONObject GetFortressDetailInfo()
    {
        DataTable table = DataManager.GetTable("svr_fortress_detail_info");
        if (null != table)
        {
            return table.m_data;
        }
        Debug.LogError("svr_fortress_detail_info ----- is NULL!!!");
        return null;
    }

	#region Surprise Msen

	public static JSONObject GetPackageMedicament()
	{
		DataTable table = DataManager.GetTable ("svr_medicament");
		// The backpack node of svr_medicament is returned only when present; otherwise an error is
		// logged. GetPackageMedicamentById indexes into it by id string.
		if (null != table && table.m_data.HasField ("backpack")) 
		{
			return table.m_data ["backpack"];
		}
		Debug.LogError ("svr_medicament backpack ----- is NULL!!!");
		return null;
	}

	public static JSONObject GetPackageMedicamentById(long id)
	{
		JSONObject backpack = UserData.GetPackageMedicament ();
		if (JSONObject.IsValid (backpack) && backpack.HasField (id.ToString ())) 
		{
			return backpack [id.ToString ()];
		}

		return null;
	}

	/// <summary>
	/// 在使用的药水
	/// </summary>
	/// <returns>The using medicament.</returns>
	public static JSONObject GetUsingMedicament()
	{
		DataTable table = DataManager.GetTable ("svr_medicament");
		// The use node holds the active slots that GetUsingMedicamentById scans; an error is
		// logged when it is absent.
		if (null != table && table.m_data.HasField ("use")) 
		{
			return table.m_data ["use"];
		}
		Debug.LogError ("svr_medicament use ----- is NULL!!!");
		return null;
	}

	public static int GetUsingMedicamentById(long id, ref JSONObject use)
	{
		int index = -1;
		JSONObject use_positions = GetUsingMedicament ();
		if (JSONObject.IsValid (use_positions)) 
		{
			// Use slots are keyed by position strings, and the first slot whose id equals the
			// given id wins. Its key, parsed to int, is returned and use is set to that slot; the
			// key must parse as an int, because int.Parse throws otherwise. When nothing matches,
			// -1 is returned and use is left as the caller passed it.
			foreach (string key in use_positions.keys)
			{
				JSONObject use_pos = use_positions [key];
				if (JSONObject.IsValid (use_pos) && use_pos.HasField ("id") && use_pos ["id"].l == id) {
					index = int.Parse (key);
					use = use_pos;
					return index;
				}
			}
		}

		return index;
	}

	/// <summary>
	/// 药水背包材料
	/// </summary>
	public static JSONObject GetMedicamentMaterial()
	{
		DataTable table = DataManager.GetTable ("svr_medicament_material");
		if (null != table) 
		{
			return table.m_data;
		}
		Debug.LogError ("svr_medicament_material  ----- is NULL!!!");
		return null;
	}

    public static JSONObject GetMedicamentChestList()
    {
        DataTable table = DataManager.GetTable("svr_medicament_chest");
        if (null != table)
        {
            return table.m_data;
        }
        Debug.LogError("svr_medicament_chest  ----- is NULL!!!");
        return null;
    }

    public static int GetMedicamentMaterialNumById(int id)
	{
		JSONObject materials = GetMedicamentMaterial ();
		// Material counts are keyed by id string and read as int. The result is 0 when the key is
		// absent or svr_medicament_material is absent, and the latter also logs an error.
		if (JSONObject.IsValid (materials) && materials.HasField (id.ToString ())) 
		{
			return materials [id.ToString ()].n1;
		}
		return 0;
	}

	public static JSONObject GetMedicamentGrid()
	{
		DataTable table = DataManager.GetTable ("svr_medicament_grid");
		// Requires valid JSON as well as the table before returning the grid data.
		if (null != table && JSONObject.IsValid (table.m_data)) 
		{
			return table.m_data;
		}
		return null;
	}
	#endregion

    #region Alliance Building

    public static JSONObject GetAllianceBuildingListJson()
    {
        JSONObject json = null;
        DataTable table = DataManager.GetTable("svr_al_building");
        // Returns the building list only when it is valid JSON. GetAllianceBuildingBriefJsonById
        // looks up single buildings in it by id string.
        if (null != table && JSONObject.IsValid(table.m_data))
        {
            return table.m_data;
        }
        return json;
    }

    public static JSONObject GetAllianceBuildingBriefJsonById(long building_id)
    {
        JSONObject brief_json = GetAllianceBuildingListJson();
        if (JSONObject.IsValid(brief_json) && brief_json.HasField(building_id.ToString()))
        {
            return brief_json[building_id.ToString()];
        }

        return null;
    }

    /// <summary>
    /// 详细信息（占领状态）
    /// </summary>
    /// <returns>The alliance building detail json.</returns>
    public static JSONObject GetAllianceBuildingDetailJson()
    {
        JSONObject json = null;
        DataTable table = DataManager.GetTable("svr_al_building_detail");
        if (null != table  && JSONObject.IsValid(table.m_data))
        {
            return table.m_data;
        }
        return json;
    }

    public static long GetUpdateAllianceBuildingId()
    {
        long id = 0;
        DataTable table = DataManager.GetTable("svr_al_building_detail_refresh");
        // Requires at least one key, then returns the first value as a long; otherwise 0.
        if (null != table && JSONObject.IsValid(table.m_data) && table.m_data.keys_count > 0)
        {
            return table.m_data[0].l;
        }

        return id;
    }

    public static JSONObject GetAllianceBuildingDetailJsonById(long building_id)
    {
        // The three ById methods share one gate: the detail table must have a building node
        // containing the id. This one returns the whole detail object, the next returns the
        // building node itself, and the third returns the detail's occupy_user node.
        JSONObject detail_json = UserData.GetAllianceBuildingDetailJson();
        if (JSONObject.IsValid(detail_json) && detail_json.HasField("building"))
        {
            JSONObject buildings_json = detail_json["building"];

            if (JSONObject.IsValid(buildings_json) && buildings_json.HasField(building_id.ToString()))
            {
                return detail_json;
            }
        }
        return null;
    }

    public static JSONObject GetAllianceBuildingDetailBuildingJsonById(long building_id)
    {
        JSONObject detail_json = UserData.GetAllianceBuildingDetailJson();
        if (JSONObject.IsValid(detail_json) && detail_json.HasField("building"))
        {
            JSONObject buildings_json = detail_json["building"];

            if (JSONObject.IsValid(buildings_json) && buildings_json.HasField(building_id.ToString()))
            {
                return buildings_json[building_id.ToString()];
            }
        }
        return null;
    }

    public static JSONObject GetAllianceBuildingOccupyUserJsonById(long building_id)
    {
        JSONObject detail_json = UserData.GetAllianceBuildingDetailJson();
        if (JSONObject.IsValid(detail_json) && detail_json.HasField("building"))
        {
            JSONObject buildings_json = detail_json["building"];

            if (JSONObject.IsValid(buildings_json) && buildings_json.HasField(building_id.ToString()))
            {
                return detail_json["occupy_user"];
            }
        }
        return null;
    }
    #endregion

    #region iron throne war prepare time
    public static JSONObject GetIronThroneWarLimitInfo()
    {
        DataTable table = DataManager.GetTable("svr_war_zone_limit");
        if (null != table)
        {
            return table.m_data;
        }
        return null;
    }

    #endregion


    #region discount item list

    /// <summary>
    /// 促销list信息
    /// </summary>
    /// <returns>The discount items info.</returns>
    public static JSONObject GetDiscountItemsInfo()
    {
        DataTable table = DataManager.GetTable("svr_discount_item_list");
        if (null != table)
        {
            return table.m_data;
        }

        // Logs an error when svr_discount_item_list is absent; svr_discount_activity and
        // svr_al_research below do the same.
        Debug.LogError("svr_discount_item_list ----- is NULL!!!");
        return null;
    }

    /// <summary>
    /// 获取当前的促销活动event是什么
    /// </summary>
    /// <returns>The discount event activity.</returns>
    public static JSONObject GetDiscountEventActivity()
    {
        DataTable table = DataManager.GetTable("svr_discount_activity");
        if (null != table)
        {
            return table.m_data;
        }

        Debug.LogError("svr_discount_activity ----- is NULL!!!");
        return null;
    }
    #endregion

    /// <summary>
    /// 联盟研究
    /// </summary>
    /// <returns>The alliance research.</returns>
    public static JSONObject GetAllianceResearch()
    {
        DataTable table = DataManager.GetTable("svr_al_research");
        if (null != table)
        {
            return table.m_data;
        }

        Debug.LogError("svr_al_research ----- is NULL!!!");
        return null;
    }
    #endregion
}
