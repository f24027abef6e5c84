/*
 * Draws one world-map tile on a reusable Unity block. SetMapBlock reads the tile whose coordinate
 * is encoded in the root transform's name from MapModel. When that tile differs from the last one
 * drawn, or force is set, it returns every child to the pool and rebuilds the ground sprite, main
 * prefab, name plate, bubbles, flags, effects and click boxes for the tile's server type. Each
 * visual is fetched by name through GetChild or GetAniChild, which take an object from
 * WorldMapCamera's shared pool or download the prefab, parent it under a named root, and hand it
 * to a callback that records it in m_map_ins_obj and sorts it with SetDepth. Fights are driven
 * from outside through SetFightAssset and BeginCheckFight, and CanRefresh refuses redraws while a
 * dragon battle action on the tile is in progress; Invoke timers and coroutines keep countdowns,
 * protection, fire, smoke and rotating bubbles current, while static fields share the selected
 * tile, asset paths and preload bookkeeping across all blocks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

/// <summary>
/// A CellControl the map hands from tile to tile. All per-tile state lives in instance fields and
/// is rebuilt from m_map_tile on each full refresh. Selection, asset paths, the preload list and
/// the previous dark boss status are static and shared by every block.
/// </summary>
public class MapBlockControl : CellControl
{
    /// <summary>
    /// Sorting weights for the grid position: UpdateDepthAndPosition sets m_depth = y * 20 + x * 5.
    /// A tile at x 3, y 10 gets 215, and one step in y weighs as much as four steps in x.
    /// </summary>
    const int x_depth_weight = 5;
    const int y_depth_weight = 20;

    /// <summary>
    /// Base folder for ordinary prefabs, set in lowercase by Init. GetChild prefixes it to every
    /// asset name that is not loaded as a theme asset.
    /// </summary>
    public static string m_asset_path;
    /// <summary>
    /// Base folder for animation prefabs. GetAniChild prefixes it, and PreLoadAsset builds bundle
    /// file names from it.
    /// </summary>
    public static string m_ani_path;
    /// <summary>
    /// Folder for themed prefabs, assigned only through SetThemeAssetPath. GetChild uses it instead
    /// of m_asset_path when is_theme_asset is true.
    /// </summary>
    public static string m_map_theme_path;
    /// <summary>
    /// Resolves the named child roots prepared in Init and wraps transforms and game objects,
    /// giving access to sorting order, sorting layer, activity, sprites, text and sizes.
    /// </summary>
    TransContainer m_ui_container;
    /// <summary>
    /// Static select_root of the block that last took the selection marker. A newly selected block
    /// empties it before taking the marker itself.
    /// </summary>
    static GameObject m_last_select_obj;
    /// <summary>
    /// Static id of the selected tile, shared by all blocks, or -1 after SetUnSelect. A block shows
    /// the marker only while its own tile id equals this value.
    /// </summary>
    static int m_last_select_coord;
    /// <summary>
    /// Tile being drawn, reloaded from MapModel at each SetMapBlock and read by every Set* step and
    /// timer.
    /// </summary>
    MapTileBase m_map_tile;
    /// <summary>
    /// Tile of the last full rebuild. SetMapBlock compares against it to skip redraws, and
    /// ClearMapBlock sets its id to -1 so the next call counts as a new tile.
    /// </summary>
    MapTileBase m_last_map_tile;
    static bool m_select_cur_pos = false;
    /// <summary>
    /// Base sorting order of this tile, from UpdateDepthAndPosition. SetDepth adds a fixed offset
    /// to it for each kind of visual.
    /// </summary>
    int m_depth = 0;
    /// <summary>
    /// Main prefab name last computed by GetMainAssetName or the idol loader. Fight and boss steps
    /// append suffixes such as -hit, -attack, -calm or -ex to it or to copies of it.
    /// </summary>
    string main_asset = null;
    public MapInstantObj m_map_ins_obj;
    /// <summary>
    /// Tile footprint, at least 1. It feeds scale_string, the click box scale and the click box
    /// position.
    /// </summary>
    int m_scale_value;
    /// <summary>
    /// Server theme from MapModel.GetSvrTheme. GetThemeAssetName prepends it to names; an empty
    /// theme adds nothing.
    /// </summary>
    string m_theme = string.Empty;
    /// <summary>
    /// Fight stage last applied by SetFightAssset. While it holds HIT, HIT_BACK, HIT_FINISH, DEAD
    /// or BATTLE_FIGHTING, CanRefresh may refuse redraws. SetMainAsset resets it to NORMAL for
    /// non-monster server types.
    /// </summary>
    DRAGON_FIGHT_STATUS m_last_monster_status = DRAGON_FIGHT_STATUS.NORMAL;
    /// <summary>
    /// Static, so one previous dark boss status is shared by all blocks. SetMainAsset compares it
    /// with the tile status for server type 13 to pick the break or dead transition, then
    /// overwrites it.
    /// </summary>
    static int m_last_dark_boss_status = -1;
    public enum BUBBLE_TYPE
    {
        NONE = -1,
        DRAGON_CATCH,
        TITLE,
    }
    BUBBLE_TYPE m_bubble_type = BUBBLE_TYPE.NONE;
    /// <summary>
    /// Title id, sid and list index chosen by the current ChangeBubble pass. ReturnAllChild resets
    /// all three to -1.
    /// </summary>
    int m_title_id = -1;
    int m_title_sid = -1;
    int m_index = -1;
    /// <summary>
    /// Handle of the running LoadIdolMainAsset coroutine. It is started from an IEnumerator, so it
    /// can only be stopped through this handle.
    /// </summary>
    Coroutine m_idol_coroutine = null;

    /// <summary>
    /// Holds every visual the block has instantiated. SetDepth identifies what it is sorting by
    /// comparing references against these fields, and later steps use them to find, hide or clear
    /// objects.
    /// </summary>
    public struct MapInstantObj
    {
        public GameObject m_main_asset;
        public GameObject m_outside_main_asset;
        public GameObject m_middle_main_asset;
        public GameObject m_extra_main_asset;
        public GameObject m_protect;
        public List<GameObject> m_animation_list;
        public GameObject m_conquest_flag;
        public GameObject m_level_obj;
        public GameObject m_alliance_flag;
        public GameObject m_smoking;
        public GameObject m_fire;
        public GameObject m_event_anim;
        public GameObject m_extra_bubble;
        public GameObject m_selected;
        public GameObject m_city_name;
        public GameObject m_city_under;
        public GameObject m_in_building_anim;
        public Vector3 m_name_offset;

        /// <summary>
        /// A default struct leaves m_animation_list null. Init therefore builds the block's
        /// instance through this constructor, which gives null references, a zero name offset and
        /// an empty list that LoadMainAsset and SetDepth can use at once.
        /// </summary>
        public MapInstantObj(bool reset)
        {
            m_event_anim = null;
            m_main_asset = null;
            m_extra_main_asset = null;
            m_animation_list = new List<GameObject>();
            m_level_obj = null;
            m_protect = null;
            m_alliance_flag = null;
            m_conquest_flag = null;
            m_smoking = null;
            m_fire = null;
            m_extra_bubble = null;
            m_selected = null;
            m_outside_main_asset = null;
            m_middle_main_asset = null;
            m_city_name = null;
            m_city_under = null;
            m_in_building_anim = null;
            m_name_offset = Vector3.zero;
        }
    };
    /// <summary>
    /// Server type at the last full rebuild, starting at -1. SetMainAsset uses it to detect a
    /// change into type 9, so the first type 9 build reloads its prefab.
    /// </summary>
    int m_last_monster_server_type = -1;

    /// <summary>
    /// Must run before any other call. It creates the visual holder, resolves the named child roots
    /// under this transform, and sets the shared static prefab and animation base paths.
    /// </summary>
    public override void Init()
    {
        m_map_ins_obj = new MapInstantObj(true);
        m_ui_container = new TransContainer(transform);
        m_ui_container.Prepare("main_root", "extra_main_root", "city_name_root", "conquest_root", "protect_root",
            "select_root", "level_root", "fire_root", "smoking_root", "bubble_root", "click_root", "outside_root", "event_anim_root", "under_root");
        m_asset_path = "prefab/scene/WorldMap/Prefab/".ToLower();
        m_ani_path = "prefab/scene/WorldMap/Animation/".ToLower();
    }

    /// <summary>
    /// Sends this block's own GameObject in a Hashtable under the key "block" to the WorldMap
    /// action_block_click message through MsgManager.
    /// </summary>
    void OnClick()
    {
        Hashtable ht = new Hashtable();
        ht.Add("block", gameObject);
        MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_block_click"), ht);
    }

    /// <summary>
    /// Suffix that selects the larger variant of an asset. A block size of 2 gives "-2", and a size
    /// of 1 gives an empty string, so single-tile assets carry no suffix.
    /// </summary>
    string scale_string
    {
        get
        {
            if(m_scale_value > 1)
            {
                return "-" + m_scale_value.ToString();
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Adds "-monster" for server types 12 and 13 so that SetProtectFlag loads a separate
    /// protection asset, e.g. wild_protected-2-monster for a size 2 tile.
    /// </summary>
    string monster_string
    {
        get
        {
            if(m_map_tile.m_server_type == 13
                || m_map_tile.m_server_type == 12)
            {
                return "-monster";
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Static names already handed to PreLoadAsset, so bundle checks for a main asset run once per
    /// process across all blocks.
    /// </summary>
    static List<string> s_preload_asset_name_list = new List<string>();
    /// <summary>
    /// Substrings of object names. ReturnChild passes false as the second pool argument for
    /// matching children; see IsTransNeedDeactive.
    /// </summary>
    static List<string> deactive_item_name = new List<string>(){ "13-530-1" };
    /// <summary>
    /// A block may be given to another tile only when CanRefresh allows it and no DynamicLoadPrefab
    /// component remains anywhere among its children.
    /// </summary>
    public override bool CanReuse()
    {
        if (!CanRefresh())
        {
            return false;
        }

        DynamicLoadPrefab comp = gameObject.GetComponentInChildren<DynamicLoadPrefab>();
        if(comp != null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false only when the last fight stage is one of the five fight states and a dragon
    /// battle attack action on this tile is found with status INPROGRESS. Every other case allows a
    /// redraw.
    /// </summary>
    public bool CanRefresh()
    {
        if(m_last_monster_status == DRAGON_FIGHT_STATUS.HIT
            || m_last_monster_status == DRAGON_FIGHT_STATUS.HIT_BACK
            || m_last_monster_status == DRAGON_FIGHT_STATUS.HIT_FINISH
            || m_last_monster_status == DRAGON_FIGHT_STATUS.DEAD
            || m_last_monster_status == DRAGON_FIGHT_STATUS.BATTLE_FIGHTING)
        {
            // ActionModel is searched first. Only when it returns the invalid id is MapModel
            // searched, so an action in either source can lock the block.
            ActionDetail action = ActionModel.GetMapTaskDetail(m_map_tile.m_tile_id, (int)Enum_Action_Type.march_dragon_battle_attack);
            if(action.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                action = MapModel.GetMapTaskDetail(m_map_tile.m_tile_id, (int)Enum_Action_Type.march_dragon_battle_attack);
            }
            if(action.m_action_id != ActionDetail.INVALID_ACTION_ID
                && action.m_action_status == (int)ACTION_STATUS.INPROGRESS)
            {
                // Reads the current tile from MapModel, not the drawn copy. If it has already
                // become server type 0, it is passed to MapModel.AddBlockCache before the redraw
                // is refused.
                MapTileBase tile = MapModel.GetTile(m_map_tile.m_tile_id);
                if(tile.m_server_type == 0)
                {
                    MapModel.AddBlockCache(tile);//添加本地已更新的逐死数据缓存
                }
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Main refresh path. The caller must have named the root transform after the tile coordinate,
    /// because MapBlockCreate.NameToCoord reads it. Unchanged tiles only refresh the selection
    /// marker unless force is true. Changed tiles are cleared with ReturnAllChild and rebuilt layer
    /// by layer.
    /// </summary>
    public override void SetMapBlock(bool force = false)
    {
        if (!CanRefresh())
        {
            return;
        }

        Coord coord = MapBlockCreate.NameToCoord(m_ui_container.root.transform.name);
        m_map_tile = MapModel.GetTile(coord);
        // Depth depends only on the coordinate, so it is recomputed only when the tile id changes.
        // The -1 id set by ClearMapBlock forces this.
        if (m_map_tile.m_tile_id != m_last_map_tile.m_tile_id)
        {
            UpdateDepthAndPosition();
        }
        // Relation and belong type are filled in before the change test and before any drawing
        // step reads m_belong_type for colors, flags and asset names.
        m_map_tile.m_alliance_relation = AllianceModel.GetAllianceRelation(m_map_tile.m_alliance_id);
        MapModel.UpdateTileBelongType(ref m_map_tile);
        if (!MapModel.IsMapTileChange(m_map_tile, m_last_map_tile) && !force)
        {
            SetSelectFlag();//为了能根据选中状态显示点中状态
            return;
        }
        // Returns every child to the pool before rebuilding. This also stops the bubble and idol
        // coroutines and moves the name plate back.
        ReturnAllChild();

        m_scale_value = Mathf.Max(m_map_tile.m_block_size,1);
        m_theme = MapModel.GetSvrTheme();
        // Cancels every Invoke on this block: countdowns, protection, fire, smoke and fight
        // polling. The Set* steps below restart the ones the new tile needs.
        CancelInvoke();

        // Tiles with city heart type 2 get no visuals. Only SetClickable runs for them, and it
        // makes them unclickable.
        if (m_map_tile.m_city_heart_type != 2)
        {
            SetLocalAsset();
            // The under-tile asset is skipped on the super throne server.
            int server_id = MapModel.GetMapSvrId();
            if (server_id != Const.SUPER_THRONE_SVR_ID)
            {
                SetMainUnderAsset();
            }
            SetMainAsset();
            SetName();
            SetEventAnim();
            // Server type 16 gets the fortress bubble instead of the city layers: conquest flag,
            // fire, smoke and rotating bubble.
            if (m_map_tile.m_server_type == 16)
            {
                SetFortreesBubble();
            }
            else
            {
                SetCityAsset();
            }
            // Runs after the city and fortress bubbles, so for server types 19 and 20 its bubble
            // replaces whatever bubble_root held.
            SetAllianceResourceBubble();
            SetProtectFlag();
            SetSelectFlag();
            SetLevelSp();
        }
        SetClickable();
        
        // Recorded only after a full rebuild, so the next rebuild's SetMainAsset sees the previous
        // server type.
        m_last_monster_server_type = m_map_tile.m_server_type;
        m_last_map_tile = m_map_tile;
    }

    /// <summary>
    /// Refused while a fight holds the block. Otherwise it marks the last tile with id -1, so the
    /// next SetMapBlock treats the tile as new, and returns every child.
    /// </summary>
    public override void ClearMapBlock()
    {
        if (!CanRefresh())
        {
            return;
        }
        m_last_map_tile.m_tile_id = -1;
        ReturnAllChild();
    }

    /// <summary>
    /// Layers drawn for every tile that is not server type 16. Each step decides from the server
    /// type and tile status whether to show anything.
    /// </summary>
    void SetCityAsset()
    {
        SetConquestFlag();
        SetCityFire();
        SetCitySmoking();
        SetCityBubble();
    }

    void ReturnAllChild()
    {
        // Coroutines started by name must be stopped by the same name. LoadIdolMainAsset, however,
        // is started with an IEnumerator in SetMainAsset, so it is stopped through its handle.
        StopCoroutine("ChangeBubble");
        if (m_idol_coroutine != null)
        {
            StopCoroutine(m_idol_coroutine);
            m_idol_coroutine = null;
        }
        // Title state is cleared so a later ChangeBubble pass starts from nothing.
        m_title_id = -1;
        m_title_sid = -1;
        m_index = -1;
        ReturnChild(m_ui_container["main_root"].transform);
        ReturnChild(m_ui_container["extra_main_root"].transform);
        // RefreshNamePos may have moved the name plate under the block's parent. It must be moved
        // back first, or ReturnChild on city_name_root would not reach it and it would stay on the
        // map.
        MoveNameBack();
        ReturnChild(m_ui_container["city_name_root"].transform);
        ReturnChild(m_ui_container["protect_root"].transform);
        ReturnChild(m_ui_container["conquest_root"].transform);
        ReturnChild(m_ui_container["select_root"].transform);
        ReturnChild(m_ui_container["level_root"].transform);
        ReturnChild(m_ui_container["fire_root"].transform);
        ReturnChild(m_ui_container["smoking_root"].transform);
        ReturnChild(m_ui_container["bubble_root"].transform);
        ReturnChild(m_ui_container["outside_root"].transform);
        ReturnChild(m_ui_container["event_anim_root"].transform);
        ReturnChild(m_ui_container["under_root"].transform);
    }

    /// <summary>
    /// Shows a fortress banner only when the alliance that built the fortress is not the one
    /// occupying it. The name is server type, tile type, -b-, the index from GetFortressBubbleIndex
    /// and the scale suffix: tile type 5 held by the player's alliance at size 2 gives 16-5-b-1-2.
    /// </summary>
    void SetFortreesBubble()
    {
        bool is_banner = m_map_tile.m_fortress_build_aid != m_map_tile.m_occupy_aid;
        if (m_map_tile.m_server_type == 16 && is_banner)
        {
            string cur_string = m_map_tile.m_server_type + "-" + m_map_tile.m_tile_type + "-b-" + GetFortressBubbleIndex() + scale_string;
            Debug.LogError("[SetFortressBubble] " + cur_string);
            // bubble_root is emptied and the reference cleared before the new bubble arrives, so
            // SetDepth cannot match an object that has already been returned.
            ReturnChild(m_ui_container["bubble_root"].transform);
            m_map_ins_obj.m_extra_bubble = null;
            GetChild(m_ui_container["bubble_root"].transform, cur_string,
                delegate(Transform arg1)
                {
                    Transform trans = arg1;
                    m_map_ins_obj.m_extra_bubble = trans.gameObject;
                    trans.localPosition = Vector3.zero;
                    m_ui_container[trans]["position_root"].transform.localPosition = Vector3.zero;
                    // The bubble's building part is lifted to a fixed height above the tile, and
                    // every sprite fades to full opacity over one second with DOTween.
                    m_ui_container[trans]["building"].transform.localPosition = new Vector3(0, 155, 0);
                    SetDepth(m_map_ins_obj.m_extra_bubble);

                    var rends = trans.GetComponentsInChildren<SpriteRenderer>();
                    for (int i = 0; i < rends.Length; i++)
                    {
                        SpriteRenderer rend = rends[i];
                        rend.DOFade(1f, 1f);
                    }
                });
        }
    }

    /// <summary>
    /// For server types 19 and 20 that belong to the player's alliance, whose building is not
    /// active and whose status is not KINDOM_ARMY_INWAY, shows a bubble named type-tiletype-b-1-1
    /// plus the scale suffix, e.g. 20-3-b-1-1.
    /// </summary>
    void SetAllianceResourceBubble()
    {
        if (m_map_tile.m_server_type == 20 || m_map_tile.m_server_type == 19)
        {
            if(AllianceModel.IsSelfAlliance(m_map_tile.m_alliance_id) && !AllianceBuildingModel.AllianceBuildingIsActive(m_map_tile.m_alliance_building_id)
                && m_map_tile.m_alliance_building_status != (long)GwonderStatus.KINDOM_ARMY_INWAY)
            {
                string cur_string = m_map_tile.m_server_type + "-" + m_map_tile.m_tile_type + "-b-" + 1 + "-" + 1 + scale_string;
                ReturnChild(m_ui_container["bubble_root"].transform);
                m_map_ins_obj.m_extra_bubble = null;
                GetChild(m_ui_container["bubble_root"].transform, cur_string,
                    delegate(Transform arg1)
                    {
                        Transform trans = arg1;
                        m_map_ins_obj.m_extra_bubble = trans.gameObject;
                        trans.localPosition = Vector3.zero;
                        m_ui_container[trans]["position_root"].transform.localPosition = Vector3.zero;
                        m_ui_container[trans]["building"].transform.localPosition = new Vector3(0, 100, 0);
                        SetDepth(m_map_ins_obj.m_extra_bubble);

                        var rends = trans.GetComponentsInChildren<SpriteRenderer>();
                        for (int i = 0; i < rends.Length; i++)
                        {
                            SpriteRenderer rend = rends[i];
                            rend.DOFade(1f, 1f);
                        }
                    });
            }
        }
    }

    /// <summary>
    /// Started by name so that ReturnAllChild and the coroutine itself can stop it with the same
    /// string.
    /// </summary>
    void SetCityBubble()
    {
        ReturnChild(m_ui_container["bubble_root"].transform);
        m_map_ins_obj.m_extra_bubble = null;
        StartCoroutine("ChangeBubble");
    }

    /// <summary>
    /// Rotates the city bubble through the tile's titles. Each pass rebuilds the list, picks an
    /// entry from the game clock, swaps the bubble, waits 9 seconds, fades out for 1 second and
    /// loops. It ends at once for any server type but 1 or for an empty list, and it ends after
    /// drawing when the list has at most one entry.
    /// </summary>
    IEnumerator ChangeBubble()
    {
        while (true)
        {
            List<Title> title_list = new List<Title>();

            if (m_map_tile.m_server_type != 1)
            {
                StopCoroutine("ChangeBubble");
                break;
            }
            title_list.AddRange(m_map_tile.m_main_title_list);
            // The capture-dragon entry uses id and sid -1. The id -1 later selects the plain
            // bubble asset rather than a title asset.
            if (m_map_tile.m_has_capture_dragon)
            {
                Title capture_dragon_title = new Title();
                capture_dragon_title.m_id = -1;
                capture_dragon_title.m_sid = -1;
                if(title_list.Count > 0)
                {
                    //巨龙肩负只在偶数位置显示
                    for (int i = 0; i < title_list.Count; i++)
                    {
                        // Inserting while counting up places the dragon entry before each existing
                        // title. [A, B] becomes [D, A, B] at i 0; i 1 is skipped; at i 2 it
                        // becomes [D, A, D, B]; i 3 is skipped and the loop ends at 4.
                        if (i % 2 == 0)
                        {
                            title_list.Insert(i, capture_dragon_title);
                        }
                    }
                }
                else
                {
                    title_list.Add(capture_dragon_title);
                }
            }

            if (title_list.Count == 0)
            {
                StopCoroutine("ChangeBubble");
                break;
            }

            // The index comes from the game clock, so blocks with the same list stay in step.
            // GameTime 123456 gives 3456, then 345, and with 4 entries index 1.
            m_index = (int)(TimerManager.GameTime() % 10000 / 10) % title_list.Count;
            m_title_id = title_list[m_index].m_id;
            m_title_sid = title_list[m_index].m_sid;
            
            ReturnChild(m_ui_container["bubble_root"].transform);
            string asset_name = string.Empty;
            // Id -1 is the capture-dragon entry. With a ransom flag the asset name gets an extra
            // -a1 suffix.
            if (m_title_id == -1)
            {
                if (m_map_tile.m_has_dragon_ransom)
                {
                    asset_name = m_map_tile.m_server_type + "-" + m_map_tile.m_tile_type + "-b-" + GetBubbleIndex() + scale_string + "-a1";
                }
                else
                {
                    asset_name = m_map_tile.m_server_type + "-" + m_map_tile.m_tile_type + "-b-" + GetBubbleIndex() + scale_string;
                }
            }
            else
            {
                // Title 1 whose kid differs from its title sid uses bubble 100. Title 901 on a
                // tile whose kingdom differs from the title sid uses 903. Any other title uses its
                // id plus one, so title 5 gives ...-b-6.
                if (title_list[m_index].m_id == 1
                    && title_list[m_index].m_kid != title_list[m_index].m_title_sid)
                {
                    asset_name = m_map_tile.m_server_type + "-" + m_map_tile.m_tile_type + "-b-" + 100;
                }
                else if (title_list[m_index].m_id == 901
                    && m_map_tile.m_kindom_id != title_list[m_index].m_title_sid)
                {
                    asset_name = m_map_tile.m_server_type + "-" + m_map_tile.m_tile_type + "-b-" + 903;
                }
                else
                {
                    asset_name = m_map_tile.m_server_type + "-" + m_map_tile.m_tile_type + "-b-" + (m_title_id + 1);
                }
            }

            GetChild(m_ui_container["bubble_root"].transform, asset_name,
            delegate(Transform arg1)
            {
                Transform trans = arg1;
                m_map_ins_obj.m_extra_bubble = trans.gameObject;
                trans.localPosition = Vector3.zero;
                m_ui_container[trans]["position_root"].transform.localPosition = Vector3.zero;

                m_ui_container[trans]["building"].transform.localPosition = new Vector3(0, 118.8f, 0);
                SetDepth(m_map_ins_obj.m_extra_bubble);

                var rends = trans.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < rends.Length; i++)
                {
                    SpriteRenderer rend = rends[i];
                    rend.DOFade(1f, 1f);
                }
            });

            // A single entry has nothing to rotate to, so the coroutine stops after drawing it.
            if (title_list.Count <= 1)
            {
                StopCoroutine("ChangeBubble");
                break;
            }
            yield return new WaitForSeconds(9);

            // Fades the current bubble out during the last second of the cycle, except on the
            // super throne map.
            if (m_ui_container["bubble_root"].transform.childCount != 0 && !MapModel.IsSuperThrone())
            {
                Transform trans = m_ui_container["bubble_root"].transform.GetChild(0);
                var rends = trans.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < rends.Length; i++)
                {
                    SpriteRenderer rend = rends[i];
                    rend.DOFade(0f, 1f);
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Returns 1 when the player's alliance occupies the fortress, 2 for any other occupier, and 1
    /// for every server type other than 16.
    /// </summary>
    int GetFortressBubbleIndex()
    {
        int id = 1;
        if (m_map_tile.m_server_type == 16)
        {
            bool is_fortress_my_ally = AllianceModel.IsSelfAlliance(m_map_tile.m_occupy_aid);
            if(is_fortress_my_ally)
            {
                id = 1;
            }
            else
            {
                id = 2;
            }
        }
        return id;
    }

    /// <summary>
    /// Returns 1 for every tile; used in the capture-dragon bubble name.
    /// </summary>
    int GetBubbleIndex()
    {
        int id = 1;
        return id;
    }

    /// <summary>
    /// Stores this tile as the shared selection and shows the marker. SetSelectFlag also empties
    /// the marker root of the block that held it before.
    /// </summary>
    public override void SetSelected()
    {
        m_last_select_coord = m_map_tile.m_tile_id;
        SetSelectFlag();
    }

    /// <summary>
    /// Clears the shared selection only while it still points at this tile, so one block
    /// deselecting cannot undo another block's selection.
    /// </summary>
    public override void SetUnSelect()
    {
        if (m_last_select_coord == m_map_tile.m_tile_id)
        {
            m_last_select_coord = -1;
            SetSelectFlag();
        }
    }

    /// <summary>
    /// Sets the shared selection without touching any marker. The marker appears when the matching
    /// block next runs SetSelectFlag.
    /// </summary>
    public static void SetSelectedChild(int tile_id)
    {
        m_last_select_coord = tile_id;
    }

    /// <summary>
    /// Returns the vector shifted by 254 * 2 = 508 units along Vector3.up.
    /// </summary>
    Vector3 SetMovePosition(Vector3 v3)
    {
        Vector3 correct = Vector3.zero;
        correct += Vector3.up * 254 * 2;
        v3 += correct;
        return v3;
    }

    /// <summary>
    /// Depends on age only: age 0 gives 1 and age 2 gives 3. The level argument is not read.
    /// </summary>
    int GetCityTextureId(int age, int level)
    {
        int id = age + 1;
        return id;
    }

    /// <summary>
    /// Half the level rounded up, capped at 3: level 1 gives 1, level 4 gives 2, level 9 gives 3,
    /// and level 0 gives 0.
    /// </summary>
    int GetStoreTextureId(int level)
    {
        int store_id = Mathf.CeilToInt(level / 2.0f);
        store_id = store_id > 3 ? 3 : store_id;
        return store_id;
    }

    /// <summary>
    /// Same rounding with a cap of 4: level 5 gives 3, and level 7 or above gives 4.
    /// </summary>
    int GetResourceStationTextureId(int level)
    {
        int store_id = Mathf.CeilToInt(level / 2.0f);
        store_id = store_id > 4 ? 4 : store_id;
        return store_id;
    }

    /// <summary>
    /// Any positive level gives 1; level 0 gives 0.
    /// </summary>
    int GetBossTextureId(int level)
    {
        int store_id = Mathf.CeilToInt(level / 2.0f);
        store_id = store_id > 1 ? 1 : store_id;
        return store_id;
    }

    /// <summary>
    /// Same rule as GetBossTextureId: any positive level gives 1, and level 0 gives 0.
    /// </summary>
    int GetSpecialTextureId(int level)
    {
        int store_id = Mathf.CeilToInt(level / 2.0f);
        store_id = store_id > 1 ? 1 : store_id;
        return store_id;
    }

    /// <summary>
    /// Manor art depends on the map's server, not on the tile.
    /// </summary>
    int GetManorTextureId()
    {
        return ServerModel.GetSerManorResId(MapModel.GetMapSvrId());
    }

    /// <summary>
    /// Half the level rounded up, capped at 3.
    /// </summary>
    int GetTribeTextureId(int level)
    {
        int tribe_id = Mathf.CeilToInt(level / 2.0f);
        tribe_id = tribe_id > 3 ? 3 : tribe_id;
        return tribe_id;
    }

    /// <summary>
    /// Two variants. Levels up to 6 give 0, and level 7 or above gives 1, because ceil(7 / 2) = 4
    /// is the first value over 3.
    /// </summary>
    int GetTombTextureId(int level)
    {
        int tomb_id = Mathf.CeilToInt(level / 2.0f);
        tomb_id = tomb_id > 3 ? 1 : 0;
        return tomb_id;
    }

    /// <summary>
    /// Runs once per name per process. It checks the -hit-a1 and -attack-a1 animation bundles, plus
    /// -break, -dead and -calm for server type 13. Paths become bundle file names by replacing
    /// every / with %, the same form CheckIdolAssetHasDownload uses.
    /// </summary>
    void PreLoadAsset(string name)
    {
        if (!s_preload_asset_name_list.Contains(name))
        {
            s_preload_asset_name_list.Add(name);

            AssetUpdateManager.IsAssetDownloaded(PrefabCtrl.m_pkg_name, (m_ani_path + name + "-hit-a1.assetbundle").Replace("/", "%"), true, 10);
            AssetUpdateManager.IsAssetDownloaded(PrefabCtrl.m_pkg_name, (m_ani_path + name + "-attack-a1.assetbundle").Replace("/", "%"), true, 10);

            if (m_map_tile.m_server_type == 13)
            {   
                AssetUpdateManager.IsAssetDownloaded(PrefabCtrl.m_pkg_name, (m_ani_path + name + "-break-a1.assetbundle").Replace("/", "%"),true,10);
                AssetUpdateManager.IsAssetDownloaded(PrefabCtrl.m_pkg_name, (m_ani_path + name + "-dead-a1.assetbundle").Replace("/", "%"), true, 10);
                AssetUpdateManager.IsAssetDownloaded(PrefabCtrl.m_pkg_name, (m_ani_path + name + "-calm-a1.assetbundle").Replace("/", "%"), true, 10);
            }
        }
    }

    /// <summary>
    /// Builds "type-texture-level" from the server type. Most branches set only the level part, a
    /// few also replace the type or texture, and unlisted types use the store rule. Server type 2,
    /// tile type 1005, level 5 gives texture 105 and level 3, so 2-105-3.
    /// </summary>
    public string GetMainAssetName()
    {
        int server_type = m_map_tile.m_server_type;
        int texture_id = m_map_tile.m_tile_type;
        int texture_level_id = 0;
        if (m_map_tile.m_server_type == 10)
        {
            texture_level_id = 1;
        }
        else if (m_map_tile.m_server_type == 2)
        {
            if (texture_id > 1000)
            {
                texture_id = texture_id - 900;
            }
            texture_level_id = GetResourceStationTextureId(m_map_tile.m_tile_level);
        }
        else if (m_map_tile.m_server_type == 1)
        {
            texture_level_id = GetCityTextureId(m_map_tile.m_age, m_map_tile.m_tile_level);
        }
        else if (m_map_tile.m_server_type == 3)
        {
            texture_level_id = 1;
        }
        else if (m_map_tile.m_server_type == 9)
        {
            // Server type 9 reuses type 3 art: the name starts with 3 and the texture is the wild
            // base's display tile id.
            server_type = 3;
            texture_id = m_map_tile.m_wild_base.m_display_tile_id;
            texture_level_id = 1;
        }
        else if (m_map_tile.m_server_type == 4)
        {
            texture_id = m_map_tile.m_wild_base.m_display_tile_id;
            texture_level_id = GetSpecialTextureId(m_map_tile.m_tile_level);
        }
        else if (m_map_tile.m_server_type == 7)
        {
            texture_level_id = 1;
        }
        else if (m_map_tile.m_server_type == 11)
        {
            texture_level_id = MapIdolModel.GetIdolMainAssetId(m_map_tile);
        }
        else if (m_map_tile.m_server_type == 8)
        {
            // Level 7 when the tile's server is an enemies city in the theme event; otherwise the
            // server's manor resource id.
            if(ThemeEventModel.IsEnemiesCity(m_map_tile.m_server_id))
            {
                texture_level_id = 7;
            }
            else
            {
                texture_level_id = GetManorTextureId();
            }
        }
        else if (m_map_tile.m_server_type == 12)
        {
            texture_level_id = 1;
        }
        else if (m_map_tile.m_server_type == 13)
        {
            texture_level_id = 1;
        }
        else if (m_map_tile.m_server_type == 15)
        {
            texture_level_id = 1;
        }
        else if (m_map_tile.m_server_type == 14)
        {
            texture_level_id = 1;
        }
        else if(m_map_tile.m_server_type == 17)
        {
            texture_id = m_map_tile.m_wild_base.m_display_tile_id;
            texture_level_id = GetTombTextureId(m_map_tile.m_tile_level);
        }
        else if (m_map_tile.m_server_type == 16)
        {
            // Level 1 only during an AVA event whose aid list contains the builder, and only when
            // the builder is not the player's alliance; otherwise 0.
            texture_level_id = 0;
            bool has_ava_event = ThemeEventModel.HasAvaEvent();
            if (has_ava_event
                && ThemeEventModel.GetAvaAidList().Contains(m_map_tile.m_fortress_build_aid)
                && !AllianceModel.IsSelfAlliance(m_map_tile.m_fortress_build_aid))
            {
                texture_level_id = 1;
            }
        }
        else if (m_map_tile.m_server_type == 20
                || m_map_tile.m_server_type == 19)
        {
            // Alliance building types use the building id as the level part.
            texture_level_id = (int)m_map_tile.m_alliance_building_id;
        }
        else if (m_map_tile.m_server_type == 18)
        {
            // Tile types 24 and 25 use the capital index at this position plus one. Other tile
            // types of server type 18 keep level 0.
            if (m_map_tile.m_tile_type == 24)
            {
                texture_level_id = CapitalModel.GetCapitalIndexByPos(m_map_tile.m_tile_id) + 1;
            }
            else if (m_map_tile.m_tile_type == 25)
            {
                texture_level_id = CapitalModel.GetCapitalIndexByPos(m_map_tile.m_tile_id) + 1;
            }
        }
        else
        {
            texture_level_id = GetStoreTextureId(m_map_tile.m_tile_level);
        }
        string asset_name = server_type + "-" + texture_id + "-" + texture_level_id;

        // City skin suffix. A skin marked as priority appends its id; otherwise belong type 6
        // forces -0, and any other nonzero skin appends its id. Skin 12 without priority at belong
        // type 0 gives 1-T-L-12.
        if (m_map_tile.m_server_type == 1)
        {
            if (CastleSkinModel.IsSkinPriorityOfUse(m_map_tile.m_city_skin_id))
            {
                asset_name += "-" + m_map_tile.m_city_skin_id;
            }
            else if( m_map_tile.m_belong_type == 6)
            {
                asset_name += "-" + 0;
            }
            else if(m_map_tile.m_city_skin_id != 0)
            {
                asset_name += "-" + m_map_tile.m_city_skin_id;
            }
        }

        // These types take fight animations, so their bundles are checked as soon as the name is
        // known.
        if (m_map_tile.m_server_type == 3
            || m_map_tile.m_server_type == 9
            || m_map_tile.m_server_type == 12
            || m_map_tile.m_server_type == 13
            || m_map_tile.m_server_type == 14)
        {
            PreLoadAsset(asset_name);
        }

        return asset_name;
    }

    /// <summary>
    /// Chooses how to load the main prefab. Server type 0 shows nothing. Types 8, 11, 13, 16, 18,
    /// 19 and 20 clear both roots and load fresh. Type 9 and the generic branch keep an existing
    /// prefab when it still matches.
    /// </summary>
    void SetMainAsset()
    {
        Transform main_root = m_ui_container["main_root"].transform;
        Transform extra_main_root = m_ui_container["extra_main_root"].transform;
        if (m_map_tile.m_server_type == 0)
        {
            ReturnChild(main_root);
            ReturnChild(extra_main_root);
            return;
        }

        main_asset = GetMainAssetName();
        // Non-monster types cannot be mid-fight, so the stage is reset and CanRefresh stops
        // refusing on its account.
        if (m_map_tile.m_server_type != 9
            && m_map_tile.m_server_type != 3
            && m_map_tile.m_server_type != 13 
            && m_map_tile.m_server_type != 12
            && m_map_tile.m_server_type != 14
            && m_map_tile.m_server_type != 17)
        {
            m_last_monster_status = DRAGON_FIGHT_STATUS.NORMAL;
        }

        if (m_map_tile.m_server_type == 9)
        {//精英野怪
            string cur_main_asset = main_asset;
            // Type 9 keeps its prefab unless the type just changed, nothing is loaded, or the
            // computed name differs from the loaded object's name.
            if (m_last_monster_server_type != 9
                || m_map_ins_obj.m_main_asset == null
                || cur_main_asset != m_map_ins_obj.m_main_asset.name)
            {
                ReturnChild(main_root);
                ReturnChild(extra_main_root);
                m_map_ins_obj.m_main_asset = null;
                m_map_ins_obj.m_extra_main_asset = null;
                m_map_ins_obj.m_animation_list.Clear();
                LoadMainAsset(cur_main_asset);
            }

            // When a type 3 monster died and the tile then became type 9, the appear effect plays
            // on top.
            if (m_last_monster_server_type == 3
                && m_last_monster_status == DRAGON_FIGHT_STATUS.DEAD)
            {
                StartCoroutine("DelaySetEliteMonsterAppearAsset");
            }
        }
        else if (m_map_tile.m_server_type == 11)
        {//偶像
            ReturnChild(main_root);
            ReturnChild(extra_main_root);
            m_map_ins_obj.m_main_asset = null;
            m_map_ins_obj.m_extra_main_asset = null;
            m_map_ins_obj.m_animation_list.Clear();
            // Idol art waits for downloads, so it runs as a coroutine whose handle is kept for
            // ReturnAllChild.
            m_idol_coroutine = StartCoroutine(LoadIdolMainAsset(main_root, extra_main_root));
        }
        else if(m_map_tile.m_server_type == 8)
        {//庄园
            ReturnChild(main_root);
            ReturnChild(extra_main_root);
            m_map_ins_obj.m_main_asset = null;
            m_map_ins_obj.m_extra_main_asset = null;
            m_map_ins_obj.m_animation_list.Clear();
            LoadMainAsset(main_asset);
        }
        else if (m_map_tile.m_server_type == 13)
        {//黑市boss
            string cur_main_asset = main_asset;
            ReturnChild(main_root);
            ReturnChild(extra_main_root);
            m_map_ins_obj.m_main_asset = null;
            m_map_ins_obj.m_extra_main_asset = null;
            m_map_ins_obj.m_animation_list.Clear();

            // In peace time the -calm variant loads. Otherwise unprotect to walk plays the break
            // animation, walk to dead plays the dead animation, plain walk loads the base prefab,
            // and any other status leaves main_root empty.
            if (MapModel.IsPeaceTime(m_map_tile))
            {
                cur_main_asset += "-calm";
                LoadMainAsset(cur_main_asset);
            }
            else
            {
                if (m_last_dark_boss_status == (int)DARK_BOSS_AI_STATUS.AI_UNPROTECT
                    && m_map_tile.m_status == (int)DARK_BOSS_AI_STATUS.AI_WALK)
                {
                    StartCoroutine(DelayPlayDarkBossBreakProtect(main_root, cur_main_asset));
                }
                else if (m_last_dark_boss_status == (int)DARK_BOSS_AI_STATUS.AI_WALK
                    && m_map_tile.m_status == (int)DARK_BOSS_AI_STATUS.AI_DEAD)
                {
                    StartCoroutine(DelaySetDarkBossDeadAsset(main_root, cur_main_asset));
                }
                else if (m_map_tile.m_status == (int)DARK_BOSS_AI_STATUS.AI_WALK)
                {
                    LoadMainAsset(cur_main_asset);
                }
            }
            // Saved after the comparison so the next refresh compares against this status.
            m_last_dark_boss_status = m_map_tile.m_status;
        }
        else if (m_map_tile.m_server_type == 16
            || m_map_tile.m_server_type == 18
            || m_map_tile.m_server_type == 19
            || m_map_tile.m_server_type == 20)
        {
            ReturnChild(main_root);
            ReturnChild(extra_main_root);
            m_map_ins_obj.m_main_asset = null;
            m_map_ins_obj.m_extra_main_asset = null;
            m_map_ins_obj.m_animation_list.Clear();
            LoadMainAsset(main_asset);
        }
        else if (m_ui_container["main_root"][main_asset] == null)
        {
            // Generic branch. It reloads only when main_root has no child with this asset's name.
            // On the super throne server, cities load the -ex variant without the -a1 animation.
            ReturnChild(main_root);
            ReturnChild(extra_main_root);
            m_map_ins_obj.m_main_asset = null;
            m_map_ins_obj.m_extra_main_asset = null;
            m_map_ins_obj.m_animation_list.Clear();

            bool with_anim = true;
            int server_id = MapModel.GetMapSvrId();
            if (server_id == Const.SUPER_THRONE_SVR_ID
                && m_map_tile.m_server_type == 1)
            {
                with_anim = false;
                main_asset += "-ex";
            }

            LoadMainAsset(main_asset, with_anim);
        }
        else if (m_map_tile.m_is_valid)
        {
            // The same asset is already present, so main_root is shown again and any extra asset
            // is dropped.
            m_ui_container[main_root].selfActive = true;
            ReturnChild(extra_main_root);
            m_map_ins_obj.m_extra_main_asset = null;
        }
    }

    /// <summary>
    /// Loads the -break prefab, waits for the length of the current state of the first Animator
    /// under main_root, then swaps in the normal prefab. With no Animator found, the swap happens
    /// in the same frame.
    /// </summary>
    IEnumerator DelayPlayDarkBossBreakProtect(Transform main_root,string asset_name)
    {
        string break_name = asset_name + "-break";
        LoadMainAsset(break_name);
        Animator anim = main_root.GetComponentInChildren<Animator>();
        if(anim != null)
        {
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
            yield return new WaitForSeconds(info.length);
        }

        ReturnChild(main_root);
        m_map_ins_obj.m_main_asset = null;
        LoadMainAsset(asset_name);
    }

    /// <summary>
    /// Calls CheckFight every second, starting after one second, until it cancels itself.
    /// </summary>
    public void BeginCheckFight()
    {
        InvokeRepeating("CheckFight", 1, 1);
    }

    /// <summary>
    /// Stops polling once main_root is inactive. When CanRefresh allows it, polling stops and the
    /// block is cleared and rebuilt so the tile state after the fight is drawn.
    /// </summary>
    void CheckFight()
    {
        if(!m_ui_container["main_root"].active)
        {
            CancelInvoke("CheckFight");
        }
        else if(CanRefresh())
        {
            CancelInvoke("CheckFight");
            ClearMapBlock();
            SetMapBlock();
        }
    }

    /// <summary>
    /// Plays a fight stage on the main prefab. A repeated stage returns at once. HIT loads -hit,
    /// HIT_BACK loads -attack and animates the health bar, HIT_FINISH reloads the base prefab, and
    /// DEAD hides the monster name and plays the death effect. Other stages are only recorded.
    /// </summary>
    public void SetFightAssset(ActionDetail action, DRAGON_FIGHT_STATUS fight_status)
    {
        if (fight_status == m_last_monster_status)
        {
            return;
        }

        Transform main_root = m_ui_container["main_root"].transform;
        Transform extra_main_root = m_ui_container["extra_main_root"].transform;
        BuglyAgent.PrintLog(LogSeverity.LogWarning, "Fight Asset{0}", "pass");
        if (fight_status == DRAGON_FIGHT_STATUS.HIT)
        {
            main_asset = GetMainAssetName();
            string anim_main_asset = main_asset + "-hit";
            ReturnChild(main_root);
            ReturnChild(extra_main_root);
            m_map_ins_obj.m_main_asset = null;
            m_map_ins_obj.m_extra_main_asset = null;
            m_map_ins_obj.m_animation_list.Clear();
            LoadMainAsset(anim_main_asset);
        }
        else if (fight_status == DRAGON_FIGHT_STATUS.HIT_BACK)
        {
            // The bar slides from the current ratio down by the blood cost, which is given in
            // ten-thousandths: 800 of 1000 hp with cost 1500 slides from 0.8 to 0.65.
            float cur_blood_percent = m_map_tile.m_monster_cur_hp * 1.0f / m_map_tile.m_monster_total_hp;
            ActionParamMarch param_march = (ActionParamMarch)action.m_param;
            StartCoroutine(DelaySetMonsterBoold(cur_blood_percent, cur_blood_percent - (param_march.m_target_blood_cost / 10000.0f)));

            main_asset = GetMainAssetName();
            string anim_main_asset = main_asset + "-attack";
            ReturnChild(main_root);
            ReturnChild(extra_main_root);
            m_map_ins_obj.m_main_asset = null;
            m_map_ins_obj.m_extra_main_asset = null;
            m_map_ins_obj.m_animation_list.Clear();
            LoadMainAsset(anim_main_asset);
        }
        else if (fight_status == DRAGON_FIGHT_STATUS.HIT_FINISH)
        {
            main_asset = GetMainAssetName();
            string cur_main_asset = main_asset;
            ReturnChild(main_root);
            ReturnChild(extra_main_root);
            m_map_ins_obj.m_main_asset = null;
            m_map_ins_obj.m_extra_main_asset = null;
            m_map_ins_obj.m_animation_list.Clear();
            LoadMainAsset(cur_main_asset);
        }
        else if (fight_status == DRAGON_FIGHT_STATUS.DEAD)
        {
            // The Bugly log records whether the name plate wrapper and its monster_name child
            // resolve before monster_name is hidden.
            if (m_map_ins_obj.m_city_name != null)
            {
                string error = "city_name_root null:" + (m_ui_container[m_map_ins_obj.m_city_name.transform] == null) + ";monster_name null:" + (m_ui_container[m_map_ins_obj.m_city_name.transform]["monster_name"] == null);
                BuglyAgent.PrintLog(LogSeverity.LogWarning, error + "{0}", "pass");
                if (m_ui_container[m_map_ins_obj.m_city_name.transform]["monster_name"] != null)
                {
                    m_ui_container[m_map_ins_obj.m_city_name.transform]["monster_name"].active = false;
                }
            }
            main_asset = GetMainAssetName();
            string cur_main_asset = main_asset;
            ReturnChild(main_root);
            ReturnChild(extra_main_root);
            m_map_ins_obj.m_main_asset = null;
            m_map_ins_obj.m_extra_main_asset = null;
            LoadMainAsset(cur_main_asset);
            StartCoroutine("DelaySetEliteMonsterDeadAsset");
        }

        m_last_monster_status = fight_status;
    }

    /// <summary>
    /// Waits 0.1 s, then lerps the name plate slider from start to target over one second of real
    /// time, one step per frame. Mathf.Lerp clamps at the target, and the loop stops early if the
    /// name plate is gone.
    /// </summary>
    IEnumerator DelaySetMonsterBoold(float start_slide_value,float target_slide_value)
    {
        yield return new WaitForSeconds(0.1f);
        float total_time = 1.0f;
        float start_time = Time.realtimeSinceStartup;
        float cur_slide_value = 0;
        do
        {
            float percent = (Time.realtimeSinceStartup - start_time) / total_time;
            cur_slide_value = Mathf.Lerp(start_slide_value,target_slide_value,percent);
            if (m_map_ins_obj.m_city_name == null)
            {
                break;
            }
            m_ui_container[m_map_ins_obj.m_city_name.transform].sliderValue = cur_slide_value;
            yield return new WaitForEndOfFrame();
        } while (start_time + total_time >= Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Reads the idol asset id once and waits a frame. It then checks every 3 seconds until all
    /// five idol bundles are downloaded, giving up if the tile stops being type 11 or gets city
    /// heart type 2. Finally it loads type-tiletype-id plus one extra prefab chosen by idol status.
    /// </summary>
    IEnumerator LoadIdolMainAsset(Transform main_root, Transform extra_main_root)
    {
        int idx = MapIdolModel.GetIdolMainAssetId(m_map_tile);
        yield return new WaitForEndOfFrame();
        while (true)
        {
            if (m_map_tile.m_server_type != 11
               || m_map_tile.m_city_heart_type == 2)
            {
                yield break;
            }

            if (!CheckIdolAssetHasDownload(idx))
            {
                yield return new WaitForSeconds(3);
            }
            else
            {
                ReturnChild(main_root);
                ReturnChild(extra_main_root);
                m_map_ins_obj.m_main_asset = null;
                m_map_ins_obj.m_extra_main_asset = null;
                m_map_ins_obj.m_animation_list.Clear();
                main_asset = m_map_tile.m_server_type + "-" + m_map_tile.m_tile_type + "-" + idx;
                string cur_main_asset = main_asset;
                LoadMainAsset(cur_main_asset);
                // Doing picks -extra-1, DoingWithImp -extra-4, Completed -extra-2, and any other
                // status -extra-3.
                if (m_map_tile.m_status == (int)IdolStatus.Doing)
                {
                    cur_main_asset += "-extra-1";
                    LoadMainAsset(cur_main_asset);
                }
                else if (m_map_tile.m_status == (int)IdolStatus.DoingWithImp)
                {
                    cur_main_asset += "-extra-4";
                    LoadMainAsset(cur_main_asset);

                    // Deactivating and reactivating main_root makes Unity run OnDisable and
                    // OnEnable again on everything under it.
                    m_ui_container[main_root].active = false;
                    m_ui_container[main_root].active = true;
                }
                else if (m_map_tile.m_status == (int)IdolStatus.Completed)
                {
                    cur_main_asset += "-extra-2";
                    LoadMainAsset(cur_main_asset);
                }
                else
                {
                    cur_main_asset += "-extra-3";
                    LoadMainAsset(cur_main_asset);
                }
                yield break;
            }
        }
    }

    /// <summary>
    /// Checks the base prefab bundle and the four extra animation bundles for the id. Id 3 checks
    /// ...11-21-3 and ...11-21-3-extra-1-a1 through -extra-4-a1; &amp;&amp; stops at the first one
    /// that is missing.
    /// </summary>
    bool CheckIdolAssetHasDownload(int idol_id)
    {
        string path1 = "prefab%scene%WorldMap%Prefab%11-21-" + idol_id;
        string path2 = "prefab%scene%WorldMap%Animation%11-21-" + idol_id + "-extra-1-a1";
        string path3 = "prefab%scene%WorldMap%Animation%11-21-" + idol_id + "-extra-2-a1";
        string path4 = "prefab%scene%WorldMap%Animation%11-21-" + idol_id + "-extra-3-a1";
        string path5 = "prefab%scene%WorldMap%Animation%11-21-" + idol_id + "-extra-4-a1";

        return AssetUpdateManager.IsAssetDownloaded("asset_bundle", path1 + ".assetbundle", true, 10)
            && AssetUpdateManager.IsAssetDownloaded("asset_bundle", path2 + ".assetbundle", true, 10)
            && AssetUpdateManager.IsAssetDownloaded("asset_bundle", path3 + ".assetbundle", true, 10)
            && AssetUpdateManager.IsAssetDownloaded("asset_bundle", path4 + ".assetbundle", true, 10)
            && AssetUpdateManager.IsAssetDownloaded("asset_bundle", path5 + ".assetbundle", true, 10);
    }

    /// <summary>
    /// Plays the elite appear effect for one second with stage ELITE_APPEAR. Its Up part sorts
    /// above the monster at depth + 5 and its down part below at depth - 1. Then the effect is
    /// destroyed and the stage goes back to NORMAL.
    /// </summary>
    IEnumerator DelaySetEliteMonsterAppearAsset()
    {
        Transform main_root = m_ui_container["main_root"].transform;
        MusicManager.Play(Enum_Music.dragon_attack_elite_monster_appear.ToString());
        m_last_monster_status = DRAGON_FIGHT_STATUS.ELITE_APPEAR;
        ResourceManager.LoadAnimation(main_root, "animation/dragon_attack_effect_elite_monster_appear", null);
        m_ui_container[main_root]["dragon_attack_effect_elite_monster_appear"].sortingLayerID = 0;
        m_ui_container[main_root]["dragon_attack_effect_elite_monster_appear"]["Up"].sortingOrder = m_depth + 5;
        m_ui_container[main_root]["dragon_attack_effect_elite_monster_appear"]["down"].sortingOrder = m_depth - 1;
        yield return new WaitForSeconds(1);
        if (m_ui_container[main_root]["dragon_attack_effect_elite_monster_appear"] != null)
        {
            GameObject.DestroyImmediate(m_ui_container[main_root]["dragon_attack_effect_elite_monster_appear"].gameObject);
        }
        m_last_monster_status = DRAGON_FIGHT_STATUS.NORMAL;
    }

    /// <summary>
    /// Plays the monster death effect on sorting layer 1 and destroys it after one second.
    /// </summary>
    IEnumerator DelaySetEliteMonsterDeadAsset()
    {
        Transform main_root = m_ui_container["main_root"].transform;
        MusicManager.Play(Enum_Music.dragon_attack_levelup.ToString());
        ResourceManager.LoadAnimation(main_root, "animation/dragon_attack_effect_monster_dead", null);
        m_ui_container[main_root]["dragon_attack_effect_monster_dead"].sortingLayerID = 1;
        yield return new WaitForSeconds(1);

        if (m_ui_container[main_root]["dragon_attack_effect_monster_dead"] != null)
        {
            GameObject.DestroyImmediate(m_ui_container[main_root]["dragon_attack_effect_monster_dead"].gameObject);
        }
    }

    /// <summary>
    /// Plays -dead for the current state's length, then empties main_root, leaving no main prefab.
    /// </summary>
    IEnumerator DelaySetDarkBossDeadAsset(Transform main_root,string asset_name)
    {
        string dead_name = asset_name + "-dead";
        LoadMainAsset(dead_name);
        Animator anim = main_root.GetComponentInChildren<Animator>();
        if(anim != null)
        {
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
            yield return new WaitForSeconds(info.length);
        }
        ReturnChild(main_root);
    }

    /// <summary>
    /// Does nothing for invalid tiles. Otherwise it requests the prefab and adds, as needed, the
    /// elite circle for type 9, an in-building overlay for alliance buildings under construction,
    /// and the -a1 animation when with_anim is true. Each object is sorted by SetDepth as it
    /// arrives.
    /// </summary>
    void LoadMainAsset(string asset_name, bool with_anim = true)
    {
        Transform main_root = m_ui_container["main_root"].transform;
        if(m_map_tile.m_is_valid)
        {
            GetChild(main_root, asset_name,
            delegate(Transform arg1)
            {
                Transform trans = arg1;
                m_map_ins_obj.m_main_asset = trans.gameObject;
                SetDepth(m_map_ins_obj.m_main_asset);
            }, false);
            // The list is reset here so that SetDepth numbers this asset's animations from index
            // 0.
            m_map_ins_obj.m_animation_list.Clear();
            if(m_map_tile.m_server_type == 9)
            {
                ResourceManager.LoadAnimation(main_root, "animation/dragon_attack_effect_elite_monster_circle", null);
                m_map_ins_obj.m_animation_list.Add(m_ui_container[main_root]["dragon_attack_effect_elite_monster_circle"].gameObject);
            }
            if (MapModel.IsAllianceBuilding(m_map_tile) && MapModel.AllianceBuildingInBuilding(m_map_tile))
            {
                // The overlay size follows the building: FORTRESS for server type 16, ALLIANCE
                // otherwise.
                string res = "prefab/scene/FreeMap/Prefab/in-building-" + (int)BuildingSizeType.ALLIANCE;
                if (m_map_tile.m_server_type == 16)
                {
                    res = "prefab/scene/FreeMap/Prefab/in-building-" + (int)BuildingSizeType.FORTRESS;
                }
                GameObject inBuilding = ResourceManager.LoadInstantiate(res);
                if (inBuilding == null)
                {
                    Debuger.LogError("not in size.");
                }
                m_ui_container[inBuilding].active = true;
                m_ui_container[inBuilding].parent = main_root;
                m_ui_container[inBuilding].transform.localPosition = Vector3.zero;
                m_ui_container[inBuilding].layer = main_root.gameObject.layer;
                m_map_ins_obj.m_in_building_anim = inBuilding;
                SetDepth(inBuilding);
            }

            if (with_anim)
            {
                // Animation names are the asset name plus -a1. For tile types over 1000,
                // GetMainAssetName subtracted 900, and this inserts a 0 after the first three
                // characters: tile 1005 loads prefab 2-105-3 but animation 2-1005-3-a1.
                string ani_name = asset_name + "-a1";
                if (m_map_tile.m_server_type == 2)
                {
                    if (m_map_tile.m_tile_type > 1000)
                    {
                        ani_name = ani_name.Insert(3, "0");
                    }
                }

                GetAniChild(main_root, ani_name,
                delegate(Transform obj)
                {
                    Transform ani = obj;
                    if (m_map_tile.m_server_type == 9)
                    {
                        // Type 9 animations are scaled up 1.3 times.
                        ani.localScale = Vector3.one * 1.3f;
                    }
                    m_map_ins_obj.m_animation_list.Add(ani.gameObject);
                    // All animations are re-sorted each time one arrives, numbered by their place
                    // in the list.
                    SetDepth(null, m_map_ins_obj.m_animation_list);
                });
            }
        }
    }

    /// <summary>
    /// Only server type 0 gets a ground sprite under outside_root, named by MapCreater for the tile
    /// coordinate. A sprite with that name already there is kept, and an empty name loads nothing.
    /// Other types clear the root.
    /// </summary>
    void SetLocalAsset()
    {
        bool need_create = true;
        if (m_map_tile.m_server_type == 0)
        {
            string name = MapCreater.GetSpriteName(LayerType.Outside, m_map_tile.m_tile_coord.m_x, m_map_tile.m_tile_coord.m_y);
            if (m_ui_container["outside_root"][name] != null)
            {
                need_create = false;
            }
            else
            {
                ReturnChild(m_ui_container["outside_root"].transform);
            }

            if (need_create && !string.IsNullOrEmpty(name))
            {
                // Loaded as a theme asset without a missing-file warning, so both the theme prefix
                // and m_map_theme_path apply.
                GetChild(m_ui_container["outside_root"].transform, name,
                    delegate(Transform arg1)
                    {
                        Transform trans = arg1;
                        m_map_ins_obj.m_outside_main_asset = trans.gameObject;
                        SetDepth(m_map_ins_obj.m_outside_main_asset);
                    },true,false,true);
            }
        }
        else
        {
            ReturnChild(m_ui_container["outside_root"].transform);
        }
    }

    /// <summary>
    /// Under-tile art is drawn only for server types 1 and 13, and only the city version goes
    /// through the theme name and path.
    /// </summary>
    void SetMainUnderAsset()
    {
        ReturnChild(m_ui_container["under_root"].transform);
        if(m_map_tile.m_server_type == 1 || m_map_tile.m_server_type == 13)
        {
            string asset_name = GetMainUnderAssetNameByServerType(m_map_tile.m_server_type);
            bool world_map_path = m_map_tile.m_server_type == 1;
            GetChild(m_ui_container["under_root"].transform, asset_name,
            delegate(Transform arg1)
            {
                Transform trans = arg1;
                m_map_ins_obj.m_city_under = trans.gameObject;
                SetDepth(m_map_ins_obj.m_city_under);
            }, true, false,world_map_path);
        }
    }

    /// <summary>
    /// Type 1 gives city-under plus the scale suffix (city-under-2 at size 2), type 13 gives
    /// darkboss-under, and any other type an empty string.
    /// </summary>
    string GetMainUnderAssetNameByServerType(int type)
    {
        string name = string.Empty;
        switch (type)
        {
            case 1:
                {
                    name = "city-under" + scale_string;
                    break;
                }
            case 13:
                name = "darkboss-under";
                break;
        }
        return name;
    }

    /// <summary>
    /// Picks a name plate prefab and a filler callback from the server type. A plate with the same
    /// name already under city_name_root is refilled in place; otherwise the root is swapped for a
    /// new plate. Each callback ends by recording the plate, saving its position as the offset,
    /// sorting it and moving it out with RefreshNamePos. Types without a plate get an empty root.
    /// </summary>
    void SetName()
    {
        // Any running countdown stops here; the chosen callback restarts it if its plate shows
        // one.
        CancelInvoke("InvokeUpdateEndTime");
        string obj_name = string.Empty;
        Callback<Transform> callback = null;
        if (m_map_tile.m_server_type == 1)
        {
            obj_name = "city_name";
            callback =
            delegate(Transform arg1)
            {
                Transform cur_name = arg1;
                cur_name.localPosition = Vector3.zero;
                m_ui_container[cur_name].active = true;
                string nick_name = string.Empty;
                // The alliance tag goes in parentheses before the owner name, and the full name is
                // limited by UiUtil.ConstrainString with 16.
                if (!string.IsNullOrEmpty(m_map_tile.m_alliance_nick_name))
                {
                    nick_name = nick_name + "(" + m_map_tile.m_alliance_nick_name + ")";
                }

                m_ui_container[cur_name]["name_desc"].text = UiUtil.ConstrainString(DataUtil.GetFullUserName(nick_name + m_map_tile.m_owner_name, m_map_tile.m_kindom_id, string.Empty, false), 16);
                m_ui_container[cur_name]["lv_desc"].text = m_map_tile.m_tile_level.ToString();
                SetNameReleationAndColor(cur_name);
                SetNameBackground(cur_name);
                m_map_ins_obj.m_city_name = cur_name.gameObject;
                m_map_ins_obj.m_name_offset = m_map_ins_obj.m_city_name.transform.localPosition;
                SetDepth(m_map_ins_obj.m_city_name);
                RefreshNamePos();
            };
        }
        if (m_map_tile.m_server_type == 16)
        {
            // Fortress tiles first report their position and occupier to MapModel's buff area
            // check.
            MapModel.CheckChangedFortressBuffAreaTile(new Color_master.AidColorNode()
            {
                pos = m_map_tile.m_tile_id,
                aid = m_map_tile.m_occupy_aid
            });

            obj_name = "fortress_name";
            callback =
            delegate(Transform arg1)
            {
                Transform cur_name = arg1;
                cur_name.localPosition = Vector3.zero;
                m_ui_container[cur_name].active = true;
                string nick_name = "(" + m_map_tile.m_fortress_build_al_nick_name + ")" +m_map_tile.m_fortress_build_al_name;
                m_ui_container[cur_name]["name_desc"].text = nick_name;
                SetNameReleationAndColor(cur_name);
                SetNameBackground(cur_name);
                m_map_ins_obj.m_city_name = cur_name.gameObject;
                m_map_ins_obj.m_name_offset = m_map_ins_obj.m_city_name.transform.localPosition;
                SetDepth(m_map_ins_obj.m_city_name);
                RefreshNamePos();
            };
        }

        if (m_map_tile.m_server_type == 19)
        {
            obj_name = "al_buff_building_name";
            callback =
            delegate(Transform arg1)
            {
                Transform cur_name = arg1;
                cur_name.localPosition = Vector3.zero;
                m_ui_container[cur_name].active = true;
                string building_name = AllianceBuildingModel.GetAllianceBuildingName(m_map_tile.m_alliance_building_id);
                m_ui_container[cur_name]["name_desc"].text = "(" + m_map_tile.m_fortress_build_al_nick_name + ")" + building_name;
                SetNameReleationAndColor(cur_name);
                SetNameBackground(cur_name);
                m_map_ins_obj.m_city_name = cur_name.gameObject;
                m_map_ins_obj.m_name_offset = m_map_ins_obj.m_city_name.transform.localPosition;
                SetDepth(m_map_ins_obj.m_city_name);
                RefreshNamePos();
            };
        }
        else if (m_map_tile.m_server_type == 20)
        {
            obj_name = "alliance_resource_name";
            callback =
            delegate(Transform arg1)
            {
                Transform cur_name = arg1;
                cur_name.localPosition = Vector3.zero;
                m_ui_container[cur_name].active = true;
                string building_name = AllianceBuildingModel.GetAllianceBuildingName(m_map_tile.m_alliance_building_id);
                m_ui_container[cur_name]["name_desc"].text = "(" + m_map_tile.m_fortress_build_al_nick_name + ")" + building_name;
                // The end time row is shown unless the alliance building is still under
                // construction. The countdown is formatted by Util.SecToDHMS and refreshed every
                // half second.
                m_ui_container[cur_name]["end_time_root"].active = true;
                if (MapModel.AllianceBuildingInBuilding(m_map_tile))
                {
                    m_ui_container[cur_name]["end_time_root"].active = false;
                }
                long end_time = m_map_tile.m_tile_end_time - TimerManager.GameTime();
                m_ui_container[cur_name]["end_time_desc"].text = Util.SecToDHMS((int)end_time);
                InvokeRepeating("InvokeUpdateEndTime", 0.5f, 0.5f);
                SetNameReleationAndColor(cur_name);
                SetNameBackground(cur_name);
                m_map_ins_obj.m_city_name = cur_name.gameObject;
                m_map_ins_obj.m_name_offset = m_map_ins_obj.m_city_name.transform.localPosition;
                SetDepth(m_map_ins_obj.m_city_name);
                RefreshNamePos();
            };
        }

        else if (m_map_tile.m_server_type == 3 ||
                 m_map_tile.m_server_type == 9 ||
                 m_map_tile.m_server_type == 4 ||
                 m_map_tile.m_server_type == 12 ||
                 m_map_tile.m_server_type == 13 ||
                 m_map_tile.m_server_type == 15 ||
                 m_map_tile.m_server_type == 14 || 
                 m_map_tile.m_server_type == 17)
        {
            obj_name = "monster_name";
            callback =
            delegate(Transform arg1)
            {
                Transform cur_name = arg1;
                m_ui_container[cur_name].active = true;
                cur_name.localPosition = Vector3.zero;
                cur_name.localScale = Vector3.one;
                // Fills the display name on the drawn copy by reference before reading it.
                MapModel.UpdateTileNameDesc(ref m_map_tile);
                m_ui_container[cur_name]["name_desc"].text = m_map_tile.m_tile_name;
                m_ui_container[cur_name]["level_desc"].text = m_map_tile.m_tile_level.ToString();
                SetNameBackground(cur_name);
                // Health ratio for the slider: 250 of 1000 hp gives 0.25.
                float blood_percent = m_map_tile.m_monster_cur_hp * 1.0f / m_map_tile.m_monster_total_hp;
                m_ui_container[cur_name].sliderValue = blood_percent;

                m_ui_container[cur_name]["level_desc"].active = !m_map_tile.m_wild_base.m_without_lv;
                m_ui_container[cur_name]["dark_boss_icon"].active = false;

                // The countdown normally targets the tile end time; type 13 counts down to its
                // protection end instead.
                long end_time = m_map_tile.m_tile_end_time;
                if (m_map_tile.m_server_type == 9)
                {
                    m_ui_container[cur_name]["fore_sp"].sprite = "progressbar_monsterblood_elite";
                    m_ui_container[cur_name]["back_black_sp"].sprite = "progressbar_monsterblood_elite_bg";
                    cur_name.localPosition = new Vector3(20, 0, 0);
                }
                else if (m_map_tile.m_server_type == 3
                      || m_map_tile.m_server_type == 12)
                {
                    m_ui_container[cur_name]["fore_sp"].sprite = "progressbar_monsterblood_normal";
                    m_ui_container[cur_name]["back_black_sp"].sprite = "progressbar_monsterblood_normal_bg";
                    cur_name.localPosition = new Vector3(20, 0, 0);
                }
                else if (m_map_tile.m_server_type == 4)
                {
                    m_ui_container[cur_name]["fore_sp"].active = false;
                    cur_name.localPosition = new Vector3(0, -35, 0);
                }
                else if (m_map_tile.m_server_type == 15)
                {
                    m_ui_container[cur_name]["fore_sp"].active = false;
                    cur_name.localPosition = new Vector3(25, -50, 0);
                    m_ui_container[cur_name]["dark_boss_icon"].active = true;
                    m_ui_container[cur_name]["dark_boss_icon"].sprite = "icon_black_market";
                }
                else if (m_map_tile.m_server_type == 13)
                {
                    m_ui_container[cur_name]["fore_sp"].sprite = "progressbar_monsterblood_normal";
                    m_ui_container[cur_name]["back_black_sp"].sprite = "progressbar_monsterblood_normal_bg";
                    cur_name.localPosition = new Vector3(0, -94, 0);
                    m_ui_container[cur_name]["dark_boss_icon"].active = true;
                    m_ui_container[cur_name]["dark_boss_icon"].sprite = "icon_dark_boss";
                    end_time = m_map_tile.m_protect_end_time;
                }
                else if (m_map_tile.m_server_type == 14)
                {
                    m_ui_container[cur_name]["fore_sp"].sprite = "progressbar_monsterblood_normal";
                    m_ui_container[cur_name]["back_black_sp"].sprite = "progressbar_monsterblood_normal_bg";
                    cur_name.localPosition = new Vector3(20, 0, 0);
                    m_ui_container[cur_name]["dark_boss_icon"].active = true;
                    m_ui_container[cur_name]["dark_boss_icon"].sprite = "icon_black_market_monster";
                }
                else if(m_map_tile.m_server_type == 17)
                {
                    m_ui_container[cur_name]["fore_sp"].sprite = "progressbar_monsterblood_normal";
                    m_ui_container[cur_name]["back_black_sp"].sprite = "progressbar_monsterblood_normal_bg";
                    cur_name.localPosition = new Vector3(0, -50, 0);
                }

                // These lookups go through city_name_root, where the plate was just parented. A
                // type 13 boss that is not walking hides the countdown; every other case shows it
                // and ticks it each second.
                if(m_map_tile.m_server_type == 13
                    && m_map_tile.m_status != (int)DARK_BOSS_AI_STATUS.AI_WALK)
                {
                    m_ui_container["city_name_root"]["end_time_desc"].active = false;
                    m_ui_container["city_name_root"]["end_time_sp"].active = false;
                }
                else
                {
                    m_ui_container["city_name_root"]["end_time_desc"].active = true;
                    m_ui_container["city_name_root"]["end_time_sp"].active = true;
                    long time = end_time - TimerManager.GameTime();
                    m_ui_container["city_name_root"]["end_time_desc"].text = Util.SecToDHMS((int)time);
                    InvokeRepeating("InvokeUpdateEndTime", 1, 1);
                }
                m_map_ins_obj.m_city_name = cur_name.gameObject;
                m_map_ins_obj.m_name_offset = m_map_ins_obj.m_city_name.transform.localPosition;
                SetDepth(m_map_ins_obj.m_city_name);
                RefreshNamePos();
            };
        }

        // A plate with the same name is reused, so a refresh does not flash a new object.
        if (!string.IsNullOrEmpty(obj_name))
        {
            if (m_ui_container["city_name_root"][obj_name] == null)
            {
                MoveNameBack();
                ReturnChild(m_ui_container["city_name_root"].transform);
                GetChild(m_ui_container["city_name_root"].transform, obj_name,
                    callback);
            }
            else
            {
                callback(m_ui_container["city_name_root"][obj_name].transform);
            }
        }
        else
        {
            MoveNameBack();
            ReturnChild(m_ui_container["city_name_root"].transform);
        }
    }

    /// <summary>
    /// Reparents the plate to the block's parent so it leaves this block's hierarchy, then toggles
    /// it off and on so its enable handlers run in the new place.
    /// </summary>
    void RefreshNamePos()
    {
        m_map_ins_obj.m_city_name.transform.SetParent(transform.parent);
        m_map_ins_obj.m_city_name.SetActive(false);
        m_map_ins_obj.m_city_name.SetActive(true);
    }

    /// <summary>
    /// Reverses RefreshNamePos: puts the plate back under scale_root/city_name_root at the saved
    /// offset and forgets it, so ReturnChild can reach it.
    /// </summary>
    void MoveNameBack()
    {
        if(m_map_ins_obj.m_city_name != null)
        {
            Transform trans = m_map_ins_obj.m_city_name.transform;
            Transform trans_parent = this.transform.Find("scale_root/city_name_root");
            trans.SetParent(trans_parent);
            trans.localPosition = m_map_ins_obj.m_name_offset;
            m_map_ins_obj.m_city_name = null;
        }
    }

    /// <summary>
    /// Colors the plate label. Cities use belong type, fortresses and alliance buildings use the
    /// AVA relation of their builder, and other types use one fixed color. Belong 0 and relation 0
    /// share a color, as do belong 4 and relation 1, and belong 3 or 6 and relation 2. Unmatched
    /// values fall to the last branch.
    /// </summary>
    void SetNameReleationAndColor(Transform get_obj)
    {
        UITransform name_desc = m_ui_container[get_obj]["name_desc"];
        if(m_map_tile.m_server_type == 1)
        {
            if (m_map_tile.m_belong_type == 0)
            {
                name_desc.color = UiUtil.IntToColor("#3673ffff");
            }
            else if (m_map_tile.m_belong_type == 4)
            {
                name_desc.color = UiUtil.IntToColor("#6aca29ff");
            }
            else if (m_map_tile.m_belong_type == 3 || m_map_tile.m_belong_type == 6)
            {
                name_desc.color = UiUtil.IntToColor("#d23737ff");
            }
            else if (m_map_tile.m_belong_type == 1)
            {
                name_desc.color = UiUtil.IntToColor("#32c0dcff");
            }
            else
            {
                name_desc.color = UiUtil.IntToColor("#ed9312ff");
            }
        }
        else if(m_map_tile.m_server_type == 16
                || m_map_tile.m_server_type == 19
                || m_map_tile.m_server_type == 20)
        {
            int relation = AllianceModel.GetAVAEventRelation(m_map_tile.m_fortress_build_aid);
            bool my_alliance = relation == 0;
            bool allied_alliance = relation == 1;
            bool enemy_alliance = relation == 2;
            bool neutral_alliance = relation == 3;
            if(my_alliance)
            {
                name_desc.color = UiUtil.IntToColor("#3673ffff");
            }
            else if(allied_alliance)
            {
                name_desc.color = UiUtil.IntToColor("#6aca29ff");
            }
            else if(enemy_alliance)
            {
                name_desc.color = UiUtil.IntToColor("#d23737ff");
            }
            else if(neutral_alliance)
            {
                name_desc.color = UiUtil.IntToColor("#ed9312ff");
            }
            else
            {
                name_desc.color = UiUtil.IntToColor("#ed9312ff");
            }
        }
        else
        {
            name_desc.color = UiUtil.IntToColor("#d9fdffff");
        }
    }

    /// <summary>
    /// Sizes the plate backgrounds to the label. Cities, fortresses and type 20 pad the label width
    /// by 20 and type 19 by 30, so a 140 wide label gives a 160 wide background.
    /// </summary>
    void SetNameBackground(Transform get_obj)
    {
        if (m_map_tile.m_server_type == 1 || m_map_tile.m_server_type == 16 || m_map_tile.m_server_type == 20)
        {
            Transform name_desc = m_ui_container[get_obj]["name_desc"].transform;
            Transform back_sp = m_ui_container[get_obj]["back_sp"].transform;
            Vector2 size = new Vector2(0, m_ui_container[back_sp].tex_size.y);
            size.x = m_ui_container[name_desc].lb_size.x + 20;
            m_ui_container[back_sp].tex_size = size;
        }
        else if (m_map_tile.m_server_type == 19)
        {
            Transform name_desc = m_ui_container[get_obj]["name_desc"].transform;
            Transform back_sp = m_ui_container[get_obj]["back_sp"].transform;
            Vector2 size = new Vector2(0, m_ui_container[back_sp].tex_size.y);
            size.x = m_ui_container[name_desc].lb_size.x + 30;
            m_ui_container[back_sp].tex_size = size;
        }
        else if (m_map_tile.m_server_type == 3 ||
            m_map_tile.m_server_type == 9 ||
            m_map_tile.m_server_type == 4 ||
            m_map_tile.m_server_type == 12 ||
            m_map_tile.m_server_type == 13 ||
            m_map_tile.m_server_type == 15 ||
            m_map_tile.m_server_type == 14 ||
            m_map_tile.m_server_type == 17)
        {
            // Monster plates use the label width but at least 90 (310 for type 13). With a 120
            // wide label: background 154, fill bar 125, and name_root at x -77 except for type 13.
            float level_width = m_map_tile.m_server_type == 13 ? 310 : 90;
            Transform name_desc = m_ui_container[get_obj]["name_desc"].transform;
            Transform back_sp = m_ui_container[get_obj]["back_black_sp"].transform;
            Transform fore_sp = m_ui_container[get_obj]["fore_sp"].transform;
            Transform level_desc = m_ui_container[get_obj]["level_desc"].transform;
            Transform dark_boss_icon = m_ui_container[get_obj]["dark_boss_icon"].transform;
            float level_desc_width = Mathf.Max(m_ui_container[name_desc].lb_size.x, level_width);
            Vector2 size = new Vector2(0, m_ui_container[back_sp].tex_size.y);
            size.x = level_desc_width + 34;
            m_ui_container[back_sp].tex_size = size;
            size = new Vector2(0, m_ui_container[fore_sp].tex_size.y);
            size.x = level_desc_width + 5;
            m_ui_container[fore_sp].tex_size = size;
            m_ui_container[name_desc].transform.localPosition = new Vector3(m_ui_container[fore_sp].transform.localPosition.x,0,0);
            if (m_map_tile.m_server_type != 13)
            {
                m_ui_container[get_obj]["name_root"].transform.localPosition = new Vector3(-(level_desc_width + 34) / 2, 0, 0);
            }

            Transform position_trans = level_desc;

            // The level text and boss icon sit at the background's left edge plus 15: back x - 154
            // / 2 + 15 = back x - 62 in the example above.
            float flag_x = back_sp.localPosition.x - m_ui_container[back_sp].tex_size.x / 2 + 15;

            Vector3 flag_position = new Vector3(flag_x, level_desc.localPosition.y, 0);

            dark_boss_icon.localPosition = flag_position;
            position_trans.localPosition = flag_position;
        }

        // The countdown bar is 27 narrower than the background (154 gives 127) and sits 13 to the
        // right of the background's x.
        if (m_map_tile.m_server_type == 4 ||
            m_map_tile.m_server_type == 3 ||
            m_map_tile.m_server_type == 9 ||
            m_map_tile.m_server_type == 12 ||
            m_map_tile.m_server_type == 13 ||
            m_map_tile.m_server_type == 15 ||
            m_map_tile.m_server_type == 14 ||
            m_map_tile.m_server_type == 17)
        {
            Transform back_sp = m_ui_container[get_obj]["back_black_sp"].transform;
            Transform end_time_sp = m_ui_container[get_obj]["end_time_sp"].transform;
            Transform end_time_desc = m_ui_container[get_obj]["end_time_desc"].transform;

            float back_width = m_ui_container[back_sp].tex_size.x;
            Vector2 size = new Vector2(0, m_ui_container[end_time_sp].tex_size.y);
            size.x = back_width - 27;
            m_ui_container[end_time_sp].tex_size = size;
            end_time_sp.localPosition = new Vector3(back_sp.localPosition.x + 13, end_time_sp.localPosition.y, 0);
            end_time_desc.localPosition = new Vector3(end_time_sp.localPosition.x, end_time_desc.localPosition.y, 0);
        }
    }

    /// <summary>
    /// Conquest flags appear only for server types 2, 4 and 20, and never for belong type 5. Type
    /// 20 also needs the player's own active alliance building and at least one in-progress
    /// teleport assistance action.
    /// </summary>
    void SetConquestFlag()
    {
        ReturnChild(m_ui_container["conquest_root"].transform);
        m_map_ins_obj.m_conquest_flag = null;
        if (m_map_tile.m_belong_type == 5)
        {
            return;
        }
        if(m_map_tile.m_server_type != 2
            && m_map_tile.m_server_type != 4
            && m_map_tile.m_server_type != 20)
        {
            return;
        }

        if(m_map_tile.m_server_type == 20)
        {
            if (!AllianceModel.IsSelfAlliance(m_map_tile.m_alliance_id)
                || !AllianceBuildingModel.AllianceBuildingIsActive(m_map_tile.m_alliance_building_id))
            {
                return;
            }
            List<ActionDetail> list = ActionModel.GetActionDetailList((int)Enum_Action.assistance, (int)Enum_Assistance.teleport);
            if(list.Count <= 0)
            {
                return;
            }
            bool has_in_progress = false;
            foreach(ActionDetail action in list)
            {
                if(action.m_action_status == (int)ACTION_STATUS.INPROGRESS)
                {
                    has_in_progress = true;
                    break;
                }
            }
            if(!has_in_progress)
            {
                return;
            }
        }

        Transform trans = m_ui_container["conquest_root"].transform;
        string asset_name = GetConquestFlag();
        if (!string.IsNullOrEmpty(asset_name))
        {
            GetChild(trans, asset_name,
            delegate(Transform arg1)
            {
                Transform conquest = arg1;
                m_map_ins_obj.m_conquest_flag = conquest.gameObject;
                conquest.localPosition = Vector3.zero;
                SetDepth(m_map_ins_obj.m_conquest_flag);
            });
        }
    }

    /// <summary>
    /// Belong 2 or 4 gives relation_other, 3 or 6 relation_hostility, 1 relation_ally
    /// (relation_self for type 20), and 0 relation_self. Any other value gives no flag.
    /// </summary>
    string GetConquestFlag()
    {
        if(m_map_tile.m_belong_type == 2 || m_map_tile.m_belong_type == 4)
        {
            return "relation_other";
        }
        if(m_map_tile.m_belong_type == 3 || m_map_tile.m_belong_type == 6)
        {
            return "relation_hostility";
        }
        if(m_map_tile.m_belong_type == 1)
        {
            if(m_map_tile.m_server_type == 20)
            {
                return "relation_self";//对于联盟资源队伍是本联盟的色旗
            }
            return "relation_ally";
        }
        if(m_map_tile.m_belong_type == 0)
        {
            return "relation_self";
        }

        return string.Empty;
    }

    /// <summary>
    /// Shows the protection effect while MapModel.IsPeaceTime holds, reusing a matching child or
    /// loading e.g. wild_protected-2-monster. It starts a one-second check that removes the effect
    /// once protection ends.
    /// </summary>
    void SetProtectFlag()
    {
        CancelInvoke("InvokeSetProtectFlag");
        Transform trans = m_ui_container["protect_root"].transform;

        bool has_protect = MapModel.IsPeaceTime(m_map_tile);
        if(m_map_tile.m_tile_id == 1380300)
        {
            Debug.LogError("has_protect = " + has_protect);
        }
        if(has_protect)
        {
            trans.localScale = Vector3.one;
            string asset_name = "wild_protected" + scale_string + monster_string;
            if (m_ui_container[trans][asset_name] == null)
            {
                ReturnChild(trans);
                GetChild(trans, asset_name,
                delegate(Transform arg1)
                {
                    Transform anim = arg1;
                    m_map_ins_obj.m_protect = anim.gameObject;
                    InvokeRepeating("InvokeSetProtectFlag", 1, 1);
                    SetDepth(m_map_ins_obj.m_protect);
                });
            }
            else
            {
                m_ui_container[trans].active = true;
                InvokeRepeating("InvokeSetProtectFlag", 1, 1);
            }
        }
        else
        {
            ReturnChild(trans);
            m_map_ins_obj.m_protect = null;
        }
    }
    /// <summary>
    /// Keeps the effect while the tile's protection end is ahead, a login falls inside an unexpired
    /// maintenance protection window, or a type 16, 19 or 20 building is under construction.
    /// Otherwise it removes the effect, marks the tile stale and asks for map data, and a type 13
    /// tile also gets a forced block list update.
    /// </summary>
    void InvokeSetProtectFlag()
    {
        // Stops ticking once the block's root is inactive.
        if (!m_ui_container.root.selfActive)
        {
            CancelInvoke("InvokeSetProtectFlag");
            return;
        }
        bool play_train_effect = false;
        if(m_map_tile.m_server_type == 16
            || m_map_tile.m_server_type == 20
            || m_map_tile.m_server_type == 19)
        {
            play_train_effect = MapModel.AllianceBuildingInBuilding(m_map_tile);
        }
        int server_id = MapModel.GetMapSvrId();
        SvrMaintainTime maintain_info = MaintainModel.GetSvrMaintainTime(server_id);
        // True when the last login is set, lies between the maintenance protect begin and the
        // maintenance end, and maintenance protection has not yet expired.
        bool more_ten_mins =
        m_map_tile.m_last_login_time > 0
        && m_map_tile.m_last_login_time >= maintain_info.m_protect_begin_time
        && m_map_tile.m_last_login_time <= maintain_info.m_maintain_end_time
        && !(maintain_info.m_protect_end_time < TimerManager.GameTime());

        bool has_protect = m_map_tile.m_protect_end_time >= TimerManager.GameTime() || more_ten_mins || play_train_effect;
        if (has_protect)
        {
            m_ui_container["protect_root"].selfActive = true;
        }
        else
        {
            m_map_ins_obj.m_protect = null;
            ReturnChild(m_ui_container["protect_root"].transform);
            MapModel.Fresh(m_map_tile.m_tile_id);
            Hashtable func_ht = new Hashtable();
            MsgManager.Broadcast("system:action_logic_get_map", func_ht);
            if (m_map_tile.m_server_type == 13)
            {
                List<int> coord_list = new List<int>();
                coord_list.Add(m_map_tile.m_tile_id);
                Hashtable ht = new Hashtable();
                ht.Add("cid_list", coord_list);
                ht.Add("force_update", true);
                MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_update_block_list"), ht);
            }
        }
    }

    /// <summary>
    /// War smoke shows while MapModel.IsStatusFit holds for 128 and the smoke end time is ahead. A
    /// one-second tick removes it afterwards.
    /// </summary>
    void SetCitySmoking()
    {
        CancelInvoke("InvokeSetSmoking");
        Transform trans = m_ui_container["smoking_root"].transform;
        m_map_ins_obj.m_smoking = null;
        long end_time = m_map_tile.m_war_smoke_end_time - TimerManager.GameTime();
        if (MapModel.IsStatusFit(m_map_tile, 128) && end_time > 0)
        {
            string asset_name = "Worldmap-city_smoke" + scale_string;
            if (m_ui_container[trans][asset_name] == null)
            {
                ReturnChild(trans);
                GetChild(trans, asset_name,
                delegate(Transform arg1)
                {
                    Transform smoking = arg1;
                    m_map_ins_obj.m_smoking = smoking.gameObject;
                    InvokeRepeating("InvokeSetSmoking", 1, 1);
                    SetDepth(m_map_ins_obj.m_smoking);
                });
            }
            else
            {
                // The reuse branch records smoking_root itself rather than the effect child, so
                // SetDepth sets the layer on the root.
                m_map_ins_obj.m_smoking = m_ui_container[trans].gameObject;
                m_ui_container[trans].active = true;
                SetDepth(m_map_ins_obj.m_smoking);
                InvokeRepeating("InvokeSetSmoking", 1, 1);
            }
        }
        else
        {
            ReturnChild(trans);
            m_map_ins_obj.m_smoking = null;
        }
    }

    /// <summary>
    /// Keeps smoking_root visible while the condition from SetCitySmoking holds; once it fails, the
    /// smoke is returned and the tick stops.
    /// </summary>
    void InvokeSetSmoking()
    {
        if (!m_ui_container.root.selfActive)
        {
            CancelInvoke("InvokeSetSmoking");
            return;
        }
        long end_time = m_map_tile.m_war_smoke_end_time - TimerManager.GameTime();
        if (MapModel.IsStatusFit(m_map_tile, 128) && end_time > 0)
        {
            if (!m_ui_container["smoking_root"].selfActive)
            {
                m_ui_container["smoking_root"].selfActive = true;
            }
        }
        else
        {
            m_map_ins_obj.m_smoking = null;
            ReturnChild(m_ui_container["smoking_root"].transform);
            CancelInvoke("InvokeSetSmoking");
        }
    }

    /// <summary>
    /// Same scheme as the smoke, using IsStatusFit with 256 and the fire end time.
    /// </summary>
    void SetCityFire()
    {
        CancelInvoke("InvokeSetFire");
        Transform trans = m_ui_container["fire_root"].transform;
        long end_time = m_map_tile.m_war_fire_end_time - TimerManager.GameTime();
        if (MapModel.IsStatusFit(m_map_tile, 256) && end_time > 0)
        {
            string asset_name = "Worldmap-city_fire" + scale_string;

            if (m_ui_container[trans][asset_name] == null)
            {
                ReturnChild(trans);
                GetChild(trans, asset_name,
                delegate(Transform arg1)
                {
                    Transform fire = arg1;
                    m_map_ins_obj.m_fire = fire.gameObject;
                    InvokeRepeating("InvokeSetFire", 1, 1);
                    SetDepth(m_map_ins_obj.m_fire);
                });
            }
            else
            {
                m_map_ins_obj.m_fire = m_ui_container[trans].gameObject;
                m_ui_container[trans].active = true;
                SetDepth(m_map_ins_obj.m_fire);
                InvokeRepeating("InvokeSetFire", 1, 1);
            }
        }
        else
        {
            ReturnChild(trans);
            m_map_ins_obj.m_fire = null;
        }
    }

    void InvokeSetFire()
    {
        if (!m_ui_container.root.selfActive)
        {
            CancelInvoke("InvokeSetFire");
            return;
        }

        long end_time = m_map_tile.m_war_fire_end_time - TimerManager.GameTime();
        if (MapModel.IsStatusFit(m_map_tile, 256) && end_time > 0)
        {
            if (!m_ui_container["fire_root"].selfActive)
            {
                m_ui_container["fire_root"].selfActive = true;
            }
        }
        else
        {
            m_map_ins_obj.m_fire = null;
            ReturnChild(m_ui_container["fire_root"].transform);
            CancelInvoke("InvokeSetFire");
        }
    }

    /// <summary>
    /// Event fire shows only when the tile asks for it, the map is in the Kvk kingdom list or a
    /// super server Kvk event runs, and the user shows Kvk events. A value of 1 picks
    /// worldmap_fire, and any other nonzero value picks worldmap_fire_2.
    /// </summary>
    void SetEventAnim()
    {
        Transform trans = m_ui_container["event_anim_root"].transform;
        if (m_map_tile.m_need_show_fire != 0)
        {
            List<int> list = ThemeEventModel.GetKvkKindomIdList();
            bool is_kvk_fight = list.Contains(MapModel.GetMapSvrId()) || (SuperManorModel.IsMapSuperServer() && SuperManorModel.IsSuperServer() && ThemeEventModel.HasSKvkEvent());

            if (is_kvk_fight && UserData.ShowKvkEvent)
            {
                string asset_name = string.Empty;
                if (m_map_tile.m_need_show_fire == 1)
                {
                    asset_name = "worldmap_fire";
                }
                else
                {
                    asset_name = "worldmap_fire_2";
                }
                if (m_ui_container[trans][asset_name] == null)
                {
                    ReturnChild(trans);
                    GetChild(trans, asset_name,
                    delegate(Transform arg1)
                    {
                        Transform fire = arg1;
                        m_map_ins_obj.m_event_anim = fire.gameObject;
                        SetDepth(m_map_ins_obj.m_event_anim);
                    });
                }
                else
                {
                    m_map_ins_obj.m_event_anim = m_ui_container[trans].gameObject;
                    m_ui_container[trans].active = true;
                    SetDepth(m_map_ins_obj.m_event_anim);
                }
            }
            else
            {
                ReturnChild(trans);
                m_map_ins_obj.m_event_anim = null;
            }
        }
        else
        {
            ReturnChild(trans);
            m_map_ins_obj.m_event_anim = null;
        }
    }

    /// <summary>
    /// Ticks the plate countdown. It stops when the block or plate is gone or the plate has no
    /// end_time_desc. When the remaining time goes negative, it requests fresh tile data once and
    /// stops.
    /// </summary>
    void InvokeUpdateEndTime()
    {
        if (!m_ui_container.root.selfActive
            || m_map_ins_obj.m_city_name == null
            || m_ui_container[m_map_ins_obj.m_city_name.transform]["end_time_desc"] == null)
        {
            CancelInvoke("InvokeUpdateEndTime");
            return;
        }

        if (m_map_tile.m_server_type == 3 ||
            m_map_tile.m_server_type == 9 ||
            m_map_tile.m_server_type == 4 ||
            m_map_tile.m_server_type == 12 ||
            m_map_tile.m_server_type == 13 ||
            m_map_tile.m_server_type == 15 ||
            m_map_tile.m_server_type == 14 ||
            m_map_tile.m_server_type == 17 ||
            m_map_tile.m_server_type == 20)
        {
            long end_time = m_map_tile.m_tile_end_time;
            if (m_map_tile.m_server_type == 13)
            {
                end_time = m_map_tile.m_protect_end_time;
            }
            long time = end_time - TimerManager.GameTime();

            if (m_map_ins_obj.m_city_name != null)
            {
                m_ui_container[m_map_ins_obj.m_city_name.transform]["end_time_desc"].text = Util.SecToDHMS((int)time);
            }

            if (time < 0)
            {
                RequestGetMapTile();
                CancelInvoke("InvokeUpdateEndTime");
            }
        }
        else
        {
            CancelInvoke("InvokeUpdateEndTime");
        }
    }

    /// <summary>
    /// Marks the tile stale in MapModel and broadcasts the system get-map action with no data.
    /// </summary>
    void RequestGetMapTile()
    {
        MapModel.Fresh(m_map_tile.m_tile_id);
        MsgManager.Broadcast(MsgHelper.Action("system", "action_logic_get_map"), null);
    }

    /// <summary>
    /// Empties select_root. If this tile is the shared selection, it also empties the marker root
    /// of the previous holder, then takes over as holder and loads wild-selected plus the scale
    /// suffix as a particle asset.
    /// </summary>
    void SetSelectFlag()
    {
        GameObject trans = m_ui_container["select_root"].gameObject;
        ReturnChild(trans.transform);
        if (m_last_select_coord == m_map_tile.m_tile_id)
        {
            if (m_last_select_obj != null)
            {
                ReturnChild(m_last_select_obj.transform);
            }

            m_last_select_obj = trans;
            if (m_ui_container[m_last_select_obj]["wild-selected" + scale_string] == null)
            {
                string asset_name = "wild-selected" + scale_string;
                GetChild(trans.transform, asset_name,
                    delegate(Transform arg1)
                    {
                        Transform anim = arg1;
                        m_map_ins_obj.m_selected = anim.gameObject;
                        SetDepth(m_map_ins_obj.m_selected);
                    }, true, true);
            }
            else
            {
                m_ui_container[trans].selfActive = true;
            }
        }
        else
        {
            m_map_ins_obj.m_selected = null;
        }
    }

    /// <summary>
    /// Level badges named level-N, e.g. level-7, for server types 2, 5 and 6, placed at (-16, -14).
    /// </summary>
    void SetLevelSp()
    {
        ReturnChild(m_ui_container["level_root"].transform);
        m_map_ins_obj.m_level_obj = null;
        if (m_map_tile.m_server_type == 2
            || m_map_tile.m_server_type == 5
            || m_map_tile.m_server_type == 6)
        {
            string asset_name = "level-" + m_map_tile.m_tile_level;
            GetChild(m_ui_container["level_root"].transform, asset_name,
            delegate(Transform arg1)
            {
                Transform level = arg1;
                m_map_ins_obj.m_level_obj = level.gameObject;
                level.localPosition = new Vector3(-16f, -14f, 0);
                SetDepth(m_map_ins_obj.m_level_obj);
            });
        }
    }

    /// <summary>
    /// Heart type 2 tiles cannot be clicked; others scale the node box by block size. The monster
    /// box is clickable only for types 3, 9 and 14. The node box moves to z -1500 for types 1, 8,
    /// 11, 16 and 18 and for any block larger than one tile, and stays at zero otherwise.
    /// </summary>
    void SetClickable()
    {
        if (m_map_tile.m_city_heart_type == 2)
        {
            m_ui_container["click_root"]["box_node"].clickable = false;
        }
        else
        {
            m_ui_container["click_root"]["box_node"].transform.localScale = Vector3.one * m_scale_value;
            m_ui_container["click_root"]["box_node"].clickable = true;
        }

        if(m_map_tile.m_server_type == 3
            || m_map_tile.m_server_type == 9
            || m_map_tile.m_server_type == 14)
        {
            if(m_map_tile.m_city_heart_type != 2)
            {
                m_ui_container["click_root"]["box_monster"].clickable = true;
            }
            else
            {
                m_ui_container["click_root"]["box_monster"].clickable = false;
            }
        }
        else
        {
            m_ui_container["click_root"]["box_monster"].clickable = false;
        }

        if (m_map_tile.m_server_type == 1
            || m_map_tile.m_server_type == 11
            || m_map_tile.m_server_type == 8
            || m_map_tile.m_server_type == 16
            || m_map_tile.m_server_type == 18)
        {
            m_ui_container["click_root"]["box_node"].transform.localPosition = new Vector3(0, 0, -1500);
        }
        else if (m_scale_value > 1)
        {
            m_ui_container["click_root"]["box_node"].transform.localPosition = new Vector3(0, 0, -1500);
        }
        else
        {
            m_ui_container["click_root"]["box_node"].transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Sorts one object, matched by reference among m_map_ins_obj's fields, and/or the animation
    /// list. With depth 215: main asset 215 (226 for types 8, 11 and 13), under asset 214, level
    /// badge 225, conquest flag 226, bubble 315 with its sprites from 316 on layer 5, name 225 on
    /// layer 4, and selection 229.
    /// </summary>
    void SetDepth(GameObject obj = null, List<GameObject> obj_list = null)
    {
        int depth = m_depth;
        if (obj == null)
        {
        }
        else if (m_map_ins_obj.m_main_asset == obj)
        {
            if (m_map_tile.m_server_type == 8
                && m_map_tile.m_server_id == Const.SUPER_THRONE_SVR_ID)
            {
                m_ui_container[m_map_ins_obj.m_main_asset].sortingLayerID = 1;
                m_ui_container[m_map_ins_obj.m_main_asset].sortingOrder = depth + 11;
            }
            else if (m_map_tile.m_server_type == 11
                || m_map_tile.m_server_type == 8
                || m_map_tile.m_server_type == 13)
            {
                m_ui_container[m_map_ins_obj.m_main_asset].sortingLayerID = 0;
                m_ui_container[m_map_ins_obj.m_main_asset].sortingOrder = depth + 11;
            }
            else
            {
                m_ui_container[m_map_ins_obj.m_main_asset].sortingOrder = depth;
            }
        }
        else if (m_map_ins_obj.m_outside_main_asset == obj)
        {
            m_ui_container[m_map_ins_obj.m_outside_main_asset].sortingOrder = depth;
        }
        else if (m_map_ins_obj.m_city_under == obj)
        {
            m_ui_container[m_map_ins_obj.m_city_under].sortingOrder = depth - 1;
        }
        else if (m_map_ins_obj.m_middle_main_asset == obj)
        {
            // 215 + 5 - 20 - 100 gives 100, far below the tile's other layers.
            m_ui_container[m_map_ins_obj.m_middle_main_asset].sortingOrder = depth + 5 - y_depth_weight - 100;
        }
        else if (m_map_ins_obj.m_level_obj == obj)
        {
            m_ui_container[m_map_ins_obj.m_level_obj].sortingOrder = depth + 10;
        }
        else if (m_map_ins_obj.m_alliance_flag == obj)
        {
            m_ui_container[m_map_ins_obj.m_alliance_flag].sortingOrder = depth + 9;
        }
        else if (m_map_ins_obj.m_conquest_flag == obj)
        {
            m_ui_container[m_map_ins_obj.m_conquest_flag].sortingOrder = depth + 11;
        }
        else if (m_map_ins_obj.m_protect == obj)
        {
            if (m_map_tile.m_server_type == 8
                || m_map_tile.m_server_type == 13)
            {
                m_ui_container[m_map_ins_obj.m_protect].sortingLayerID = 2;
                m_ui_container[m_map_ins_obj.m_protect].sortingOrder = depth + 15;
            }
            else
            {
                m_ui_container[m_map_ins_obj.m_protect].sortingLayerID = 0;
                m_ui_container[m_map_ins_obj.m_protect].sortingOrder = depth + 5;
            }
            
        }
        else if (m_map_ins_obj.m_smoking == obj)
        {
            m_ui_container[m_map_ins_obj.m_smoking].sortingLayerID = 2;
        }
        else if (m_map_ins_obj.m_fire == obj)
        {
            m_ui_container[m_map_ins_obj.m_fire].sortingLayerID = 2;
        }
        else if (m_map_ins_obj.m_event_anim == obj)
        {
            m_ui_container[m_map_ins_obj.m_event_anim].sortingLayerID = 2;
        }
        else if (m_map_ins_obj.m_extra_bubble == obj)
        {
            int extra_bubble_sorting_order = depth + 100;
            m_ui_container[m_map_ins_obj.m_extra_bubble].sortingOrder = extra_bubble_sorting_order;
            var trans_renders = m_ui_container[m_map_ins_obj.m_extra_bubble].transform.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < trans_renders.Length; i++)
            {
                trans_renders[i].sortingOrder = extra_bubble_sorting_order + i + 1;
            }
            m_ui_container[m_map_ins_obj.m_extra_bubble].sortingLayerID = 5;
        }
        else if (m_map_ins_obj.m_city_name == obj)
        {
            m_ui_container[m_map_ins_obj.m_city_name].sortingLayerID = 4;
            m_ui_container[m_map_ins_obj.m_city_name].sortingOrder = depth + 10;
        }
        else if (m_map_ins_obj.m_in_building_anim == obj)
        {
            m_ui_container[m_map_ins_obj.m_in_building_anim].sortingOrder = depth + 2;
            m_ui_container[m_map_ins_obj.m_in_building_anim]["root"].sortingOrder = depth + 3;
            m_ui_container[m_map_ins_obj.m_in_building_anim]["100-1"].sortingOrder = depth + 1;
            m_ui_container[m_map_ins_obj.m_in_building_anim]["100-2"].sortingOrder = depth - 1;
        }
        else if (m_map_ins_obj.m_selected == obj)
        {
            m_ui_container[m_map_ins_obj.m_selected].sortingOrder = depth - 5 + y_depth_weight - 1;
        }

        // Animations sit just above the main asset at depth + index + 1, or depth + index + 12 for
        // types 8, 11 and 13. With depth 215 the first one is 216 or 227. Super throne manors also
        // move them to layer 1.
        if (obj_list == null)
        {
        }
        else if (m_map_ins_obj.m_animation_list == obj_list)
        {
            if (m_map_tile.m_server_type == 8
                && m_map_tile.m_server_id == Const.SUPER_THRONE_SVR_ID)
            {
                for (int i = 0; i < m_map_ins_obj.m_animation_list.Count; i++)
                {
                    if (m_map_ins_obj.m_animation_list[i] != null)
                    {
                        m_ui_container[m_map_ins_obj.m_animation_list[i]].sortingOrder = depth + i + 12;
                        m_ui_container[m_map_ins_obj.m_animation_list[i]].sortingLayerID = 1;
                    }
                }
            }
            else if (m_map_tile.m_server_type == 11
                || m_map_tile.m_server_type == 8
                || m_map_tile.m_server_type == 13)
            {
                for (int i = 0; i < m_map_ins_obj.m_animation_list.Count; i++)
                {
                    if (m_map_ins_obj.m_animation_list[i] != null)
                    {
                        m_ui_container[m_map_ins_obj.m_animation_list[i]].sortingOrder = depth + i + 12;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_map_ins_obj.m_animation_list.Count; i++)
                {
                    if (m_map_ins_obj.m_animation_list[i] != null)
                    {
                        m_ui_container[m_map_ins_obj.m_animation_list[i]].sortingOrder = depth + i + 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts the coordinate with CityModel.CoordToId and stores it as the shared selection
    /// before any block draws it.
    /// </summary>
    public static void SelectLocalPos(Coord coord)
    {
        m_select_cur_pos = true;
        m_last_select_coord = CityModel.CoordToId(coord);
    }

    /// <summary>
    /// Depth comes from the coordinate. Tile id 2500600 with city heart type 1 adds 25 per unit of
    /// block size, so size 3 adds 75.
    /// </summary>
    void UpdateDepthAndPosition()
    {
        m_depth = m_map_tile.m_tile_coord.m_y * y_depth_weight + m_map_tile.m_tile_coord.m_x * x_depth_weight;

        if(m_map_tile.m_tile_id == 2500600)
        {
            if(m_map_tile.m_city_heart_type == 1)
            {
                m_depth += 25 * m_map_tile.m_block_size;
            }
        }
    }

    /// <summary>
    /// Empties a root by taking child 0 until none remain. Pooled names go back to WorldMapCamera's
    /// pool, and all others are destroyed at once. PrefabCtrl.StopLoadPrefab is then called for the
    /// root.
    /// </summary>
    void ReturnChild(Transform parent)
    {
        while (parent.childCount > 0)
        {
            Transform child = parent.GetChild(0);
            // The loop ends only because each branch takes the child out of the parent;
            // DestroyImmediate does so at once.
            if (WorldMapCamera.m_gameobject_pool.Check(child.name))
            {
                WorldMapCamera.m_gameobject_pool.Return(child, !IsTransNeedDeactive(child));
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(child.gameObject);
            }
        }
        PrefabCtrl.StopLoadPrefab(parent);
    }

    /// <summary>
    /// Like GetChild but for animation prefabs under m_ani_path, with no theme or warning. A
    /// downloaded prefab is first added to the pool and then taken back out, so both paths hand the
    /// callback a pool instance.
    /// </summary>
    void GetAniChild(Transform trans_parent, string asset_name, Callback<Transform> callback, bool is_particle = false)
    {
        if (WorldMapCamera.m_gameobject_pool.Check(asset_name))
        {
            Transform ani = WorldMapCamera.m_gameobject_pool.Get(asset_name);
            if (callback != null)
            {
                ani.parent = trans_parent;
                ani.localPosition = Vector3.zero;
                ani.localScale = Vector3.one;
                callback(ani);
            }
        }
        else
        {
            PrefabCtrl.DownloadPrefab(trans_parent, m_ani_path + asset_name,
                delegate(GameObject obj)
                {
                    if (obj != null)
                    {
                        WorldMapCamera.m_gameobject_pool.Add(obj);
                        Transform ani = WorldMapCamera.m_gameobject_pool.Get(asset_name);
                        if (is_particle)
                        {
                            Util.AdaptParticles(ani);
                        }
                        if (callback != null)
                        {
                            ani.parent = trans_parent;
                            ani.localPosition = Vector3.zero;
                            ani.localScale = Vector3.one;
                            m_ui_container[ani].sortingLayerID = 0;
                            callback(ani);
                        }
                    }
                });
        }
    }

    /// <summary>
    /// Fetches a named prefab under trans_parent and gives it to the callback at zero local
    /// position and unit scale. Theme assets get the theme prefix and path. When the pool lacks the
    /// name, DownloadPrefab runs; a null result runs no callback and logs Not Exist only when
    /// warning is true.
    /// </summary>
    void GetChild(Transform trans_parent, string asset_name, Callback<Transform> callback, bool warning = true, bool is_particle = false,bool is_theme_asset = false)
    {
        if (is_theme_asset)
        {
            asset_name = GetThemeAssetName(asset_name);
        }

        if (WorldMapCamera.m_gameobject_pool.Check(asset_name))
        {
            Transform trans = WorldMapCamera.m_gameobject_pool.Get(asset_name);
            if (callback != null)
            {
                trans.parent = trans_parent;
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
                callback(trans);
            }
        }
        else
        {
            string asset_path = is_theme_asset ? m_map_theme_path : m_asset_path;
            PrefabCtrl.DownloadPrefab(trans_parent, asset_path + asset_name,
                delegate(GameObject obj)
                {
                    if (obj != null)
                    {
                        WorldMapCamera.m_gameobject_pool.Add(obj);
                        Transform trans = WorldMapCamera.m_gameobject_pool.Get(asset_name);
                        if (is_particle)
                        {
                            Util.AdaptParticles(trans);
                        }
                        if (callback != null)
                        {
                            trans.parent = trans_parent;
                            trans.localPosition = Vector3.zero;
                            trans.localScale = Vector3.one;
                            m_ui_container[trans].sortingLayerID = 0;
                            callback(trans);
                        }
                    }
                    else if (warning)
                    {
                        Debug.LogError("Not Exist:" + asset_path + asset_name);
                    }
                });
        }
    }

    /// <summary>
    /// Static, so one theme path serves every block.
    /// </summary>
    public static void SetThemeAssetPath(string path)
    {
        m_map_theme_path = path;
    }

    /// <summary>
    /// Prefixes the server theme: theme t and city-under-2 give t-city-under-2. An empty theme
    /// leaves the name unchanged.
    /// </summary>
    string GetThemeAssetName(string asset_name)
    {
        if(!string.IsNullOrEmpty(m_theme))
        {
            asset_name = m_theme + "-" + asset_name;
        }
        return asset_name;
    }

    /// <summary>
    /// True when the name contains any entry of deactive_item_name, e.g. a name that includes
    /// 13-530-1.
    /// </summary>
    bool IsTransNeedDeactive(Transform trans)
    {
        bool flag = false;
        for(int i = 0; i < deactive_item_name.Count; ++i)
        {
            if(trans.name.Contains(deactive_item_name[i]))
            {
                flag = true;
                break;
            }
        }
        return flag;
    }
};
