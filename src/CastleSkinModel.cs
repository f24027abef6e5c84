/*
 * Tracks the player's castle skins: which one is in use, which are owned and unexpired, which can
 * still be bought, and which asset bundles a skin needs. Owned data comes from the user's castle
 * skin JSON, whose image_list entries carry an idx, a skin id, buffs and an end time; idx 0 is
 * kept for the level-based default skin that starts every owned list. GameData supplies versions,
 * purchase ids and buffs, deduplicated by skin id before use. Init must run first: it resets
 * m_new_skin_idx to -1 and subscribes action_get_new_skin_idx, which records a newly gained skin
 * and broadcasts new_castle_skin.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Castle skin model
/// </summary>
public class CastleSkinModel
{
    /// <summary>
    /// 新获得城堡皮肤的数据缓存
    /// </summary>
    public static int m_new_skin_idx;

    /// <summary>
    /// Init this instance.
    /// </summary>
    public static void Init()
    {
        // -1 means no new skin is pending; the listener only records one while the field holds -1.
        m_new_skin_idx = -1;

        // The handler runs on every action_svr_castle_image_new_update data message.
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_castle_image_new_update"), action_get_new_skin_idx);
    }

    /// <summary>
    /// Gets the new skin index.
    /// </summary>
    /// <param name="hash_param">Hash parameter.</param>
    public static void action_get_new_skin_idx(Hashtable hash_param)
    {
        JSONObject _json_info = UserData.GetCastleSkinJson();

        // 当拿到 新皮肤， 显示界面的 new 图标
        if (JSONObject.IsValid(_json_info) 
            && JSONObject.IsValid(_json_info["new_image_idx"])
            && _json_info["new_image_idx"].list_count > 0
            && m_new_skin_idx == -1
            )
        {
            // Only the first entry of new_image_idx is kept, and later updates are ignored while a
            // value is pending, so the broadcast fires once until the field is back at -1.
            m_new_skin_idx = _json_info["new_image_idx"][0].n1;

            MsgManager.Broadcast(MsgHelper.Action("user", "new_castle_skin"));
        }
    }

    /// <summary>
    /// Gets all castle skin list.
    /// </summary>
    /// <returns>The all castle skin list.</returns>
    public static List<CastleSkin> GetAllCastleSkinList()
    {
        // Starts from the owned, unexpired skins with the default first, then appends config skins
        // the player does not currently hold.
        List<CastleSkin> _list = GetUserCastleSkinList();
        List<GameBaseData.CastleSkinItem> _all_skin_list = GetGameUniqueSkinList();

        foreach (GameBaseData.CastleSkinItem _gs in _all_skin_list)
        {
            // Ownership here respects expiry, so an expired skin comes back as a purchasable
            // entry.
            if (IsUserHasSkin(_gs.skin_id) == true)
            {
                continue;
            }

            CastleSkin _skin = new CastleSkin();

            _skin.m_id = _gs.skin_id;
            // Unowned entries get idx 0, the same idx as the default skin, so idx alone does not
            // identify them.
            _skin.m_idx = 0;

            _skin.m_is_own = false;
            _skin.m_last_time = _gs.last_time;
            _skin.m_version = _gs.version;
            _skin.m_iap_id = _gs.iap_id;


            DocmBaseData.CastleSkin _skin_name = new DocmBaseData.CastleSkin();
            if (DocmData.TryCastleSkinById(_skin.m_id, ref _skin_name))
            {
                _skin.m_name = _skin_name.name;
            }
            else
            {
                // A skin missing from the localized data still gets a name showing its id.
                _skin.m_name = "id: " + _skin.m_id + " name doesn't exist";
            }

            _skin.m_castle_icon_name = DataUtil.GetIconName(ICON_TYPE.CASTLE_SKIN, _skin.m_id);
            _skin.m_city_icon_name = DataUtil.GetIconName(ICON_TYPE.CITY_SKIN, _skin.m_id);
            _skin.m_buff_list = DataUtil.ParseBuffRewardList(_gs.buff_dict);

            // Only skins with a nonzero purchase id are offered; other unowned config skins are
            // left out.
            if (_skin.m_iap_id != 0)
            {
                _list.Add(_skin);
            }
        }

        // Order: default skins first, then owned before unowned, then higher version first, then
        // later begin time first; bool CompareTo ranks false below true, so negating it puts owned
        // first.
        _list.Sort
        (
            delegate(CastleSkin x, CastleSkin y)
            {
                if (IsCastleDefaultSkin(x.m_id) && !IsCastleDefaultSkin(y.m_id))
                {
                    return -1;
                }

                if (IsCastleDefaultSkin(y.m_id) && !IsCastleDefaultSkin(x.m_id))
                {
                    return 1;
                }

                if(x.m_is_own.CompareTo(y.m_is_own) != 0)
                {
                   return -x.m_is_own.CompareTo(y.m_is_own);
                }

                if(x.m_version.CompareTo(y.m_version) != 0)
                {
                    return -x.m_version.CompareTo(y.m_version);
                }


                if (x.m_begin_time.CompareTo(y.m_begin_time) != 0)
                {
                    return -x.m_begin_time.CompareTo(y.m_begin_time);
                }

                return 0;
            }
        );

        return _list;
    }

    /// <summary>
    /// get all unique skin
    /// ***** 如果得到重复的城堡皮肤,将只保留一个
    /// </summary>
    /// <returns>The game unique skin list.</returns>
    private static List<GameBaseData.CastleSkinItem> GetGameUniqueSkinList()
    {
        // Keeps one item per skin_id, the one with the lowest version: versions 3 then 2 keep 2,
        // versions 2 then 3 keep 2, and equal versions keep the first seen.
        List<GameBaseData.CastleSkinItem> _unique_skin_list = new List<GameBaseData.CastleSkinItem>();
        Dictionary<int, GameBaseData.CastleSkinItem> _castle_skin_dict = GameData.GetCastleSkinItemDict();
        foreach (KeyValuePair<int, GameBaseData.CastleSkinItem> kv in _castle_skin_dict)
        {
            bool is_dulplication = false;
            foreach (GameBaseData.CastleSkinItem cc in _unique_skin_list)
            {
                if (cc.skin_id == kv.Value.skin_id)
                {
                    if (cc.version > kv.Value.version)
                    {
                        // The break right after Remove ends the enumeration before the changed
                        // list is enumerated again, which would otherwise throw.
                        _unique_skin_list.Remove(cc);
                        break;
                    }
                    is_dulplication = true;
                }
            }

            if (!is_dulplication)
            {
                _unique_skin_list.Add(kv.Value);
            }
        }

        return _unique_skin_list;
    }

    /// <summary>
    /// Gets the game skin by identifier.
    /// </summary>
    /// <returns>The game skin by identifier.</returns>
    /// <param name="skin_id">Skin identifier.</param>
    private static GameBaseData.CastleSkinItem GetGameSkinById(int skin_id)
    {
        // Rebuilds the deduplicated config list on each call; an unknown skin_id returns a freshly
        // constructed item, so its version and iap_id are that item's defaults.
        List<GameBaseData.CastleSkinItem> _skin_list = GetGameUniqueSkinList();

        GameBaseData.CastleSkinItem _skin = new GameBaseData.CastleSkinItem();

        foreach (GameBaseData.CastleSkinItem _gs in _skin_list)
        {
            if (_gs.skin_id == skin_id)
            {
                _skin = _gs;
                break;
            }
        }

        return _skin;
    }

    /// <summary>
    /// Gets the current castle skin index.
    /// </summary>
    /// <returns>The current castle skin index.</returns>
    public static int GetCurCastleSkinIdx()
    {
        // 0 is also the default skin's idx, so an invalid JSON reads as using the default skin.
        int _cur_image_idx = 0;

        JSONObject _json_info = UserData.GetCastleSkinJson();
        if (JSONObject.IsValid(_json_info))
        {
            _cur_image_idx = _json_info["cur_image_idx"].n1;
        }

        return _cur_image_idx;
    }

    /// <summary>
    /// Gets the cur castle skin identifier.
    /// </summary>
    /// <returns>The cur castle skin identifier.</returns>
    public static int GetCurCastleSkinId()
    {
        // Falls back to the level-based default id when the JSON is invalid or no image_list entry
        // has the current idx; expiry is not checked.
        int _cur_image_id = GetCurCastleDefaultSkinId();

        JSONObject _json_info = UserData.GetCastleSkinJson();
        if (JSONObject.IsValid(_json_info))
        {
            int _cur_image_idx = _json_info["cur_image_idx"].n1;
            for (int i = 0; i < _json_info["image_list"].list_count; i++)
            {
                int _idx = _json_info["image_list"][i]["idx"].n1;
                if (_idx == _cur_image_idx)
                {
                    _cur_image_id = _json_info["image_list"][i]["id"].n1;
                    break;
                }
            }
        }

        return _cur_image_id;
    }

    /// <summary>
    /// Gets the user castle skin list.
    /// </summary>
    /// <returns>The user castle skin list.</returns>
    public static List<CastleSkin> GetUserCastleSkinList()
    {
        // Time and current idx are read once, so every entry is judged against the same values.
        long _cur_time = TimerManager.GameTime();
        int _cur_skin_idx = GetCurCastleSkinIdx();


        List<CastleSkin> _list = new List<CastleSkin>();

        CastleSkin _default_skin = new CastleSkin();

        // The default skin always comes first, with idx 0, marked owned, with no last time and no
        // buffs.
        _default_skin.m_id = GetCurCastleDefaultSkinId();
        _default_skin.m_idx = 0;
        DocmBaseData.CastleSkin _default_name = new DocmBaseData.CastleSkin();
        if (DocmData.TryCastleSkinById(_default_skin.m_id, ref _default_name))
        {
            _default_skin.m_name = _default_name.name;
        }
        else
        {
            _default_skin.m_name = "id:" + _default_skin.m_id + " name doesn't exist";
        }

        _default_skin.m_is_own = true;
        _default_skin.m_last_time = 0;
        _default_skin.m_is_using = (_default_skin.m_idx == _cur_skin_idx);

        _default_skin.m_castle_icon_name = DataUtil.GetIconName(ICON_TYPE.CASTLE_SKIN, _default_skin.m_id);
        _default_skin.m_city_icon_name = DataUtil.GetIconName(ICON_TYPE.CITY_SKIN, _default_skin.m_id);

        _default_skin.m_buff_list = new List<BuffReward>();

        _list.Add(_default_skin);

        JSONObject _json_info = UserData.GetCastleSkinJson();
        if (JSONObject.IsValid(_json_info))
        {
            for (int i = 0; i < _json_info["image_list"].list_count; i++)
            {
                CastleSkin _skin = new CastleSkin();

                _skin.m_id = _json_info["image_list"][i]["id"].n1;
                _skin.m_idx = _json_info["image_list"][i]["idx"].n1;

                _skin.m_end_time = _json_info["image_list"][i]["end"].l;
                // An end time of 0 means the skin never expires; otherwise it is skipped once time
                // reaches the end, e.g. end 500 at time 500 is dropped.
                if ( _skin.m_end_time != 0 && _cur_time >= _skin.m_end_time )
                {
                    continue;
                }

                _skin.m_is_own = true;
                _skin.m_last_time = _json_info["image_list"][i]["last"].l;

                DocmBaseData.CastleSkin _skin_name = new DocmBaseData.CastleSkin();
                if (DocmData.TryCastleSkinById(_skin.m_id, ref _skin_name))
                {
                    _skin.m_name = _skin_name.name;
                }
                else
                {
                    _skin.m_name = "id:" + _skin.m_id + " name doesn't exist";
                }

                _skin.m_begin_time = _json_info["image_list"][i]["begin"].l;
                // Version and purchase id come from the deduplicated config list, not from the
                // user entry.
                GameBaseData.CastleSkinItem _gs = GetGameSkinById(_skin.m_id);
                _skin.m_version = _gs.version;


                // Only the entry whose idx equals the current idx is marked in use.
                _skin.m_is_using = (_skin.m_idx == _cur_skin_idx);

                // Buffs come from the user entry here, while GetAllCastleSkinList reads unowned
                // skins' buffs from config.
                _skin.m_buff_list = DataUtil.ParseBuffRewardList(_json_info["image_list"][i]["buff"]);

                _skin.m_castle_icon_name = DataUtil.GetIconName(ICON_TYPE.CASTLE_SKIN, _skin.m_id);
                _skin.m_city_icon_name = DataUtil.GetIconName(ICON_TYPE.CITY_SKIN, _skin.m_id);

                _skin.m_iap_id = _gs.iap_id;

                _list.Add(_skin);
            }
        }

        return _list;
    }

    /// <summary>
    /// Gets the castle skin by index.
    /// </summary>
    /// <returns>The castle skin by index.</returns>
    /// <param name="idx">Index.</param>
    public static CastleSkin GetCastleSkinByIdx(int idx)
    {
        CastleSkin _skin = new CastleSkin();

        // Searches the owned list only, so an expired or unknown idx returns a fresh CastleSkin,
        // and idx 0 returns the default skin.
        List<CastleSkin> _skin_list = GetUserCastleSkinList();
        foreach (CastleSkin cs in _skin_list)
        {
            if (cs.m_idx == idx)
            {
                _skin = cs;
                break;
            }
        }

        return _skin;
    }

    /// <summary>
    /// Gets the cur castle default skin identifier.
    /// </summary>
    /// <returns>The cur castle default skin identifier.</returns>
    public static int GetCurCastleDefaultSkinId()
    {
        int _castle_skin_id = 0;

        // The default skin depends on castle level; 0 is returned, with an error logged, when the
        // level is not positive or has no configured skin.
        int _castle_lv = PlayerModel.GetCastleLevel();

        if (_castle_lv > 0)
        {
            if (!GameData.TryGetCastleDefaultSkinByLv(_castle_lv, ref _castle_skin_id))
            {
                Debug.LogError("game_castle_skin ----- is NULL!!!");
            }
        }
        else
        {
            Debug.LogError("castle level is not valid!!!");
        }

        return _castle_skin_id;
    }

    /// <summary>
    /// Determines whether this instance is castle default skin the specified skin_id.
    /// </summary>
    /// <returns><c>true</c> if this instance is castle default skin the specified skin_id; otherwise, <c>false</c>.</returns>
    /// <param name="skin_id">Skin identifier.</param>
    public static bool IsCastleDefaultSkin(int skin_id)
    {
        // Checks every configured default skin, not only the one for the current castle level.
        List<int> _list = GameData.GetCastleDefaultSkinList();

        if (_list.Contains(skin_id))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Determines whether this instance is user has skin the specified id.
    /// </summary>
    /// <returns><c>true</c> if this instance is user has skin the specified id; otherwise, <c>false</c>.</returns>
    /// <param name="id">Identifier.</param>
    private static bool IsUserHasSkin(int id)
    {
        bool _skin_user_has = false;

        JSONObject _json_info = UserData.GetCastleSkinJson();
        if (JSONObject.IsValid(_json_info))
        {
            for (int i = 0; i < _json_info["image_list"].list_count; i++)
            {
                int _skin_id = _json_info["image_list"][i]["id"].n1;
                long _end_time = _json_info["image_list"][i]["end"].l;
                // Counts as held only while unexpired: end 0 means permanent, otherwise GameTime
                // must be before end.
                if (_skin_id == id && (_end_time == 0 || TimerManager.GameTime() < _end_time))
                {
                    _skin_user_has = true;
                    break;
                }
            }
        }

        return _skin_user_has;
    }

    //*****************************************************************
    /// <summary>
    /// Requests the change castle skin.
    /// </summary>
    /// <returns>The change castle skin.</returns>
    /// <param name="skin_idx">Skin index.</param>
    public static MdNetParam RequestChangeCastleSkin(int skin_idx)
    {
        // The skin is chosen by its idx in the owned list, not by its skin id.
        MdNetParam _param = new MdNetParam(Const.s_server_url, "change_castle_image");

        _param.AddParam("key0", skin_idx);

        return _param;
    }

    /// <summary>
    /// Requests the use castle skin item.
    /// </summary>
    /// <returns>The use castle skin item.</returns>
    /// <param name="item_id">Item identifier.</param>
    public static MdNetParam RequestUseCastleSkinItem(int item_id)
    {
        // Sends the item id, not a skin id or idx, as key0.
        MdNetParam _param = new MdNetParam(Const.s_server_url, "add_castle_image");

        _param.AddParam("key0", item_id);

        return _param;
    }

    /// <summary>
    /// Gets the skin resource.
    /// </summary>
    /// <returns>The skin resource.</returns>
    /// <param name="skin_idx">Skin index.</param>
    public static Dictionary<string, List<string>> GetSkinResource(int skin_idx)
    {
        int castle_skin_id = 0;
        // idx 0 selects the level-based default skin, and 20 is used when no default is found; any
        // other idx is looked up among owned entries and may resolve to 0.
        if (skin_idx != 0)
        {
            castle_skin_id = GetCastleSkinIdByIdx(skin_idx);
        }
        else
        {
            //默认皮肤ID
            castle_skin_id = CastleSkinModel.GetCurCastleDefaultSkinId();
            if (castle_skin_id == 0)
            {
                castle_skin_id = 20;
            }
        }
        Dictionary<string, List<string>> resource_dict = new Dictionary<string, List<string>>();
        // A skin id of 0 yields an empty dictionary with no asset_bundle key.
        if (castle_skin_id != 0)
        {
            List<string> downLoadUrl_list = new List<string>();

            // Asset keys use % as the path separator, and each existing key gets .assetbundle
            // appended; e.g. skin 5 gives prefab%scene%freemap%prefab%3-3-5.assetbundle.
            string castle_file1 = "prefab%scene%freemap%prefab%3-3-" + castle_skin_id;
            if (AssetUpdateManager.HasAssetKey(castle_file1))
            {
                downLoadUrl_list.Add(castle_file1 + ".assetbundle");
            }

            string castle_file5 = "prefab%scene%worldmap%prefab%1-7-4-" + castle_skin_id;
            if (AssetUpdateManager.HasAssetKey(castle_file5))
            {
                downLoadUrl_list.Add(castle_file5 + ".assetbundle");
            }

            // Each numbered series is probed from 1 upward and stops at the first missing key, so
            // a gap hides later numbers; e.g. -a1 and -a2 present with -a3 missing gives two
            // bundles.
            int i = 1;
            while (true)
            {
                string castle_file2 = "prefab%scene%freemap%buildinganimation%3-3-" + castle_skin_id + "-a" + i;
                if (AssetUpdateManager.HasAssetKey(castle_file2))
                {
                    downLoadUrl_list.Add(castle_file2 + ".assetbundle");
                }
                else
                {
                    break;
                }
                i++;
            }

            // Same probing for the -p series of the free map animations.
            int j = 1;
            while (true)
            {
                string castle_file3 = "prefab%scene%freemap%buildinganimation%3-3-" + castle_skin_id + "-p" + j;
                if (AssetUpdateManager.HasAssetKey(castle_file3))
                {
                    downLoadUrl_list.Add(castle_file3 + ".assetbundle");
                }
                else
                {
                    break;
                }
                j++;
            }

            // Same probing for the world map -a series, under the 1-7-4 prefix.
            int k = 1;
            while (true)
            {
                string castle_file6 = "prefab%scene%worldmap%animation%1-7-4-" + castle_skin_id + "-a" + k;
                if (AssetUpdateManager.HasAssetKey(castle_file6))
                {
                    downLoadUrl_list.Add(castle_file6 + ".assetbundle");
                }
                else
                {
                    break;
                }
                k++;
            }

            // Same probing for the world map -p series.
            int l = 1;
            while (true)
            {
                string castle_file4 = "prefab%scene%worldmap%animation%1-7-4-" + castle_skin_id + "-p" + l;
                if (AssetUpdateManager.HasAssetKey(castle_file4))
                {
                    downLoadUrl_list.Add(castle_file4 + ".assetbundle");
                }
                else
                {
                    break;
                }
                l++;
            }

            // All found bundles sit under the single key asset_bundle, in the order they were
            // probed.
            resource_dict.Add("asset_bundle", downLoadUrl_list);
        }

        return resource_dict;
    }

    /// <summary>
    /// Gets the castle skin identifier by index.
    /// </summary>
    /// <returns>The castle skin identifier by index.</returns>
    /// <param name="idx">Index.</param>
    private static int GetCastleSkinIdByIdx(int idx)
    {
        // 0 when no image_list entry has this idx; expiry is not checked here.
        int _skin_id = 0;

        JSONObject _json_info = UserData.GetCastleSkinJson();
        if (JSONObject.IsValid(_json_info))
        {
            for (int i = 0; i < _json_info["image_list"].list_count; i++)
            {
                int _idx = _json_info["image_list"][i]["idx"].n1;
                if (_idx == idx)
                {
                    _skin_id = _json_info["image_list"][i]["id"].n1;
                    break;
                }
            }
        }

        return _skin_id;
    }

    /// <summary>
    /// Determines whether this instance is skin priority of use the specified skin_id.
    /// </summary>
    /// <returns><c>true</c> if this instance is skin priority of use the specified skin_id; otherwise, <c>false</c>.</returns>
    /// <param name="skin_id">Skin identifier.</param>
    public static bool IsSkinPriorityOfUse(int skin_id)
    {
        bool _resource_priority_of_use = false;
        // Only skin id 7 gets priority; every other id returns false.
        if (skin_id == 7)
        {
            _resource_priority_of_use = true;
        }
        return _resource_priority_of_use;
    }
}
