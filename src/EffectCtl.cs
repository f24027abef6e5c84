/*
 * Drives screen effects: collect animations, touch effects, and an alert animation for incoming
 * attacks or running alliance war events. Init subscribes this controller to attack-warning
 * updates, to three event updates and to the cloud closing after a scene change. Each action adds
 * its result to the parameter table and calls RenderView. A scene change broadcasts the attack
 * warning again, and its handler counts hostile marches and rallies from the watch tower list to
 * decide show_anim. Update compares press and release positions to tell taps from drags.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 特效控制器
/// </summary>
public class EffectCtl : WindowBaseCtl
{
    /// <summary>
    /// Registers the message listeners that map these event names to this controller's actions.
    /// </summary>
    public static void Init()
    {
        // 注册警报状态
        MsgManager.AddListener("system:action_attack_warning_update", MsgHelper.Action("Effect", "action_attack_warning_update"), true);
        // 注册三种联盟战注册状态
        MsgManager.AddListener("data:kvk_event_update", MsgHelper.Action("Effect", "action_kvk_event_going"), true);
        // This and the next update reuse the kvk handler, which only checks the kvk and skvk
        // events.
        MsgManager.AddListener("data:skvk_event_update", MsgHelper.Action("Effect", "action_kvk_event_going"), true);
        MsgManager.AddListener("data:ava_event_update", MsgHelper.Action("Effect", "action_kvk_event_going"), true);
        // 进入自由地图监听
        MsgManager.AddListener(MsgHelper.Action("Cloud", "action_close"), MsgHelper.Action("Effect", "action_changed_scene_end"), true);
    }

    public EffectCtl()
        : base()
    {
        
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield break;
    }

    public IEnumerator action_collect_effect(Hashtable hash_param)
    {
        // Does nothing unless the collect_effect_parma key is present, spelled exactly as written.
        if (hash_param.ContainsKey("collect_effect_parma"))
        {
            CollectEffectParam param = (CollectEffectParam)hash_param["collect_effect_parma"];
            List<CollectEffectBrief> list = EffectModel.GetCollectEffectBriefList(param);
            AddParam(hash_param, "collect_effect_brief_list", list);
            // Any value under play_sound is replaced by true before rendering.
            if (hash_param.ContainsKey("play_sound"))
            {
                AddParam(hash_param, "play_sound", true);
            }
            RenderView(hash_param);
            yield break;
        }

        yield break;
    }

    public IEnumerator action_collect_reward_list_effect(Hashtable hash_param)
    {
        if (hash_param.ContainsKey("collect_effect_parma"))
        {
            CollectEffectParam param = (CollectEffectParam)hash_param["collect_effect_parma"];
            // Same flow as action_collect_effect, but the brief list is built with the
            // position-list variant.
            List<CollectEffectBrief> list = EffectModel.GetCollectEffectBriefListWithPosList(param);
            AddParam(hash_param, "collect_effect_brief_list", list);
            if (hash_param.ContainsKey("play_sound"))
            {
                AddParam(hash_param, "play_sound", true);
            }
            RenderView(hash_param);
            yield break;
        }
        yield break;
    }

    public IEnumerator action_lucky_bag_collect_effect(Hashtable hash_param)
    {
        // Sets is_goblin to true when the key is present, then follows the collect path.
        if (hash_param.ContainsKey("is_goblin"))
        {
            AddParam(hash_param, "is_goblin", true);
        }
        if (hash_param.ContainsKey("collect_effect_parma"))
        {
            CollectEffectParam param = (CollectEffectParam)hash_param["collect_effect_parma"];
            List<CollectEffectBrief> list = EffectModel.GetCollectEffectBriefList(param);
            AddParam(hash_param, "collect_effect_brief_list", list);
            if (hash_param.ContainsKey("play_sound"))
            {
                AddParam(hash_param, "play_sound", true);
            }
            RenderView(hash_param);
            yield break;
        }

        yield break;
    }

    public IEnumerator action_touch_effect(Hashtable hash_param)
    {
        if (hash_param.ContainsKey("touch_pos"))
        {
            // Adds touch_pos again through AddParam for the view; without the key nothing is
            // rendered.
            AddParam(hash_param, "touch_pos", hash_param["touch_pos"]);
            RenderView(hash_param);
        }
        yield break;
    }

    public IEnumerator action_age_effect(Hashtable hash_param)
    {
        int next_age = EffectModel.GetNextAge();
        // next_age is added to the table, but RenderView is not called here.
        AddParam(hash_param, "next_age", next_age);
        yield break;
    }
    //进城了飘云彩
    IEnumerator action_changed_scene_end(Hashtable map)
    {
        // scene_type is 0 only in FreeMap and 1 in every other scene.
        int scene_type = 1;
        string cur_scene = SceneManager.GetCurScene();
        if (cur_scene == "FreeMap")
        {
            scene_type = 0;
        }
        Hashtable hash = new Hashtable();
        hash.Add("scene_type", scene_type);
        // Sends scene_type with a system attack-warning update so the warning state is worked out
        // again after the scene change.
        MsgManager.Broadcast(MsgHelper.Action("system", "action_attack_warning_update"), hash);

        yield break;
    }
    //GENERAL_ATTACK、RALLY_ATTACK、ATTACK_MANOR、ATTACK_SUPER_MANOR、ATTACK_CAPITAL、ATTACK_IRON_THRNOE、GARRISON_BUILDING
    IEnumerator action_attack_warning_update(Hashtable map)
    {
        bool show_anim = false;
        List<ActionDetail> unfriendly_list = WatchTowerModel.GetUnfriendlyList();
        bool flg = ConfigUtil.GetBoolField(ConfigType.ATTACK_ANIMATION);
        string cur_scene = SceneManager.GetCurScene();
        bool model_king = false;
        bool build_defender = false;
        bool iron_defender = false;
        bool capital_defender = false;

        // Only FreeMap and WorldMap can show the alert. Elsewhere show_anim stays false, and the
        // view is still rendered with it.
        if (cur_scene == "FreeMap" || cur_scene == "WorldMap")
        {
            // Also needs a watch tower above level 0 and at least one unfriendly action.
            if (BuildingModel.GetMaxLevel((int)BUILDING_ID.WATCH_TOWER) > 0 && unfriendly_list.Count > 0)
            {
                int enemy_count = 0;
                int rally_count = 0;
                foreach (ActionDetail action in unfriendly_list)
                {
                    // Each targeted type counts only when the player holds the target: king of the
                    // manor, the super king, occupier of the iron throne or capital, owner of the
                    // alliance building, or fortress king.
                    if (action.m_action_type == (int)ActionType.ATTACK_MANOR)
                    {
                        model_king = ManorModel.IsKing(UserData.GetUserId(), action.m_target_sid);
                        if (model_king)
                        {
                            enemy_count += 1;
                        }
                    }
                    if (action.m_action_type == (int)ActionType.ATTACK_SUPER_MANOR && SuperManorModel.IsSuperKing())
                    {
                        enemy_count += 1;
                    }
                    if (action.m_action_type == (int)ActionType.ATTACK_IRON_THRNOE)
                    {
                        iron_defender = IronThroneModel.IsIronThroneOccupier(Util.CoordToInt(action.m_target_crood));
                        if (iron_defender)
                        {
                            enemy_count += 1;
                        }
                    }
                    if (action.m_action_type == (int)ActionType.ATTACK_CAPITAL)
                    {
                        capital_defender = CapitalModel.IsCapitalOccupier(Util.CoordToInt(action.m_target_crood), action.m_target_sid);
                        if (capital_defender)
                        {
                            enemy_count += 1;
                        }
                    }
                    if (action.m_action_type == (int)ActionType.ALLIANCE_BUILD_ACT)
                    {
                        int user_id = AllianceBuildingModel.GetBuildUserIdByPos(Util.CoordToInt(action.m_target_crood));
                        bool is_self = UserData.IsSelf(user_id);
                        if (is_self)
                        {
                            enemy_count += 1;
                        }
                    }
                    if (action.m_action_type == (int)ActionType.ATTACK_BARRACKS)
                    {
                        bool is_user_fortress = FortressModel.IsFortressKing(action.m_target_sid, Util.CoordToInt(action.m_target_crood));
                        if (is_user_fortress)
                        {
                            enemy_count += 1;
                        }
                    }
                    // A general attack always counts as an enemy. The rally types are counted
                    // separately and gated by their own setting.
                    if (action.m_action_type == (int)ActionType.GENERAL_ATTACK)
                    {
                        enemy_count += 1;
                    }
                    else if (action.m_action_type == (int)ActionType.RALLY_ATTACK ||//集结
                        action.m_action_type == (int)ActionType.ATTACK_MANOR_RALLY || //领地集结
                        action.m_action_type == (int)ActionType.ATTACK_SUPER_MANOR_RALLY ||//超级 领地集结
                        action.m_action_type == (int)ActionType.ALLIANCE_BUILD_RALLY_ACT || //联盟建筑集结
                        action.m_action_type == (int)ActionType.NPC_BARRACKS_ATTACK_RALLY ||//npc兵营集结
                        action.m_action_type == (int)ActionType.ATTACK_IRON_THRNOE_RALLY || // 铁王座集结
                        action.m_action_type == (int)ActionType.ATTACK_CAPITAL_RALLY ||   // 首都集结
                        action.m_action_type == (int)ActionType.MONSTER_RALLY)
                    {
                        rally_count += 1;
                    }
                }
                bool rally_attack_animation = ConfigUtil.GetBoolField(ConfigType.RALLY_WAR_ANIMATION);
                // Example: one GENERAL_ATTACK and one RALLY_ATTACK, with the attack animation off
                // and the rally animation on, give enemy_count 1 and rally_count 1. show_anim is
                // then true through the rally term.
                show_anim = (enemy_count > 0 && flg) || (rally_attack_animation && rally_count > 0);
            }
        }

        AddParam(map, "show_anim", show_anim);
        RenderView(map);
        yield break;
    }
    //如果其中一个事件正在进行中。就飘红
    IEnumerator action_kvk_event_going(Hashtable map)
    {
        // Waits one frame before checking. The ava update also arrives here, but only the kvk and
        // skvk checks set the flag.
        yield return new WaitForEndOfFrame();
        bool show_anim = false;
        if (ThemeEventModel.HasKvkEvent() || ThemeEventModel.HasSKvkEvent())
        {

            show_anim = true;

        }
        // The flag is fixed before this loop; rendering then waits frame by frame until login data
        // is loaded.
        while (!DataManager.LoginOver)
        {
            yield return new WaitForEndOfFrame();
        }
        AddParam(map, "show_anim", show_anim);
        RenderView(map);
        yield break;
    }

    private Vector3 m_button_down_pos;
    private bool m_is_touch_move;
    /// <summary>
    /// Screen distance under which a press and its release count as one tap.
    /// </summary>
    private float touchClickThreshold = 40f;

    private void PlayTouchEffect(Vector3 pos)
    {
    }
    /// <summary>
    /// Returns false for a tap. A press at (100, 100) and a release at (120, 130) are about 36.1
    /// apart, which is under 40.
    /// </summary>
    private bool CheckIsMoved(Vector3 prePos, Vector3 pos)
    {
        float dis = (prePos - pos).magnitude;
        if (dis < touchClickThreshold)
        {
            //假的点击
            return false;
        }
        return true;
    }

    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Only single-finger touches are tracked; with two or more fingers nothing is
            // recorded.
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Began)
                {
                    m_button_down_pos = touch.position;
                }


                // Began and Ended come in different frames, so the release is compared with the
                // position stored at an earlier press.
                if (touch.phase == TouchPhase.Ended)
                {
                    Vector3 pos = touch.position;
                    bool isTouch = CheckIsMoved(m_button_down_pos, pos);
                    if (!isTouch)
                    {
                        PlayTouchEffect(pos);
                    }
                }
            }
        }
        else
        {
            // Other platforms use the left mouse button the same way, press and then release.
            if (Input.GetMouseButtonDown(0))
            {
                m_button_down_pos = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                Vector3 pos = Input.mousePosition;
                bool isTouch = CheckIsMoved(m_button_down_pos, pos);
                if (!isTouch)
                {
                    PlayTouchEffect(pos);
                }
            }
        }

    }

}
