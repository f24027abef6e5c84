/*
 * Builds the dragon skin lists shown to the player from two sources. The first is the player's
 * skin JSON in UserData, where each entry carries a slot index, a skin id and optional timing. The
 * second is the GameData catalogue, reduced to one item per skin id. GetUserDragonSkinList yields
 * owned, unexpired skins with the built-in skin id 0 first, and GetAllDragonSkinList adds
 * catalogue skins the player lacks. Lookups by slot index go through the user list, while the
 * asset-key builders turn a skin id into bundle keys checked against AssetUpdateManager.
 */
using System.Collections;
using System.Collections.Generic;

public class DragonUpgradeTipHelper : UnityEngine.MonoBehaviour
{
	
}

/// <summary>
/// Everything is static and shared: m_new_skin_idx is the only stored state, and every other method
/// rereads UserData and GameData on each call and caches nothing.
/// </summary>
public class DragonSkinModel
{
    /// <summary>
    /// Slot index of the first newly granted skin, or -1 while none has been seen; once set,
    /// updates neither overwrite it nor broadcast again, and within this class only Init puts it
    /// back to -1.
    /// </summary>
    public static int m_new_skin_idx;

    public static void Init()
    {
        m_new_skin_idx = -1;

        // Each dragon image update action from the server runs action_get_new_skin_idx.
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_dragon_image_update"), action_get_new_skin_idx);
    }

    /// <summary>
    /// hash_param is not read; the new slot comes from the skin JSON held by UserData.
    /// </summary>
    public static void action_get_new_skin_idx(Hashtable hash_param)
    {
        JSONObject skin_json = UserData.GetDragonSkinJson();
        if (JSONObject.IsValid(skin_json) && JSONObject.IsValid(skin_json["new_image_idx"]) && skin_json["new_image_idx"].list_count > 0)
        {
            // Only the first new skin after Init is recorded: with new_image_idx [3, 5] and
            // m_new_skin_idx -1, it becomes 3 and new_dragon_skin is broadcast once; a later
            // update finds 3 and does nothing.
            if (m_new_skin_idx == -1)
            {
                m_new_skin_idx = skin_json["new_image_idx"][0].n1;
                MsgManager.Broadcast(MsgHelper.Action("user", "new_dragon_skin"), null);
            }
        }
    }

    /// <summary>
    /// Returns the owned skins plus catalogue skins the player does not own; unowned entries get
    /// slot 0 and m_is_own false, and are kept only when their iap_id is nonzero.
    /// </summary>
    public static List<DragonSkin> GetAllDragonSkinList()
    {
        int curr_skin_idx = GetCurrDragonSkinIdx();
        List<DragonSkin> allSkinList = GetUserDragonSkinList();
        List<GameBaseData.DragonSkinItem> uniqueSkinList = GetGameUniqueSkinList();
        foreach (var item in uniqueSkinList)
        {
            // IsUserHasSkin uses the same expiry rule as GetUserDragonSkinList, so a timed skin
            // that has run out comes back here as an unowned catalogue entry.
            if (IsUserHasSkin(item.skin_id))
                continue;

            var skin = new DragonSkin();
            skin.m_id = item.skin_id;
            skin.m_idx = 0;
            skin.m_is_own = false;
            skin.m_last_time = item.last_time;
            skin.m_version = item.version;
            skin.m_iap_id = item.iap_id;

            var ds = new DocmBaseData.DragonSkin();
            if (DocmData.TryDragonSkinById(skin.m_id, ref ds))
            {
                skin.m_name = ds.name;
            }
            else
            {
                // Placeholder name when the docm table lacks the id, so the entry is still listed
                // with a readable label.
                skin.m_name = "id: " + skin.m_id + " name doesn't exist";
            }
            skin.m_dragon_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_SKIN, skin.m_id);
            skin.m_dragon_small_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_SMALL, skin.m_id);
            skin.m_buff_list = DataUtil.ParseBuffRewardList(item.buff_dict);

