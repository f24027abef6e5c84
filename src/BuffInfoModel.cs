/*
 * Builds the lists and detail records behind the player's buff panel, profile buff stats and
 * equipment filters. It draws on static buff config (GameData, DocmData) and on live player state
 * (UserData, actions, titles, occupied buildings). GetBuffBriefList assembles the panel: summary
 * entries for kingdom, server titles, resource outputs, manor, iron throne, fortress, titles and
 * idols come first, then the remaining configured buffs sorted by display order. GetBuffDetail
 * takes a brief's id, brief type, server id and position and rebuilds that entry through the same
 * summary builders, so a detail reflects state at the time of the call. The only shared static
 * state is the two cached lists for filters and type order.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffInfoModel : MonoBehaviour
{

    #region Explicit BuffInfo
    /// <summary>
    /// Only config entries whose a1 equals 1 are considered. Buff ids 246, 45 and 264 are held
    /// aside in their own slots, which start as sentinels with m_id -1 so an id missing from config
    /// is never added. Any other entry is listed if it is in bonus, or if any id in its
    /// m_function_list has at least one item from ItemModel; the break stops a second add of the
    /// same entry.
    /// </summary>
    public static List<BuffInfoBrief> GetBuffBriefList()
    {
        List<BuffInfoBrief> buffBriefList = new List<BuffInfoBrief>();
        BuffInfoBrief buffGoldOutput = new BuffInfoBrief() { m_id = -1 };
        BuffInfoBrief buffFoodOutput = new BuffInfoBrief() { m_id = -1 };
        BuffInfoBrief buffLumberOutput = new BuffInfoBrief() { m_id = -1 };

        var buffList = GameData.GetBuffFuncInfoDict();
        // Dictionary enumeration order is not defined, which only matters for entries that the
        // later sort leaves tied.
        foreach (var item in buffList)
        {
            if (buffList[item.Key].a1 == 1)
            {
                BuffInfoBrief d = ParseBuffInfo(buffList[item.Key], item.Key);
                if (d.m_id == 246)
                {
                    d.m_show_detail = false;
                    buffGoldOutput = d;
                }
                else if (d.m_id == 45)
                {
                    buffFoodOutput = d;
                }
                else if (d.m_id == 264)
                {
                    buffLumberOutput = d;
                }
                else if (d.m_in_bonus)
                {
                    buffBriefList.Add(d);
                }
                else
                {
                    for (int i = 0; i < d.m_function_list.Count; i++)
                    {
                        int itemCount = ItemModel.GetItemsByFunction(d.m_function_list[i]).Count;
                        if (itemCount > 0)
                        {
                            buffBriefList.Add(d);
                            break;
                        }
                    }
                }
            }
        }


        // Only the general entries are sorted, by m_display_order (the config's a2); List.Sort is
        // not stable, so entries with equal order may swap between calls.
        buffBriefList.Sort((x,y) => x.m_display_order.CompareTo(y.m_display_order));

        List<BuffInfoBrief> allBriefList = new List<BuffInfoBrief>();

        // Order of the final list: kingdom summary, server titles, the three held-aside entries,
        // manor, iron thrones, fortress, player titles, idol titles, then the sorted general
        // entries.
        allBriefList.AddRange(GetKingdomBuff());
        allBriefList.AddRange(GetServerTitleBuff());

        // Entry 246 appears only while its item action is active, and it keeps the m_show_detail
        // false set above.
        if (buffGoldOutput.m_in_bonus)
        {
            allBriefList.Add(buffGoldOutput);
        }

        // Entry 45 is checked on its id rather than on m_in_bonus, so it is added whenever config
        // held it, active or not; the -1 sentinel keeps it out otherwise.
        if (buffFoodOutput.m_id == 45)
        {
            allBriefList.Add(buffFoodOutput);
        }

        if (buffLumberOutput.m_in_bonus)
        {
            allBriefList.Add(buffLumberOutput);
        }

        allBriefList.AddRange(GetManorBuff());
        allBriefList.AddRange(GetIronThroneBuff());
        allBriefList.AddRange(GetFortressBuff());

        allBriefList.AddRange(GetTitleBuff());

        allBriefList.AddRange(MapIdolModel.GetIdolTitleBuff());

        allBriefList.AddRange(buffBriefList);

        return allBriefList;
    }

    #region Buff KingdomBuff
    /// <summary>
    /// Returns at most one summary entry, made only when the kingdom buff JSON is valid and its
    /// detail list holds at least one pair. The entry carries m_id 0 and the KINGDOM brief type;
    /// GetBuffDetail takes the actual bonuses from GetKingdomBuffDetailList, not from this entry.
    /// </summary>
    private static List<BuffInfoBrief> GetKingdomBuff()
    {
        List<BuffInfoBrief> kingdomBriefList = new List<BuffInfoBrief>();
        List<BuffInfoBrief> detailList = GetKingdomBuffDetailList();
        JSONObject json_data = UserData.GetKingdomBuffJson();
        if (JSONObject.IsValid(json_data) && detailList.Count > 0)
        {
            BuffInfoBrief brief_data;
            brief_data = new BuffInfoBrief();
            brief_data.m_name = DocmData.GetLabel(13023);
            brief_data.m_desc = DocmData.GetLabel(13024);
            brief_data.m_icon_name = DataUtil.GetIconName(ICON_TYPE.KINGDOM_BUFF, 0);
            brief_data.m_brief_type = (int)BUFF_BRIEF_TYPE.KINGDOM;
            brief_data.m_id = 0;
            brief_data.m_in_bonus = false;
            brief_data.m_show_detail = true;
            brief_data.m_title_sid = UserData.GetServerId();

            kingdomBriefList.Add(brief_data);
        }
        return kingdomBriefList;
    }

    /// <summary>
    /// Reads the "buff" array of the kingdom buff JSON, each element a pair [buff id, bonus]; an
    /// invalid JSON or a missing field yields an empty list. For example [[7, 1500]] with reward
    /// type 1 gives m_id 7 and m_bonus 15, while other reward types keep 1500. An id not in the
    /// buff config gets reward type -1 and keeps its raw bonus.
    /// </summary>
    private static List<BuffInfoBrief> GetKingdomBuffDetailList()
    {
        List<BuffInfoBrief> buffList = new List<BuffInfoBrief>();
        JSONObject jsonData = UserData.GetKingdomBuffJson();

        if (JSONObject.IsValid(jsonData))
        {
            if (jsonData.HasField("buff"))
            {
                // count is read once before the loop, and each element is indexed at [0] and [1],
                // so every element is expected to hold at least two values.
                for (int i = 0, count = jsonData["buff"].list_count; i < count; i++)
                {
                    BuffInfoBrief data = new BuffInfoBrief();
                    data.m_id = jsonData["buff"][i][0].n1;
                    data.m_bonus = jsonData["buff"][i][1].n1;
                    data.m_bound_type = GetBuffRewardTypeById(data.m_id);
                    if (data.m_bound_type == 1)
                    {
                        data.m_bonus = data.m_bonus / 100f;
                    }
                    buffList.Add(data);
                }
            }
        }

        return buffList;
    }
    #endregion

    #region Buff Manor
    /// <summary>
    /// Returns one summary entry when the manor JSON is valid and either its "alid" matches the
    /// player's alliance id, or the player is the super king while on server
    /// Const.SUPER_THRONE_SVR_ID; otherwise the list is empty. GetBuffDetail's MANOR branch reuses
    /// this to decide whether it has a brief.
    /// </summary>
    private static List<BuffInfoBrief> GetManorBuff()
    {
        List<BuffInfoBrief> manorBriefList = new List<BuffInfoBrief>();
        JSONObject json_data = UserData.GetManorJson();
        if (JSONObject.IsValid(json_data))
        {
            if (json_data["alid"].n1 == AllianceModel.AllianceId() || (SuperManorModel.IsSelfSuperKing() && UserData.GetServerId() == Const.SUPER_THRONE_SVR_ID))
            {
                BuffInfoBrief brief_data;
                brief_data = new BuffInfoBrief();
                brief_data.m_name = DocmData.GetLabel(13014);
                brief_data.m_desc = DocmData.GetLabel(13015);
                brief_data.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAP_THRONE_ICON, 0);
                brief_data.m_brief_type = (int)BUFF_BRIEF_TYPE.MANOR;
                brief_data.m_id = 0;
                brief_data.m_in_bonus = false;
                brief_data.m_show_detail = true;
                brief_data.m_title_sid = UserData.GetServerId();

                manorBriefList.Add(brief_data);
            }
        }
        return manorBriefList;
    }
    #endregion

    #region Buff IronThrone
    /// <summary>
    /// Produces entries only when the player's own m_svr_id equals Const.SUPER_THRONE_SVR_ID. One
    /// entry is made per throne held by the player or alliance, each identical except for
    /// m_title_source_pos_id, which is what tells them apart for GetBuffDetail and the guide item
    /// name.
    /// </summary>
    private static List<BuffInfoBrief> GetIronThroneBuff()
    {
        List<BuffInfoBrief> ironThroneList = new List<BuffInfoBrief>();
        if (PlayerModel.GetSelfPlayerDetail().m_svr_id != Const.SUPER_THRONE_SVR_ID)
        {
            return ironThroneList;
        }

        List<IronThroneBasic> occupyList = IronThroneModel.GetSelfOrAllianceOccupiedIronThrone();
        for (int i = 0; i < occupyList.Count; i++)
        {
            BuffInfoBrief buffInfo;
            buffInfo = new BuffInfoBrief();
            buffInfo.m_name = DocmData.GetLabel(13031);
            buffInfo.m_desc = DocmData.GetLabel(13032);
            buffInfo.m_icon_name = DataUtil.GetIconName(ICON_TYPE.IRON_THRONE_BUFF, 0);
            buffInfo.m_brief_type = (int)BUFF_BRIEF_TYPE.IRON_THONE;
            buffInfo.m_id = 0;
            buffInfo.m_in_bonus = false;
            buffInfo.m_show_detail = true;
            // m_title_sid is fixed to the super throne server rather than to the current server id
            // used by the other summaries.
            buffInfo.m_title_sid = Const.SUPER_THRONE_SVR_ID;

            IronThroneBasic basic = occupyList[i];
            buffInfo.m_title_source_pos_id = basic.m_location.m_pos_id;
            ironThroneList.Add(buffInfo);
        }

        return ironThroneList;
    }
    #endregion

    #region Buff Fortress
    /// <summary>
    /// Gives one summary entry when the alliance building buff area is active and the player's city
    /// on the current server lies within the fortress buff circle. m_title_sid comes from the
    /// alliance building detail with id 1, the same detail that GetBuffDetail's FORTRESS branch
    /// reads its rewards from.
    /// </summary>
    private static List<BuffInfoBrief> GetFortressBuff()
    {
        List<BuffInfoBrief> fortressBriefList = new List<BuffInfoBrief>();
        JSONObject json = UserData.GetFortressBuffJson();

        if (AllianceBuildingModel.BuffAreaIsActive())
        {
            int cityId = UserData.GetCityId();
            if (AllianceBuildingModel.IsInFortressBuffCiycle(UserData.GetServerId(), cityId))
            {
                AllianceBuildingDetail detail = AllianceBuildingModel.GetAllianceBuildingDetailById(1);
                BuffInfoBrief brief_data;
                brief_data = new BuffInfoBrief();
                brief_data.m_name = DocmData.GetLabel(13026);
                brief_data.m_desc = DocmData.GetLabel(13027);
                brief_data.m_icon_name = DataUtil.GetIconName(ICON_TYPE.FORTRESS_BUFF, 0);
                brief_data.m_brief_type = (int)BUFF_BRIEF_TYPE.FORTRESS;
                brief_data.m_id = 0;
                brief_data.m_in_bonus = false;
                brief_data.m_show_detail = true;
                brief_data.m_title_sid = (int)detail.m_build_sid;

                fortressBriefList.Add(brief_data);
            }
        }

        return fortressBriefList;
    }
    #endregion

    #region Buff Title
    /// <summary>
    /// Converts each of the player's own titles into a brief, sorted by m_display_order. Manor and
    /// manor-city titles take their name from DocmData.GetTitleDesc; iron throne and capital banner
    /// titles join the place name and the title name through label 131, with '&amp;' between them;
    /// any other type keeps the title's own name.
    /// </summary>
    public static List<BuffInfoBrief> GetTitleBuff()
    {
        List<Title> titleList = PlayerModel.GetAllSelfTitle();
        List<BuffInfoBrief> buffTitleBriefList = new List<BuffInfoBrief>();

        for (int i = 0; i < titleList.Count; i++)
        {
            Title title = titleList[i];

            BuffInfoBrief brief_data = new BuffInfoBrief();
            brief_data.m_id = title.m_id;

            {
                if (title.m_type == (int)TITLE_TYPE.MANOR || title.m_type == (int)TITLE_TYPE.MANOR_CITY)
                {
                    brief_data.m_name = DocmData.GetTitleDesc(title.m_title_sid, title.m_name);
                }
                else if (title.m_type == (int)TITLE_TYPE.IRON_THRONE)
                {
                    string name = IronThroneModel.GetIronThroneNameByPosId(title.m_source_pos_id);
                    brief_data.m_name = DocmData.GetEscLabel(131, name + "&" + title.m_name);
                }
                else if (title.m_type == (int)TITLE_TYPE.CAPITAL_BANNER)
                {
                    string name = CapitalModel.GetCapitalNameByPosId(title.m_title_sid, title.m_source_pos_id);
                    // Title 901 gets the server appended when m_kid differs from m_title_sid; for
                    // a sid of 37 the place name becomes "Place #K37".
                    if(title.m_id == 901 && title.m_kid != title.m_title_sid)
                        name += " #K" + title.m_title_sid;
                    brief_data.m_name = DocmData.GetEscLabel(131, name + "&" + title.m_name);
                }
                else
                {
                    brief_data.m_name = title.m_name;
                }
            }

            brief_data.m_icon_name = title.m_no_bg_icon_name;
            brief_data.m_brief_type = (int)BUFF_BRIEF_TYPE.TITLE;
            brief_data.m_desc = title.m_desc;
            brief_data.m_title_buff_desc = title.m_buff_desc;
            brief_data.m_show_detail = true;
            brief_data.m_title_sid = title.m_title_sid;
            brief_data.m_end_time = title.m_end_time;
            brief_data.m_time_total = title.m_duration_time;
            brief_data.m_display_order = title.display_order;
            brief_data.m_title_type = title.m_type;
            brief_data.m_title_source_pos_id = title.m_source_pos_id;

            // A title counts as in bonus only while its end time is later than the game time and
            // its type is not manor, manor-city, iron throne or capital banner; those four types
            // stay false whatever their end time.
            if (brief_data.m_end_time > TimerManager.GameTime() && title.m_type != (int)TITLE_TYPE.MANOR && title.m_type != (int)TITLE_TYPE.MANOR_CITY && title.m_type != (int)TITLE_TYPE.IRON_THRONE && title.m_type != (int)TITLE_TYPE.CAPITAL_BANNER)
            {
                brief_data.m_in_bonus = true;
            }

            //直接剔除过期称号
            if (PlayerModel.TitleIsExpire(title))
                continue;

            // Expired titles are fully built before the skip above, so they never reach the list.
            buffTitleBriefList.Add(brief_data);
        }

        // List.Sort is unstable, so titles with equal display order may change places between
        // calls.
        buffTitleBriefList.Sort((x, y) => x.m_display_order.CompareTo(y.m_display_order));

        return buffTitleBriefList;
    }
    #endregion

    #region Buff KingdomTitle
    /// <summary>
    /// Collects the titles owned by the player's kingdom from the super manor model and then the
    /// iron throne model, and maps each to a SERVER_TITLE brief. Unlike GetTitleBuff, no expiry
    /// filter, sort, end time or bonus flag is applied.
    /// </summary>
    public static List<BuffInfoBrief> GetServerTitleBuff()
    {
        List<Title> titleList = SuperManorModel.GetServerOwnTitle((int)PlayerModel.GetSelfPlayerDetail().m_kindom_id);
        titleList.AddRange(IronThroneModel.GetServerOwnTitle((int)PlayerModel.GetSelfPlayerDetail().m_kindom_id));
        List<BuffInfoBrief> buffTitleBriefList = new List<BuffInfoBrief>();

        for (int i = 0; i < titleList.Count; i++)
        {
            Title title = titleList[i];

            BuffInfoBrief brief_data = new BuffInfoBrief();
            brief_data.m_id = title.m_id;
            brief_data.m_name = title.m_name;
            brief_data.m_icon_name = title.m_no_bg_icon_name;
            brief_data.m_brief_type = (int)BUFF_BRIEF_TYPE.SERVER_TITLE;
            brief_data.m_desc = title.m_desc;
            brief_data.m_title_buff_desc = title.m_buff_desc;
            brief_data.m_show_detail = true;
            brief_data.m_title_sid = title.m_title_sid;

            buffTitleBriefList.Add(brief_data);
        }

        return buffTitleBriefList;
    }
    #endregion
    #endregion

    #region BuffInfo

    /// <summary>
    /// The reward type is the config's a3 for the id, or -1 when the id is not in the buff config;
    /// ParseBuffReward picks its percent scaling from this value.
    /// </summary>
    public static int GetBuffRewardTypeById(int buff_id)
    {
        var buffList = GameData.GetBuffFuncInfoDict();
        return GetBuffRewardTypeById(buffList, buff_id);
    }

    /// <summary>
    /// Overload for a caller that already holds the buff config dictionary.
    /// </summary>
    public static int GetBuffRewardTypeById(Dictionary<int, GameBaseData.BuffFuncInfo> buff_data, int buff_id)
    {
        int type = -1;

        if (buff_data.ContainsKey(buff_id))
            type = buff_data[buff_id].a3;

        return type;
    }


    /// <summary>
    /// Returns a4 of the config entry, or -1 when the id is absent; GetBuffRewardInfo stores it as
    /// the reward's m_category.
    /// </summary>
    public static int GetBuffRewardCategoryById(int buff_id)
    {
        int category = -1;
        var buffList = GameData.GetBuffFuncInfoDict();


        if (buffList.ContainsKey(buff_id))
            category = buffList[buff_id].a4;

        return category;
    }


    /// <summary>
    /// Returns a5, or 0 for an unknown id, so in GetPlayerBuffList unknown ids sort together with
    /// order 0.
    /// </summary>
    public static int GetBuffDisplayOrderById(int buff_id)
    {
        int order = 0;
        var buffList = GameData.GetBuffFuncInfoDict();

        if (buffList.ContainsKey(buff_id))
            order = buffList[buff_id].a5;

        return order;
    }


    /// <summary>
    /// Returns a8, or 0 when the id is missing.
    /// </summary>
    public static int GetBuffEquipAttributeById(int buff_id)
    {
        int equipAttribute = 0;
        var buffList = GameData.GetBuffFuncInfoDict();

        if (buffList.ContainsKey(buff_id))
            equipAttribute = buffList[buff_id].a8;

        return equipAttribute;
    }

    /// <summary>
    /// Cached result of GetAllCrystalFilterItemList; it starts empty and is rebuilt only while
    /// MatterModel.need_reset_crystal_inlay_filter is true.
    /// </summary>
    private static List<FilterItem> crystal_filter_list = new List<FilterItem>();
    /// <summary>
    /// Rebuilds from the full sorted filter list and drops the second-to-last entry, so the list
    /// must hold at least two entries when rebuilt. When the flag is false the earlier list is
    /// returned as is, and every caller gets that same list instance.
    /// </summary>
    public static List<FilterItem> GetAllCrystalFilterItemList()
    {
		if (MatterModel.need_reset_crystal_inlay_filter)
        {
			crystal_filter_list = GetAllFilterItemList();
			crystal_filter_list.RemoveAt(crystal_filter_list.Count - 2); // -2 是考虑到最后一个为万能属性buff
        }
        return crystal_filter_list;
    }

    /// <summary>
    /// Makes one filter item per configured buff type, all selected, each named from the buff equip
    /// function text or a placeholder naming the missing id, and sorts them by the type's order. A
    /// new list is made on each call.
    /// </summary>
    public static List<FilterItem> GetAllFilterItemList()
    {
        List<FilterItem> allFilterItemList = new List<FilterItem>();
        List<GameBaseData.BuffType> buffList = GameData.GetBuffTypeList();
        for (int i = 0; i < buffList.Count; i++)
        {
            FilterItem filterItem = new FilterItem();
            filterItem.m_id = buffList[i].id;

			DocmBaseData.BuffEquipFunc buffEquip = new DocmBaseData.BuffEquipFunc();
			if(DocmData.TryBuffEquipFuncById(filterItem.m_id, ref buffEquip))
			{
				filterItem.m_name = buffEquip.name;
			}else{
				filterItem.m_name = "buff_equip_func name : " + filterItem.m_id + " not exist";
			}
				
			
            filterItem.m_order = buffList[i].order;
            filterItem.m_selected = true;
            allFilterItemList.Add(filterItem);
        }

        allFilterItemList.Sort((x, y) => x.m_order.CompareTo(y.m_order));
        return allFilterItemList;
    }
    /// <summary>
    /// Lazily filled map from buff type id to order. It is filled only while empty, so an empty
    /// type list is retried on every call; type ids must be unique, since Dictionary.Add throws on
    /// a repeated key.
    /// </summary>
    private static Dictionary<int, int> m_buff_type_order_map = new Dictionary<int, int>();
    public static int GetBuffEquipAttributeOrderById(int buff_id)
    {
        int order = 0;

        if (m_buff_type_order_map.Count == 0)
        {
            List<GameBaseData.BuffType> buff_list = GameData.GetBuffTypeList();
            for (int i = 0; i < buff_list.Count; i++)
            {
                m_buff_type_order_map.Add(buff_list[i].id, buff_list[i].order);
            }
        }

        // Ids not in the type list return order 0.
        if (m_buff_type_order_map.ContainsKey(buff_id))
        {
            order = m_buff_type_order_map[buff_id];
        }

        return order;
    }
    #endregion

    #region Buff Detail

    /// <summary>
    /// Forwards to the id-based overload, then for TITLE, SERVER_TITLE and IRON_THONE briefs
    /// replaces the result's m_brief with the caller's brief. This is the only way the iron throne
    /// detail gets a brief, since that branch builds just the reward list. For titles it also
    /// overrides the brief built there, including the default brief returned when the title is not
    /// found.
    /// </summary>
    public static BuffinfoDetail GetBuffDetail(BuffInfoBrief brief, int title_sid)
    {
        BuffinfoDetail buffinfoDetail = GetBuffDetail(brief.m_id, brief.m_brief_type, title_sid, brief.m_title_source_pos_id);

        if (brief.m_brief_type == (int)BUFF_BRIEF_TYPE.TITLE || brief.m_brief_type == (int)BUFF_BRIEF_TYPE.SERVER_TITLE || brief.m_brief_type == (int)BUFF_BRIEF_TYPE.IRON_THONE)
        {
            buffinfoDetail.m_brief = brief;
        }
        return buffinfoDetail;
    }

    /// <summary>
    /// Builds a detail for one brief type: m_brief is rebuilt from current state, and m_buff_list
    /// or m_item_list is filled according to the type. title_sid picks the server for manor and
    /// title lookups, and pos_id picks the place for titles tied to a map position. An unknown
    /// brief_type returns the empty detail with no m_brief set.
    /// </summary>
    public static BuffinfoDetail GetBuffDetail(int buff_id, int brief_type, int title_sid, int pos_id = 0)
    {

        BuffinfoDetail buff_info_detail = new BuffinfoDetail();
        buff_info_detail.m_item_list = new List<Item>();
        buff_info_detail.m_buff_list = new List<BuffReward>();
        buff_info_detail.m_is_show_alliance = false;

        // NORMAL: parses the config entry again and gathers every item whose function is in its
        // m_function_list; an id not in config leaves the brief unset and the item list empty.
        if (brief_type == (int)BUFF_BRIEF_TYPE.NORMAL)
        {
            var buffList = GameData.GetBuffFuncInfoDict();
            if (buffList.ContainsKey(buff_id))
            {
                buff_info_detail.m_brief = ParseBuffInfo(buffList[buff_id], buff_id);
                for (int i = 0; i < buff_info_detail.m_brief.m_function_list.Count; i++)
                {
                    buff_info_detail.m_item_list.AddRange(ItemModel.GetItemsByFunction(buff_info_detail.m_brief.m_function_list[i]));
                }
            }

            // The alliance flag is raised only for a player in an alliance and only when some
            // gathered item has m_is_show_alliance; the first match ends the scan.
            if (AllianceModel.HasJoin())
            {
                for (int i = 0, count = buff_info_detail.m_item_list.Count; i < count; i++)
                {
                    if (buff_info_detail.m_item_list[i].m_is_show_alliance)
                    {
                        buff_info_detail.m_is_show_alliance = true;
                        break;
                    }
                }
            }
        }
        else if (brief_type == (int)BUFF_BRIEF_TYPE.KINGDOM)
        {
            // KINGDOM: the brief is the summary from GetKingdomBuff, or a fresh brief when none
            // exists now; each [id, bonus] pair becomes a reward through GetBuffRewardList.
            List<BuffInfoBrief> kingdomBuffList = GetKingdomBuff();
            BuffInfoBrief kingdomBuff = new BuffInfoBrief();
            if (kingdomBuffList.Count > 0)
            {
                kingdomBuff = kingdomBuffList[0];
            }
            buff_info_detail.m_brief = kingdomBuff;

            List<BuffInfoBrief> buffList = GetKingdomBuffDetailList();
            foreach (var data in buffList)
            {
                buff_info_detail.m_buff_list.Add(GetBuffRewardList(data));
            }
        }
        else if (brief_type == (int)BUFF_BRIEF_TYPE.FORTRESS)
        {

            // FORTRESS: the brief matches GetFortressBuff's summary but is built without its area
            // and circle checks, and the rewards are the building detail's own reward list.
            AllianceBuildingDetail detail = AllianceBuildingModel.GetAllianceBuildingDetailById(1);
            buff_info_detail.m_brief = new BuffInfoBrief()
            {
                m_name = DocmData.GetLabel(13026),
                m_desc = DocmData.GetLabel(13027),
                m_icon_name = DataUtil.GetIconName(ICON_TYPE.FORTRESS_BUFF, 0),
                m_brief_type = (int)BUFF_BRIEF_TYPE.FORTRESS,
                m_id = 0,
                m_in_bonus = false,
                m_show_detail = true,
                m_title_sid = (int)detail.m_build_sid
            };

            foreach (var data in detail.m_buff_reward_list)
            {
                buff_info_detail.m_buff_list.Add(data);
            }
        }
        else if (brief_type == (int)BUFF_BRIEF_TYPE.IRON_THONE)
        {
            // IRON_THONE: each occupy bound is converted, and its m_val is then divided by 100; a
            // NORMAL bonus of 2500 gives m_val 2500 and then 25.
            List<BuffInfoBrief> occupyIroneThroneBounds = IronThroneModel.GetOccupyBounds();
            foreach (BuffInfoBrief b in occupyIroneThroneBounds)
            {
                var detail = GetBuffRewardList(b);
                detail.m_val /= 100;
                buff_info_detail.m_buff_list.Add(detail);
            }
        }
        else if (brief_type == (int)BUFF_BRIEF_TYPE.MANOR)
        {
            // MANOR: the brief comes from GetManorBuff when it still qualifies; the super throne
            // set of bounds is requested when title_sid is Const.SUPER_THRONE_SVR_ID.
            List<BuffInfoBrief> manorBuff = GetManorBuff();
            BuffInfoBrief manor = new BuffInfoBrief();
            if (manorBuff.Count > 0)
            {
                manor = manorBuff[0];
            }
            buff_info_detail.m_brief = manor;

            List<BuffInfoBrief> occupyManorBounds = ManorModel.GetOccupyBounds(title_sid == Const.SUPER_THRONE_SVR_ID);
            foreach (BuffInfoBrief b in occupyManorBounds)
            {
                buff_info_detail.m_buff_list.Add(GetBuffRewardList(b));
            }
        }
        else if (brief_type == (int)BUFF_BRIEF_TYPE.TITLE)
        {
            // TITLE: manor, manor-city, iron throne and capital banner titles are looked up by id,
            // server and position through ManorModel. If that gives m_id 0, or the type is any
            // other, the player's own title with that id is used.
            int type = PlayerModel.GetTitleTypeByTitleId(buff_id);
            Title manorTitle = new Title();
            if (type == (int)TITLE_TYPE.MANOR || type == (int)TITLE_TYPE.MANOR_CITY || type == (int)TITLE_TYPE.IRON_THRONE || type == (int)TITLE_TYPE.CAPITAL_BANNER)
            {
                manorTitle = ManorModel.GetTitle(buff_id, title_sid, pos_id);
            }

            if (manorTitle.m_id == 0)
                manorTitle = PlayerModel.GetSelfTitleById(buff_id, 0);

            if (manorTitle.m_id == 0)//无称号返回空数据,外面加判断。
            {
                buff_info_detail = new BuffinfoDetail();
                buff_info_detail.m_brief = default(BuffInfoBrief);
                return buff_info_detail;
            }
            int displayId = manorTitle.m_id;
            // Title 1 and title 901 seen from a kingdom other than title_sid take the name and
            // text of titles 100 and 902, and displayId picks that title's icon, while m_id keeps
            // the real id. If the text lookup fails, the name falls back to the id digits, for
            // example "100".
            if (buff_id == 1 && UserData.GetKindomId() != title_sid)
            {
                DocmBaseData.TitleDesc info = new DocmBaseData.TitleDesc();
                if (!DocmData.TryGetTitleDescById(100, ref info))
                {
                    info.name = 100.ToString();
                }
                manorTitle.m_desc = info.desc;
                manorTitle.m_name = info.name;
                displayId = 100;
            }
            if (buff_id == 901 && UserData.GetKindomId() != title_sid)
            {
                DocmBaseData.TitleDesc info = new DocmBaseData.TitleDesc();
                if (!DocmData.TryGetTitleDescById(902, ref info))
                {
                    info.name = 902.ToString();
                }
                manorTitle.m_desc = info.desc;
                manorTitle.m_name = info.name;
                displayId = 902;
            }
            BuffInfoBrief infoBrief = new BuffInfoBrief();
            infoBrief.m_name = manorTitle.m_name;
            infoBrief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_HONOR_TITLE, displayId);
            infoBrief.m_brief_type = (int)BUFF_BRIEF_TYPE.TITLE;
            infoBrief.m_id = manorTitle.m_id;
            infoBrief.m_desc = manorTitle.m_desc;
            infoBrief.m_title_buff_desc = manorTitle.m_buff_desc;
            infoBrief.m_title_type = manorTitle.m_type;
            infoBrief.m_in_bonus = false;
            infoBrief.m_end_time = manorTitle.m_end_time;
            infoBrief.m_time_total = manorTitle.m_duration_time;

            // This in-bonus check excludes only the manor and manor-city types, so a future end
            // time sets the flag for iron throne and capital banner titles here.
            if (infoBrief.m_end_time > TimerManager.GameTime() && manorTitle.m_type != (int)TITLE_TYPE.MANOR && manorTitle.m_type != (int)TITLE_TYPE.MANOR_CITY)
            {
                infoBrief.m_in_bonus = true;
            }

            buff_info_detail.m_brief = infoBrief;

            foreach (BuffInfoBrief b in manorTitle.m_buff_list)
            {
                buff_info_detail.m_buff_list.Add(GetBuffRewardList(b));
            }
        }
        else if (brief_type == (int)BUFF_BRIEF_TYPE.IDOL)
        {
            // IDOL: picks the idol title brief whose m_id equals buff_id, or a fresh brief if none
            // matches; the reward list comes from MapIdolModel by that brief's m_id and replaces
            // the empty list made above.
            List<BuffInfoBrief> allTitleBuff = MapIdolModel.GetIdolTitleBuff();
            BuffInfoBrief titleBrief = new BuffInfoBrief();
            foreach (BuffInfoBrief b in allTitleBuff)
            {
                if (b.m_id == buff_id)
                {
                    titleBrief = b;
                    break;
                }
            }
            buff_info_detail.m_brief = titleBrief;

            buff_info_detail.m_buff_list = MapIdolModel.GetMapIdolBuffRewardList(buff_info_detail.m_brief.m_id);
        }
        else if (brief_type == (int)BUFF_BRIEF_TYPE.SERVER_TITLE)
        {
            // SERVER_TITLE: the kingdom title config gives the type, or 0 when the dict is null or
            // lacks the id. SELF_USE reads from the super manor model, IRON_THRONE reads from the
            // iron throne model, and any other type leaves a fresh Title.
            int type = 0;
            var kingdomList = GameData.GetKingdomTitleDict();
            if (kingdomList != null && kingdomList.ContainsKey(buff_id))
            {
                type = kingdomList[buff_id].type;
            }
            Title kingdomTitle = new Title();

            if (type == (int)Const.KINGDOM_TITLE_TYPE.SELF_USE)
                kingdomTitle = SuperManorModel.GetKingdomTitle(buff_id);
            else if (type == (int)KINGDOM_TITLE_TYPE.IRON_THRONE)
            {
                kingdomTitle = IronThroneModel.GetKingdomTitle(buff_id);
            }

            int displayId = kingdomTitle.m_id;

            BuffInfoBrief titleBrief = new BuffInfoBrief()
            {
                m_name = kingdomTitle.m_name,
                m_icon_name = DataUtil.GetIconName(ICON_TYPE.KINGDOM_HONOR_TITLE, displayId),
                m_brief_type = (int)BUFF_BRIEF_TYPE.SERVER_TITLE,
                m_id = kingdomTitle.m_id,
                m_desc = kingdomTitle.m_desc,
                m_title_buff_desc = kingdomTitle.m_buff_desc,
                m_in_bonus = false
            };

            buff_info_detail.m_brief = titleBrief;

            foreach (var data in kingdomTitle.m_buff_list)
            {
                buff_info_detail.m_buff_list.Add(GetBuffRewardList(data));
            }
        }


        return buff_info_detail;

    }

    /// <summary>
    /// Returns a detail with an empty item list and the alliance flag off; title_id is not read.
    /// </summary>
    public static BuffinfoDetail GetTitleBuffDetail(int title_id)
    {
        BuffinfoDetail buff_info_detail = new BuffinfoDetail();
        buff_info_detail.m_item_list = new List<Item>();
        buff_info_detail.m_is_show_alliance = false;
        return buff_info_detail;
    }

    /// <summary>
    /// Returns the BuffInfo desc text for the id, or string.Empty when DocmData has no entry;
    /// ParseBuffInfo calls it with the buff id.
    /// </summary>
    public static string GetBuffDesc(int buff_order)
    {
        DocmBaseData.BuffInfo info = new DocmBaseData.BuffInfo();
        if (DocmData.TryBuffInfoById(buff_order, ref info))
        {
            return info.desc;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns the BuffInfo name, or string.Empty when there is no entry; unlike the reward
    /// builders, it does not fall back to the id digits.
    /// </summary>
    public static string GetBuffName(int buff_id)
    {
        DocmBaseData.BuffInfo info = new DocmBaseData.BuffInfo();
        if (DocmData.TryBuffInfoById(buff_id, ref info))
        {
            return info.name;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Turns one config entry into a brief: function ids from a0, display order from a2, reward
    /// type from a3, and timing from the item action found for the buff id. The entry is in bonus
    /// only when that action is valid and ends after the current game time. In that case
    /// m_time_total is end minus begin, so begin 1000 and end 4600 give 3600. Otherwise end time
    /// and total are zeroed and m_bonus keeps its default.
    /// </summary>
    public static BuffInfoBrief ParseBuffInfo(GameBaseData.BuffFuncInfo data, int key)
    {
        BuffInfoBrief brief_data = new BuffInfoBrief();
        brief_data.m_function_list = new List<int>();
        brief_data.m_id = key;
        for (int i = 0; i < data.a0.Count; i++)
        {
            brief_data.m_function_list.Add(data.a0[i]);
        }
        brief_data.m_display_order = data.a2;

        brief_data.m_bound_type = data.a3;

        ActionDetail ac = ActionModel.GetItemActionByBuffId(brief_data.m_id);

        if (ac.m_action_id != ActionDetail.INVALID_ACTION_ID && ac.m_time_end > TimerManager.GameTime())
        {
            brief_data.m_in_bonus = true;
            brief_data.m_end_time = ac.m_time_end;

            // m_bonus is taken from the action parameter only when one exists, and that parameter
            // is expected to be an ActionParamItem.
            if (ac.m_param != null)
                brief_data.m_bonus = ((ActionParamItem)ac.m_param).m_effect_num;

            brief_data.m_time_total = (ac.m_time_end - ac.m_time_begin);
        }
        else
        {
            brief_data.m_in_bonus = false;
            brief_data.m_end_time = 0;
            brief_data.m_time_total = 0;
        }

        brief_data.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_INFO, brief_data.m_id);
        brief_data.m_desc = GetBuffDesc(brief_data.m_id);
        brief_data.m_name = GetBuffName(brief_data.m_id);
        brief_data.m_show_detail = true;
        brief_data.m_title_sid = (int)UserData.GetServerId();

        return brief_data;

    }

    /// <summary>
    /// Builds a reward from a raw total. Type and category come from config (-1 when absent), the
    /// display value from DataUtil.GetBuffRewardRealVal by type, the name from BuffInfo text or the
    /// id digits, and the order from a5. Unlike ParseBuffReward, m_val is stored unscaled.
    /// </summary>
    public static BuffReward GetBuffRewardInfo(int id, long val)
    {
        BuffReward buff_reward = new BuffReward();
        buff_reward.m_id = id;
        buff_reward.m_type = GetBuffRewardTypeById(buff_reward.m_id);
        buff_reward.m_val = val;
        buff_reward.m_display_val = DataUtil.GetBuffRewardRealVal(buff_reward.m_type, val);
        buff_reward.m_category = GetBuffRewardCategoryById(buff_reward.m_id);
        buff_reward.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_INFO, buff_reward.m_id);

        DocmBaseData.BuffInfo info = new DocmBaseData.BuffInfo();
        if (DocmData.TryBuffInfoById(buff_reward.m_id, ref info))
        {
            buff_reward.m_name = info.name;
        }
        else
        {
            buff_reward.m_name = buff_reward.m_id.ToString();
        }
        buff_reward.m_display_order = GetBuffDisplayOrderById(buff_reward.m_id);
        return buff_reward;
    }

    /// <summary>
    /// Maps a display category from 0 to 8 to its section label; any other index gives
    /// string.Empty. The order of the cases does not affect the result.
    /// </summary>
    public static string GetBuffTitleNameByDisplayCategory(int index)
    {
        string name = string.Empty;
        switch (index)
        {
            case 0:
                name = DocmData.GetLabel(64007);
                break;
            case 1:
                name = DocmData.GetLabel(47284);
                break;
            case 7:
                name = DocmData.GetLabel(64009);
                break;
            case 8:
                name = DocmData.GetLabel(47290);
                break;
            case 2:
                name = DocmData.GetLabel(47285);
                break;
            case 3:
                name = DocmData.GetLabel(47286);
                break;
            case 4:
                name = DocmData.GetLabel(47287);
                break;
            case 5:
                name = DocmData.GetLabel(47288);
                break;
            case 6:
                name = DocmData.GetLabel(47289);
                break;
            default:
                break;
        }

        return name;
    }

    /// <summary>
    /// Lists profile stats for one display category: every configured buff is parsed, kept when a9
    /// is 1 and a10 equals type, and paired with the player's current total from BuffModel. Buff 48
    /// is scaled by buff 110 read in ten-thousandths, so totals 1000 and 2500 give 1000 × 1.25 =
    /// 1250. Buff 84 reads the long total, and all others read the int total.
    /// </summary>
    public static List<BuffReward> GetPlayerBuffList(int type)
    {
        List<BuffReward> dataList = new List<BuffReward>();

        List<BuffInfoBrief> briefList = GetAllBuffBriefList();
        for (int i = 0; i < briefList.Count; i++)
        {
            if (IsDisplayInProfile(briefList[i].m_id))
            {
                if (GetBuffRewardDisplayCategoryById(briefList[i].m_id) == type)
                {
                    if (briefList[i].m_id == 48)
                    {
                        int val = 0;
                        int attr1 = BuffModel.GetTotalBuff(briefList[i].m_id, true);
                        int attr2 = BuffModel.GetTotalBuff(110, true);
                        val = (int)(attr1 * (1f + attr2 / 10000f));
                        dataList.Add(GetBuffRewardInfo(briefList[i].m_id, val));
                    }
                    else if (briefList[i].m_id == 84)
                    {
                        dataList.Add(GetBuffRewardInfo(briefList[i].m_id, BuffModel.GetTotalBuffLong(briefList[i].m_id, true)));
                    }
                    else
                    {
                        dataList.Add(GetBuffRewardInfo(briefList[i].m_id, BuffModel.GetTotalBuff(briefList[i].m_id, true)));
                    }
                }
            }
        }

        
        // Sorted by a5 through GetBuffDisplayOrderById, not by the a2 order of the parsed briefs.
        dataList.Sort((x, y) => x.m_display_order.CompareTo(y.m_display_order));

        return dataList;
    }

    /// <summary>
    /// True only when the id is in config and its a9 equals 1.
    /// </summary>
    public static bool IsDisplayInProfile(int buff_id)
    {
        bool display = false;
        var buffList = GameData.GetBuffFuncInfoDict();
        if (buffList.ContainsKey(buff_id))
            display = (buffList[buff_id].a9 == 1) ? true : false;

        return display;
    }

    /// <summary>
    /// Returns a10, or -1 when the id is missing, which matches none of the categories 0 to 8 named
    /// by GetBuffTitleNameByDisplayCategory.
    /// </summary>
    public static int GetBuffRewardDisplayCategoryById(int buff_id)
    {
        int category = -1;
        var buffList = GameData.GetBuffFuncInfoDict();


        if (buffList.ContainsKey(buff_id))
            category = buffList[buff_id].a10;

        return category;
    }


    /// <summary>
    /// Parses every config entry without the a1 filter used by GetBuffBriefList and sorts them by
    /// a2; each call repeats the action lookup for every entry.
    /// </summary>
    public static List<BuffInfoBrief> GetAllBuffBriefList()
    {
        List<BuffInfoBrief> buffBriefList = new List<BuffInfoBrief>();
        var buffList = GameData.GetBuffFuncInfoDict();

        foreach (var item in buffList)
        {
            buffBriefList.Add(ParseBuffInfo(buffList[item.Key], item.Key));
        }

        buffBriefList.Sort((x, y) => x.m_display_order.CompareTo(y.m_display_order));
        return buffBriefList;
    }


    #endregion

    /// <summary>
    /// True when any action from ActionModel.GetActionDetailList(11, 0) carries a buff whose config
    /// a1 is 1, or when any idol title buff exists, or when a countdown buff is active. Each
    /// action's m_param must be an ActionParamItem whose m_buff_id is in the buff config, since
    /// both the cast and the indexer rely on this.
    /// </summary>
    public static bool HasActiveBuff()
    {
        List<ActionDetail> data = ActionModel.GetActionDetailList(11, 0);

        var buffList = GameData.GetBuffFuncInfoDict();

        //item action
        for (int i = 0; i < data.Count; i++)
        {
            ActionDetail ac = data[i];
            ActionParamItem param = (ActionParamItem)ac.m_param;

            bool showOnBuffPanel = buffList[param.m_buff_id].a1 == 1;
            if (showOnBuffPanel)
            {
                BuffInfoBrief d = new BuffInfoBrief();
                d.m_id = param.m_buff_id;
                d.m_icon_name = DataUtil.GetIconName(9, param.m_buff_id);
                return true;
            }
        }

        //map idol
        bool hasMapIdol = MapIdolModel.GetIdolTitleBuff().Count > 0;

        //count down buff
        bool hasCountDown = ActionModel.CountDownBuffActive();

        return hasMapIdol || hasCountDown;
    }

    /// <summary>
    /// Renders a title's buffs as one string. A positive bonus is passed into the reward
    /// description label from DataUtil.GetBuffRewardDesc. Otherwise the BuffInfo all_rewards text,
    /// or the id digits when no entry exists, serves as the label, with the bonus as its parameter.
    /// </summary>
    public static string GetTitleBuffListString(Title title)
    {
        string buffListString = string.Empty;
        for (int i = 0; i < title.m_buff_list.Count; i++)
        {
            BuffInfoBrief buff = title.m_buff_list[i];

            string str = string.Empty;

            if (buff.m_bonus > 0)
            {
                str = DocmData.GetEscLabel(DataUtil.GetBuffRewardDesc(buff.m_id), buff.m_bonus.ToString());
            }
            else
            {
                //严格来说这里要用 ParseBuffReward 处理，但是处理后的参数不能适用于 all_rewards 格式字符串
                DocmBaseData.BuffInfo info = new DocmBaseData.BuffInfo();
                string rewards = buff.m_id.ToString();
                if (DocmData.TryBuffInfoById(buff.m_id, ref info))
                {
                    rewards = info.all_rewards;
                }
                str = DocmData.GetEscLabel(rewards, buff.m_bonus.ToString());
            }

            // From the second buff on, the new text is prefixed with a tab and merged with the
            // text so far through label 60051, with '&' between the two parts. The first buff is
            // taken as is, and an empty m_buff_list gives string.Empty.
            if (i > 0)
            {
                str = "\t" + str;
                buffListString = DocmData.GetEscLabel(60051, buffListString + "&" + str);
            }
            else
            {
                buffListString = str;
            }
        }
        return buffListString;
    }

    /// <summary>
    /// Finds the panel entry whose m_id equals the guide step's m_param read as an integer (0 when
    /// not numeric) and builds the UI element name from its id, brief type, server id and position.
    /// The first match wins, so among several entries with m_id 0 only the first is named; no match
    /// gives string.Empty. The full panel list is rebuilt on each call.
    /// </summary>
    public static string GetGuideBuffNormalListItemName(BaseGuideStep step)
    {
        string name = string.Empty;
        List<BuffInfoBrief> buffBriefList = GetBuffBriefList();
        for (int i = 0; i < buffBriefList.Count; i++)
        {
            BuffInfoBrief buff = buffBriefList[i];
            int tid = 0;
            int.TryParse(step.m_param, out tid);
            if (buff.m_id == tid)
            {
                name = Util.AddParam(buff.m_id) + Util.AddParam(buff.m_brief_type) + Util.AddParam(buff.m_title_sid) + Util.AddParam(buff.m_title_source_pos_id) + "buff_normal_list_item";
                break;
            }
        }
        return name;
    }

    /// <summary>
    /// Converts a brief into a reward by the brief's m_bound_type. NORMAL, TIME and RES_OUTPUT copy
    /// the bonus cut to a whole number (12.7 gives 12); PERCENT multiplies by 100 first (12.5 gives
    /// 1250). Any other type leaves m_val unassigned. Unlike GetBuffRewardInfo, this does not fill
    /// display value, category or order.
    /// </summary>
    private static BuffReward GetBuffRewardList(BuffInfoBrief b)
    {
        BuffReward data = new BuffReward();
        data.m_id = b.m_id;
        data.m_type = b.m_bound_type;

        if (b.m_bound_type == (int)BUFF_REWARD_TYPE.NORMAL || b.m_bound_type == (int)BUFF_REWARD_TYPE.TIME || b.m_bound_type == (int)BUFF_REWARD_TYPE.RES_OUTPUT)
        {
            data.m_val = (long)b.m_bonus;
        }
        else if (b.m_bound_type == (int)BUFF_REWARD_TYPE.PERCENT)
        {
            data.m_val = (long)(b.m_bonus * 100);
        }

        DocmBaseData.BuffInfo info = new DocmBaseData.BuffInfo();
        if (DocmData.TryBuffInfoById(b.m_id, ref info))
        {
            data.m_name = info.name;
        }
        else
        {
            data.m_name = b.m_id.ToString();
        }
        data.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, b.m_id);

        return data;
    }

    /// <summary>
    /// Reads a JSON array of [id, value] pairs and skips elements with fewer than two values; each
    /// pair is built by the int overload below.
    /// </summary>
    public static List<BuffReward> GetBuffReward(JSONObject buff_json)
    {
        List<BuffReward> buffData = new List<BuffReward>();
        for (int i = 0; i < buff_json.list_count; i++)
        {
            if (buff_json[i].list_count >= 2)
                buffData.Add(GetBuffReward(buff_json[i][0].n1, buff_json[i][1].n1));
        }
        return buffData;
    }

    /// <summary>
    /// The type is looked up before ParseBuffReward because its percent scaling depends on it; an
    /// unknown id gets -1 and is not scaled.
    /// </summary>
    public static BuffReward GetBuffReward(int id, int val)
    {
        BuffReward buffData = new BuffReward();
        buffData.m_id = id;
        buffData.m_val = val;
        buffData.m_type = GetBuffRewardTypeById(id);
        ParseBuffReward(ref buffData);
        return buffData;
    }

    /// <summary>
    /// Scales PERCENT values by 100, so 15 becomes 1500, and fills in the name and small icon. It
    /// changes the caller's value through ref, so calling it twice on the same reward multiplies by
    /// 100 twice.
    /// </summary>
    public static void ParseBuffReward(ref BuffReward buff_reward)
    {
        if (buff_reward.m_type == (int)BUFF_REWARD_TYPE.PERCENT)
            buff_reward.m_val = buff_reward.m_val * 100;

        DocmBaseData.BuffInfo info = new DocmBaseData.BuffInfo();
        if (DocmData.TryBuffInfoById(buff_reward.m_id, ref info))
        {
            buff_reward.m_name = info.name;
        }
        else
        {
            buff_reward.m_name = buff_reward.m_id.ToString();
        }
        buff_reward.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, buff_reward.m_id);
    }
}