			if (skin.m_iap_id != 0) {
	            allSkinList.Add(skin);
			}
            // The sort sits inside the loop and runs after each catalogue skin that passes the
            // ownership check; if every catalogue skin is owned it never runs and the list keeps
            // GetUserDragonSkinList order, which still starts with id 0. List.Sort is not stable,
            // so entries equal on every key may swap places.
            allSkinList.Sort((x, y) =>
            {
                // Skin id 0 is pushed to the front.
                if (x.m_id == 0 && y.m_id != 0)
                    return -1;
                if (y.m_id == 0 && x.m_id != 0)
                    return 1;
                // bool orders false before true, so negating puts owned skins ahead of unowned
                // ones; the next two keys likewise put higher version, then later begin time,
                // first.
                if (x.m_is_own.CompareTo(y.m_is_own) != 0)
                    return -x.m_is_own.CompareTo(y.m_is_own);
                if (x.m_version.CompareTo(y.m_version) != 0)
                    return -x.m_version.CompareTo(y.m_version);
                if (x.m_begin_time.CompareTo(y.m_begin_time) != 0)
                    return -x.m_begin_time.CompareTo(y.m_begin_time);

                return 0;
            });

        }
        return allSkinList;
    }

    /// <summary>
    /// Collapses the catalogue dictionary to one item per skin_id, keeping the item with the
    /// smallest version; on equal versions the one enumerated first stays. Example: skin_id 4 at
    /// version 3, then at version 2, leaves only the version 2 item.
    /// </summary>
    private static List<GameBaseData.DragonSkinItem> GetGameUniqueSkinList()
    {
        var group_list = new List<GameBaseData.DragonSkinItem>();
        Dictionary<int, GameBaseData.DragonSkinItem> gameSkinItemsDict = GameData.GetDragonSkinItemDict();
        foreach (var item in gameSkinItemsDict)
        {
            bool has_added = false;
            foreach (var group_item in group_list)
            {
                if (group_item.skin_id == item.Value.skin_id)
                {
                    if (group_item.version > item.Value.version)
                    {
                        // Removing during the foreach is allowed only because break follows at
                        // once; has_added stays false, so the lower-version item is appended
                        // below.
                        group_list.Remove(group_item);
                        break;
                    }
                    else
                    {
                        has_added = true;
                        break;
                    }
                }
            }

            if (!has_added)
            {
                group_list.Add(item.Value);
            }
        }

        return group_list;
    }

    /// <summary>
    /// Scans a freshly rebuilt unique list for skin_id; with no match it returns a newly
    /// constructed item, so version and iap_id come back as defaults. GetUserDragonSkinList calls
    /// this once per owned skin, rebuilding the list each time.
    /// </summary>
    private static GameBaseData.DragonSkinItem GetGameSkinItemById(int skin_id)
    {
        var group_list = GetGameUniqueSkinList();
        var retSkinItem = new GameBaseData.DragonSkinItem();
        foreach (var item in group_list)
        {
            if (item.skin_id == skin_id)
            {
                retSkinItem = item;
                break;
            }
        }
        return retSkinItem;
    }

    /// <summary>
    /// Reads cur_image_idx, the slot of the worn skin; without valid skin JSON it returns 0, the
    /// built-in skin's slot.
    /// </summary>
    public static int GetCurrDragonSkinIdx()
    {
        int curr_skin_idx = 0;
        JSONObject skin_json = UserData.GetDragonSkinJson();
        if (JSONObject.IsValid(skin_json))
        {
            curr_skin_idx = skin_json["cur_image_idx"].n1;
        }

        return curr_skin_idx;
    }

    /// <summary>
    /// Maps the current slot to a skin id through image_list; a slot not present there yields 0. It
    /// reads image_list directly, so unlike GetCurrDragonSkin it does not drop expired entries.
    /// </summary>
    public static int GetCurrDragonSkinId()
    {
        int curr_skin_idx = GetCurrDragonSkinIdx();
        int skin_id = 0;
        JSONObject skin_json = UserData.GetDragonSkinJson();
        if (JSONObject.IsValid(skin_json))
        {
            for (int i = 0; i < skin_json["image_list"].list_count; i++)
            {
                int idx = skin_json["image_list"][i]["idx"].n1;
                if (idx == curr_skin_idx)
                {
                    skin_id = skin_json["image_list"][i]["id"].n1;
                    break;
                }
            }
        }

        return skin_id;
    }

    /// <summary>
    /// Returns the user-list entry whose slot equals cur_image_idx; when that slot is absent, for
    /// instance because its timed skin expired, a new default DragonSkin is returned rather than
    /// the built-in skin.
    /// </summary>
    public static DragonSkin GetCurrDragonSkin()
    {
        DragonSkin ds = new DragonSkin();

        int curr_skin_idx = GetCurrDragonSkinIdx();
        var skinList = GetUserDragonSkinList();
        foreach (var skin in skinList)
        {
            if (skin.m_idx == curr_skin_idx)
            {
                ds = skin;
                break;
            }
        }

        return ds;
    }

    /// <summary>
    /// Entry 0 is always the built-in skin (id 0, slot 0, owned, no buffs, m_last_time 0), followed
    /// by one entry per image_list element that has not expired.
    /// </summary>
    public static List<DragonSkin> GetUserDragonSkinList()
    {
        long curr_time = TimerManager.GameTime();
        int curr_skin_idx = GetCurrDragonSkinIdx();

        var skinsList = new List<DragonSkin>();
        var ds = new DragonSkin();
        ds.m_id = 0;
        ds.m_idx = 0;
        var skin_model = new DocmBaseData.DragonSkin();
        if (DocmData.TryDragonSkinById(ds.m_id, ref skin_model))
        {
            ds.m_name = skin_model.name;
        }
        else
        {
            ds.m_name = "id: " + ds.m_id + " name doesn't exist";
        }
        ds.m_is_own = true;
        ds.m_last_time = 0;
        // m_is_using is set for each entry whose slot equals cur_image_idx, so the built-in skin
        // is marked in use when the index is 0 or the skin JSON is missing.
        ds.m_is_using = ds.m_idx == curr_skin_idx;
        ds.m_dragon_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_SKIN, ds.m_id);
        ds.m_dragon_small_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_SMALL, ds.m_id);

        ds.m_buff_list = new List<BuffReward>();

        skinsList.Add(ds);

        JSONObject skin_json = UserData.GetDragonSkinJson();
        if (JSONObject.IsValid(skin_json))
        {
            for (int i = 0; i < skin_json["image_list"].list_count; i++)
            {
                var skin = new DragonSkin();
                skin.m_id = skin_json["image_list"][i]["id"].n1;
                skin.m_idx = skin_json["image_list"][i]["idx"].n1;
                skin.m_last_time = skin_json["image_list"][i]["last"].l;
                skin.m_end_time = skin_json["image_list"][i]["end"].l;

                // A skin is dropped only when last and end are both nonzero and game time has
                // reached end; a zero in either field means no expiry. Example: end 1000 drops it
                // at time 1000 and keeps it at 999.
                if (skin.m_last_time != 0 && skin.m_end_time != 0 && curr_time >= skin.m_end_time)
                {
                    continue;
                }
                skin.m_is_own = true;

                if (DocmData.TryDragonSkinById(skin.m_id, ref skin_model))
                {
                    skin.m_name = skin_model.name;
                }
                else
                {
                    skin.m_name = "id: " + skin.m_id + " name doesn't exist";
                }
                skin.m_begin_time = skin_json["image_list"][i]["begin"].l;

                // Version and iap_id come from the catalogue, not the user JSON; a skin absent
                // from the catalogue gets the default item's values.
                var game_skin = GetGameSkinItemById(skin.m_id);
                skin.m_version = game_skin.version;
                skin.m_is_using = skin.m_idx == curr_skin_idx;
                skin.m_buff_list = DataUtil.ParseBuffRewardList(skin_json["image_list"][i]["buff"]);
                skin.m_dragon_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_SKIN, skin.m_id);
                skin.m_dragon_small_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_SMALL, skin.m_id);
                skin.m_iap_id = game_skin.iap_id; 
                skinsList.Add(skin);
            }
        }
        return skinsList;
    }

    /// <summary>
    /// Same lookup as GetCurrDragonSkin for any slot; an unknown or expired slot gives a default
    /// DragonSkin.
    /// </summary>
    public static DragonSkin GetDragonSkinByIdx(int idx)
    {
        DragonSkin ds = new DragonSkin();

        var skinList = GetUserDragonSkinList();
        foreach (var skin in skinList)
        {
            if (skin.m_idx == idx)
            {
                ds = skin;
                break;
            }
        }

        return ds;
    }

    /// <summary>
    /// Returns the current skin's end time only for timed skins (last and end both positive);
    /// permanent skins and a missing current skin give long.MaxValue, which no game time comparison
    /// reaches.
    /// </summary>
    public static long GetCurrDragonSkinExpireTime()
    {
        long retTime = long.MaxValue;

        DragonSkin currSkin = GetCurrDragonSkin();
        if (currSkin.m_last_time > 0 && currSkin.m_end_time > 0)
        {
            retTime = currSkin.m_end_time;
        }

        return retTime;
    }

    /// <summary>
    /// True when image_list holds this id and its ownership is still valid, with zero in last or
    /// end meaning permanent, as in GetUserDragonSkinList.
    /// </summary>
    private static bool IsUserHasSkin(int id)
    {
        bool ret = false;

        JSONObject skin_json = UserData.GetDragonSkinJson();
        if (JSONObject.IsValid(skin_json))
        {
            for (int i = 0; i < skin_json["image_list"].list_count; i++)
            {
                int skin_id = skin_json["image_list"][i]["id"].n1;
                long last_time = skin_json["image_list"][i]["last"].l;
                long end_time = skin_json["image_list"][i]["end"].l;
                if (skin_id == id && (last_time == 0 || end_time == 0 || TimerManager.GameTime() < end_time))
                {
                    ret = true;
                    break;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Only builds the change_dragon_image request with the slot index as key0; this method does
    /// not send it.
    /// </summary>
    public static MdNetParam RequestChangeDragonSkin(int skin_idx)
    {
        var param = new MdNetParam(Const.s_server_url, "change_dragon_image");
        param.AddParam("key0", skin_idx);
        return param;
    }

    /// <summary>
    /// Builds the add_dragon_image request with the item id as key0; it is not sent here either.
    /// </summary>
    public static MdNetParam RequestUseDragonSkinItem(int item_id)
    {
        var param = new MdNetParam(Const.s_server_url, "add_dragon_image");
        param.AddParam("key0", item_id);
        return param;
    }

    /// <summary>
    /// Same slot-to-id walk as GetCurrDragonSkinId for an arbitrary slot, returning 0 when the slot
    /// is not listed.
    /// </summary>
    private static int GetDragonSkinIdByIdx(int skin_idx)
    {
        int skin_id = 0;
        JSONObject skin_json = UserData.GetDragonSkinJson();
        if (JSONObject.IsValid(skin_json))
        {
            for (int i = 0; i < skin_json["image_list"].list_count; i++)
            {
                int idx = skin_json["image_list"][i]["idx"].n1;
                if (idx == skin_idx)
                {
                    skin_id = skin_json["image_list"][i]["id"].n1;
                    break;
                }
            }
        }

        return skin_id;
    }

    /// <summary>
    /// Lists the skin's bundles under the single key asset_bundle; when the slot maps to skin id 0
    /// the list is empty but the key is still present.
    /// </summary>
    public static Dictionary<string, List<string>> GetSkinResource(int skin_idx)
    {
        int skin_id = GetDragonSkinIdByIdx(skin_idx);
        Dictionary<string, List<string>> resDic = new Dictionary<string, List<string>>();

        List<string> retResList = new List<string>();
        if (skin_id != 0)
        {
            List<string> resList = new List<string>();
            // Keys use % as the path separator: for skin id 5 this one is
            // prefab%scene%dragonscene%dragonmodel-5.
            resList.Add("prefab%scene%dragonscene%" + GetDragonModelResNameBySkinId(skin_id));
            resList.Add("prefab%scene%freemap%buildinganimation%" + GetDragonReadyResNameBySkinId(skin_id));
            resList.Add("prefab%scene%freemap%buildinganimation%" + GetDragonRestResNameBySkinId(skin_id));
            resList.Add("prefab%scene%worldmap%prefab%maptask%" + GetDragonAttackResName(skin_id));
            resList.Add("prefab%scene%worldmap%prefab%maptask%" + GetDragonSkillAttackResName(skin_id));
            resList.Add("prefab%scene%worldmap%prefab%maptask%" + GetDragonIdleResName(skin_id));
            resList.Add("prefab%scene%worldmap%animation%" + GetDragonTrialAttackResName(skin_id));
            resList.Add("prefab%scene%worldmap%animation%" + GetDragonTrialFlyResName(skin_id));
            resList.Add("animation%" + GetDragonTrialNormalAtkEffResName(skin_id));
            resList.Add("animation%" + GetDragonTrialHeavyAtkEffResName(skin_id));


            // i runs 0 through 4 inclusive, giving five escort and five march keys, the same range
            // as the five-step loops in GetWorldMapDragonSkinAdditionRes.
            for (int i = 0; i <= 4; i++)
            {
                resList.Add("prefab%scene%worldmap%prefab%maptask%" + GetDragonEscortResName(skin_id, i));
                resList.Add("prefab%scene%worldmap%prefab%maptask%" + GetDragonMarchResName(skin_id, i));
            }

            for (int i = 0; i < resList.Count; i++)
            {
                // Keys unknown to AssetUpdateManager are dropped without logging, and only kept
                // keys get the .assetbundle suffix.
                if (AssetUpdateManager.HasAssetKey(resList[i]))
                {
                    retResList.Add(resList[i] + ".assetbundle");
                }
            }

            // Walks the attack type enum in declaration order and stops at the first type with no
            // bundle for this skin, so later types are skipped even when their bundles exist.
            foreach (DRAGON_ADDITIONAL_ATTACK_TYPE val in System.Enum.GetValues(typeof(DRAGON_ADDITIONAL_ATTACK_TYPE)))
            {
                string assetKey = "animation%" + GetDragonAttackEffectResName(skin_id, val.ToString().ToLower());
                if (AssetUpdateManager.HasAssetKey(assetKey))
                {
                    retResList.Add(assetKey + ".assetbundle");
                }
                else
                {
                    break;
                }
            }
        }

        resDic.Add("asset_bundle", retResList); 

        return resDic;
    }

    /// <summary>
    /// Id 0 gets no suffix, any other id a dash and the id: 0 gives dragonmodel, 7 gives
    /// dragonmodel-7. The ready, rest, attack, skill attack and idle names follow the same rule.
    /// </summary>
    public static string GetDragonModelResNameBySkinId(int skin_id)
    {
        string name = skin_id == 0 ? string.Empty : ("-" + skin_id);
        string resName = "dragonmodel" + name;

        return resName;
    }

    public static string GetDragonReadyResNameBySkinId(int skin_id)
    {
        string name = skin_id == 0 ? string.Empty : ("-" + skin_id);
        // 62 + "-3" is int-to-string concatenation giving 62-3, so skin 7 yields 62-3-7-extra-a2
        // and skin 0 yields 62-3-extra-a2.
        string resName = 62 + "-3" + name + "-extra-a2";

        return resName;
    }

    public static string GetDragonRestResNameBySkinId(int skin_id)
    {
        string name = skin_id == 0 ? string.Empty : ("-" + skin_id);
        string resName = 62 + "-3" + name + "-extra-a3";

        return resName;
    }

    /// <summary>
    /// Unlike the suffix helpers, the id is always written, so skin 0 with direction 2 gives
    /// worldmap-qiujinglong-0-2; march names work the same way.
    /// </summary>
    public static string GetDragonEscortResName(int skin_id, int direction)
    {
        string name = string.Format("worldmap-qiujinglong-{0}-{1}", skin_id, direction);
       
        return name;
    }

    public static string GetDragonMarchResName(int skin_id, int direction)
    {
        string name = string.Format("worldmap-dragon-{0}-{1}", skin_id, direction);

        return name;
    }

    public static string GetDragonAttackResName(int skin_id)
    {
        string name = skin_id == 0 ? string.Empty : ("-" + skin_id);
        string resName = "dragonattack" + name;

        return resName;
    }

    public static string GetDragonSkillAttackResName(int skin_id)
    {
        string name = skin_id == 0 ? string.Empty : ("-" + skin_id);
        string resName = "dragonskillattack" + name;

        return resName;
    }

    public static string GetDragonIdleResName(int skin_id)
    {
        string name = skin_id == 0 ? string.Empty : ("-" + skin_id);
        string resName = "dragonidle" + name;

        return resName;
    }

	/// <summary>
	/// An underscore, not a dash, precedes the id, and callers pass the lowercased enum name as
	/// type; skin 0 leaves the id off.
	/// </summary>
	public static string GetDragonAttackEffectResName(int skin_id, string type) {
		string name = skin_id == 0 ? string.Empty : ("_" + skin_id);
		string resName = "dragon_attack_effect_dragon_" + type + name;
		
		return resName;
	}

	/// <summary>
	/// The trial names always append the id, including 0, so the built-in skin maps to
	/// dragontrialattack-0.
	/// </summary>
	public static string GetDragonTrialAttackResName(int skin_id)
	{		
		string resName = "dragontrialattack-" + skin_id;

		return resName;
	}

    public static string GetDragonTrialFlyResName(int skin_id)
    {
        string resName = "dragontrialfly-" + skin_id;

        return resName;
    }

    public static string GetDragonTrialNormalAtkEffResName(int skin_id)
    {
        string resName = "dragon_attack_effect_normal_" + skin_id;

        return resName;
    }

    public static string GetDragonTrialHeavyAtkEffResName(int skin_id)
    {
        string resName = "dragon_attack_effect_heavy_" + skin_id;
     
        return resName;
    }

    /// <summary>
    /// Gathers world-map keys for every catalogue skin, without the .assetbundle suffix that
    /// GetSkinResource adds. Missing keys are logged and skipped, and unlike GetSkinResource a
    /// missing attack effect does not stop the remaining types.
    /// </summary>
    public static List<string> GetWorldMapDragonSkinAdditionRes()
    {
        List<string> addtionalResList = new List<string>();
        List<GameBaseData.DragonSkinItem> uniqueSkinList = GetGameUniqueSkinList();
        foreach (var item in uniqueSkinList)
        {
            foreach (DRAGON_ADDITIONAL_ATTACK_TYPE val in System.Enum.GetValues(typeof(DRAGON_ADDITIONAL_ATTACK_TYPE)))
            {
                string assetKey = "animation%" + GetDragonAttackEffectResName(item.skin_id, val.ToString().ToLower());
                
                if (AssetUpdateManager.HasAssetKey(assetKey))
                {
                    addtionalResList.Add(assetKey);
                }
                else
                {
                    LogError(assetKey);
                }
            }
        }

        foreach (var item in uniqueSkinList)
        {
            for (int i = 0; i < 5; i++)
            {
                string assetKey = "prefab%scene%worldmap%prefab%maptask%" + GetDragonEscortResName(item.skin_id, i);
                
                if (AssetUpdateManager.HasAssetKey(assetKey))
                {
                    addtionalResList.Add(assetKey);
                }
                else
                {
                    LogError(assetKey);
                }
            }
        }

        foreach (var item in uniqueSkinList)
        {
            for (int i = 0; i < 5; i++)
            {
                string assetKey = "prefab%scene%worldmap%prefab%maptask%" + GetDragonMarchResName(item.skin_id, i);
                
                if (AssetUpdateManager.HasAssetKey(assetKey))
                {
                    addtionalResList.Add(assetKey);
                }
                else
                {
                    LogError(assetKey);
                }
            }
        }

        foreach (var item in uniqueSkinList)
        {
            string assetKey = "prefab%scene%worldmap%prefab%maptask%" + GetDragonAttackResName(item.skin_id);
            if (AssetUpdateManager.HasAssetKey(assetKey))
            {
                addtionalResList.Add(assetKey);
            }
            else
            {
                LogError(assetKey);
            }
        }

        foreach (var item in uniqueSkinList)
        {
            string assetKey = "prefab%scene%worldmap%prefab%maptask%" + GetDragonSkillAttackResName(item.skin_id);
            if (AssetUpdateManager.HasAssetKey(assetKey))
            {
                addtionalResList.Add(assetKey);
            }
            else
            {
                LogError(assetKey);
            }
        }

        foreach (var item in uniqueSkinList)
        {
            string assetKey = "prefab%scene%worldmap%prefab%maptask%" + GetDragonIdleResName(item.skin_id);
            if (AssetUpdateManager.HasAssetKey(assetKey))
            {
                addtionalResList.Add(assetKey);
            }
            else
            {
                LogError(assetKey);
            }
        }

        return addtionalResList;
    }

    /// <summary>
    /// Reports the missing key to the game log as an error and to the Unity console as a warning.
    /// </summary>
    private static void LogError(string content)
    {
        LogManager.CBLog(CB_LOG_TYPE.ERROR, "Dragon Res Not Exist:" + content);
        UnityEngine.Debug.LogWarning("Dragon Res Not Exist:" + content);
    }
}
