/*
 * Draws one march on the world map: a scrolling footprint trail from a start point to an end
 * point, the marching troop, hero and dragon models moving along the road, a coloured circle, and,
 * in the attack status, the troop and dragon fight effects on the target tile. SetMapArrow is the
 * entry point and rebuilds the visuals only when IsActionChange finds the action differs from
 * m_last_action, which it then stores. Most child models come from the shared WorldMapCamera pool
 * through GetChild and go back through ReturnChild, so each rebuild first returns what the
 * previous one created. Coroutines poll ActionModel, then MapModel, to follow the action's status
 * and end time. Update scrolls the footprint textures, and OnDisable returns all children and
 * resets state.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Object = UnityEngine.Object;

/// <summary>
/// Expects child objects named "arrow_root", "move_root", "road", "circle", "fight_root" and
/// "dragon", reached by name through m_ui_container, and a sibling of this object named
/// "foot_print_root".
/// </summary>
public class WorldMapArrow : MonoBehaviour
{
    /// <summary>
    /// Built over this transform in Init; the code indexes it by child name or by Transform to
    /// reach active state, layer, sorting, texture size and text.
    /// </summary>
    private TransContainer m_ui_container;
    private Transform m_trans;
    private UITexture [] m_texs;

    /// <summary>
    /// Set true at the end of SetMapArrow and false in Uninit; Update scrolls footprint textures
    /// only while it is true.
    /// </summary>
    private bool m_is_running;
    /// <summary>
    /// UV offset taken off each footprint texture every fifth frame. At MOVE_SPEED 0.03 the texture
    /// wraps after about 34 steps, roughly 170 frames; STAY_SPEED makes it three times slower.
    /// </summary>
    private float m_arrow_speed;
    private const float MOVE_SPEED = 0.03f;
    private const float STAY_SPEED = 0.01f;
    /// <summary>
    /// Action passed to the latest SetMapArrow call; the polling coroutines look up fresh copies by
    /// its m_action_id.
    /// </summary>
    private ActionDetail m_action;
    /// <summary>
    /// Action last drawn. Init and Uninit set its id to INVALID_ACTION_ID, so the next SetMapArrow
    /// counts as a change and SetTroopPos places the troop as if the march were new.
    /// </summary>
    private ActionDetail m_last_action;

    /// <summary>
    /// Matched against m_action_status in the switch and checks below.
    /// </summary>
    private const int STATUS_MARCH_GOTO = 0;
    private const int STATUS_MARCH_ATTACK = 1;
    private const int STATUS_MARCH_RETURN = 2;
    /// <summary>
    /// Passed as the second argument of ActionModel.GetActionDetail whenever an action is looked up
    /// by id.
    /// </summary>
    private const int DB_STATUS_SELF_FAKE = 4;

    /// <summary>
    /// Map block at the target tile whose fight state the attack coroutines drive. It is released
    /// with SetMapBlock(false) and set to null in Uninit, at the start of a redraw and when the
    /// dragon fight ends.
    /// </summary>
    MapBlockControl m_block_control;
    /// <summary>
    /// Endpoints kept so CheckActionFakeStatus can call SetMapArrow again with the same positions
    /// once the march ends.
    /// </summary>
    private Vector3 m_source_pos;
    private Vector3 m_target_pos;

    // 资源名
    private string m_task_asset_path = "prefab/scene/WorldMap/Prefab/MapTask/";
    private string m_dragon_asset_path = "prefab/scene/DragonScene/";
    private string m_monster_asset_path = "prefab/scene/WorldMap/Animation/";
    /// <summary>
    /// Base sorting order for spawned models; GetDepth adds a small layer number to it.
    /// </summary>
    private int c_sort_depth = 3000;

    private WorldMapCamera m_world_map_camera;
    /// <summary>
    /// Footprint trail roots made by SetFootprint. UpdateNamePos moves them under the sibling
    /// "foot_print_root", and MoveNameBack must move them back under arrow_root before ReturnChild
    /// on arrow_root can return them.
    /// </summary>
    List<Transform> foot_print_list;
    /// <summary>
    /// Value IsActionChange compares against ThemeEventModel.IsEnemiesCity, so a change of that
    /// flag alone forces a redraw.
    /// </summary>
    bool m_is_enemy; // 是否为仇人城市
    /// <summary>
    /// Dragon挑战奖励结构
    /// </summary>
    private RewardShowBrief m_challenger_reward_brief;

    /// <summary>
    /// Target-side effects (blood, monster hit effects, reward start point) sit at this offset from
    /// fight_root, and dragon-side models sit at its negation.
    /// </summary>
    private static Vector3 s_monster_pos_offset = new Vector3(30f, 22f, 5f);
    /// <summary>
    /// Static, so shared by every arrow: GetChild adds each path plus name that it loads from
    /// ResourceManager, once.
    /// </summary>
    public static List<string> s_loaded_asset_list = new List<string>();

    void Awake()
    {    
        Init();
	}

	/// <summary>
	/// Runs once from Awake; Uninit does not undo it, so the container and footprint list survive
	/// disable and re-enable.
	/// </summary>
	private void Init()
	{
        m_trans = transform;
        m_ui_container = new TransContainer(m_trans);
        m_is_running = false;
		m_last_action.m_action_id = ActionDetail.INVALID_ACTION_ID;
        foot_print_list = new List<Transform>();
	}

    /// <summary>
    /// Returns pooled children and resets state so a re-enabled arrow redraws fully on its next
    /// SetMapArrow call.
    /// </summary>
    private void OnDisable()
    {
        ReturnAllChild();
        Uninit();
    }

	private void Uninit()
	{
		m_is_running = false ;
		m_last_action.m_action_id = ActionDetail.INVALID_ACTION_ID;
        if (m_block_control != null)
        {
            m_block_control.SetMapBlock(false);
            m_block_control = null;
        }
	}

    /// <summary>
    /// 打开部队捡取
    /// </summary>
    public void ShowTroop()
    {
        // Sends the current action to listeners of the "TroopPop" "action_open" message under the
        // key "action".
        Hashtable ht = new Hashtable();
        ht.Add("action", m_action);
        MsgManager.Broadcast(MsgHelper.Action("TroopPop", "action_open"), ht);
    }

    /// <summary>
    /// Sets the map arrow.
    /// </summary>
    /// <param name="from_p">From p.(BlockPosition)</param>
    /// <param name="to_p">To p.(BlockPosition)</param>
    /// <param name="cur_action">Current action.</param>
	public void SetMapArrow(WorldMapCamera world_map_camera, Vector3 from_p, Vector3 to_p, ActionDetail cur_action)
    {
        // m_action must be set before IsActionChange, which compares it with m_last_action; when
        // nothing it checks has changed, the visuals already running are left alone.
        m_action = cur_action;
        if (!IsActionChange())
        {
            return;
        }
        // Footprints moved out to "foot_print_root" are brought back so SetFootprint's ReturnChild
        // on arrow_root can find and return them.
        MoveNameBack();
        // Ends the status poll, fight, flicker and delay coroutines of the previous action; the
        // troop tween is killed separately in SetTroopPos.
        StopAllCoroutines();
        if (m_block_control != null)
        {
            m_block_control.SetMapBlock(false);
            m_block_control = null;
        }
        m_world_map_camera = world_map_camera;
        m_source_pos = from_p;
        m_target_pos = to_p;
        Vector3 figther_dir = to_p - from_p;
        // The arrow root sits at the start point, so every child position below is relative to it
        // and the end point is at direction.
        m_trans.transform.localPosition = from_p;
        m_ui_container[m_trans].active = true;

        Vector3 direction = to_p - from_p;
        float euler_degree = 0;
        // With equal endpoints there is no angle to take, so the arrow is hidden and euler_degree
        // stays 0.
        if (direction == Vector3.zero)
        {
            m_ui_container["arrow_root"].active = false;
        }
        else
        {
            m_ui_container["arrow_root"].active = true;
            m_ui_container["arrow_root"].sortingOrder = 32000;
            // Angle of the march in degrees, in the range -180 to 180: a direction of (0, 100)
            // gives 90 and (-100, 0) gives 180.
            euler_degree = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        }
        // Switches arrow_root off and back on at the end of the frame.
        StartCoroutine(SetArrowRootAative(m_ui_container["arrow_root"].transform));
        // SetFootprint runs before SetTroopCircleAni because the latter writes icons into
        // foot_print_list; footprints whose prefab is already pooled are in the list by then,
        // since GetChild calls back at once for pooled assets.
        this.SetTroopPos(direction, cur_action);
        this.SetTroopAni(direction, euler_degree, cur_action);
        this.SetFootprint(figther_dir, euler_degree, cur_action);
        // Circle visuals and footprint icon changes are skipped on the map server whose id equals
        // Const.SUPER_THRONE_SVR_ID.
        int svr_id = MapModel.GetMapSvrId();
        if (svr_id != Const.SUPER_THRONE_SVR_ID)
        {
            this.SetTroopCircleAni(direction, euler_degree, cur_action);
        }
        this.SetFightingAnimation(figther_dir, euler_degree, cur_action);

        // Stored only after all setup, because SetTroopPos and SetCircleAnimation still need to
        // compare against the previous action.
        m_last_action = cur_action;
        m_is_running = true;
        m_arrow_speed = IsKeepLineAction() ? STAY_SPEED : MOVE_SPEED;
        // Updated after IsActionChange has used the old value, so the next call compares against
        // this one.
        m_is_enemy = ThemeEventModel.IsEnemiesCity(cur_action.m_source_kid);
        // Only footprint roots already in the list are moved; ones whose prefab is still loading
        // are added later and stay under arrow_root.
        UpdateNamePos();
    }

    private void MoveNameBack()
    {
        // 箭头切换时 脚印归位
        if (foot_print_list.Count > 0)
        {
            // Entries can compare equal to null once their object has been destroyed, so those are
            // skipped.
            foreach (var item in foot_print_list)
            {
                if (item != null)
                {
                    item.SetParent(m_ui_container["arrow_root"].transform);
                }
            }
        }
        foot_print_list.Clear();
    }

    IEnumerator SetArrowRootAative(Transform trans)
    {
        m_ui_container[trans].active = false;
        yield return new WaitForEndOfFrame();
        m_ui_container[trans].active = true;
    }

	/// <summary>
	/// Statuses 12, 6 and 4 scroll the trail at STAY_SPEED; they are also the statuses for which
	/// SetTroopCircleAni hides the circle but still sets footprint icons.
	/// </summary>
	private bool IsKeepLineAction()
	{
        if (m_action.m_action_status == 12 || m_action.m_action_status == 6 || m_action.m_action_status == 4)
        {
			return true ;
		}
		return false ;
	}

    /// <summary>
    /// Started by name from SetTroopPos so that it can be stopped by name; Unity's
    /// StopCoroutine(string) only stops coroutines started with the string overload.
    /// </summary>
    IEnumerator CheckActionFakeStatus()
    {
        while (true)
        {
            // The record is looked up first in ActionModel with DB_STATUS_SELF_FAKE and then in
            // MapModel; if neither knows the id, the error is logged and polling stops.
            ActionDetail action = ActionModel.GetActionDetail(m_action.m_action_id, DB_STATUS_SELF_FAKE);
            if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                action = MapModel.GetMapAction(m_action.m_action_id);
            }
            if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                Debug.LogError("action update error!:" + m_action.m_action_id);
                yield break;
            }
            if (action.m_time_end > TimerManager.GameTime())
            {
                // Waits half of the remaining march time, at least one second: with 10 seconds
                // left it waits 5, then 2.5, then 1.25, then 1 per pass until the end time has
                // passed.
                float wait_time = Mathf.Max((float)((m_action.m_time_end - TimerManager.GameTime()) / 2), 1f);
                yield return new WaitForSeconds(wait_time);
            }
            else
            {
                // When the march has ended in the attack status, the arrow is redrawn with the new
                // record so SetFightingAnimation starts the fight; any other status ends the
                // polling without a redraw.
                if (action.m_action_status == STATUS_MARCH_ATTACK)
                {
                    SetMapArrow(m_world_map_camera, m_source_pos, m_target_pos, action);
                }
                break;
            }
        }
    }

	/// <summary>
	/// 设置箭头下的脚印
	/// </summary>
	private void SetFootprint(Vector3 direction, float euler_degree, ActionDetail cur_action)
    {
        // Old trail strips under arrow_root go back to the pool before new ones are requested.
        ReturnChild(m_ui_container["arrow_root"].transform);
        float len = direction.magnitude;
        // Up to 666 units (twice x_width) one strip covers the whole way; longer marches get two
        // fading strips of 432.9 units (x_width times 1.3), one at each end, and nothing in
        // between.
        float x_width = 333f;
        float len_tex = 128f;
        if (len <= x_width * 2f)
        {
            GetChild(m_task_asset_path, "worldmap_footprint", (arg1) =>
            {
                Transform road_root = (Transform)arg1;
                road_root.parent = m_ui_container["arrow_root"].transform;
                m_ui_container[road_root].layer = m_ui_container["arrow_root"].layer;
                // Each strip runs along its local +y, so turning by euler_degree minus 90 lines it
                // up with the march: east (0 degrees) becomes a -90 degree turn that maps +y onto
                // +x.
                road_root.localEulerAngles = new Vector3(0, 0, euler_degree - 90);
                road_root.localScale = Vector3.one;
                road_root.localPosition = Vector3.zero;
                m_ui_container[road_root].tex_size = new Vector2(24f, len);
                var generate_tex = m_ui_container[road_root].transform.GetComponentInChildren<UITexture>();
                generate_tex.type = UIBasicSprite.Type.Simple;
                generate_tex.pivot = UIBasicSprite.Pivot.Bottom;
                generate_tex.transform.localPosition = Vector3.zero;
                Rect rect = generate_tex.uvRect;
                // UV height is length over the 128-unit texture tile, so a 512-unit strip repeats
                // the footprint texture 4 times instead of stretching it.
                rect.height = len / len_tex;
                generate_tex.uvRect = rect;
                foot_print_list.Add(road_root);
            });
        }
        else
        {
            // Both end strips use this fixed length; for example 432.9 / 128 gives a UV height of
            // about 3.38.
            float real_len = x_width * 1.3f;
            // start prefab
            GetChild(m_task_asset_path, "worldmap_footprint", (arg1) =>
            {
                Transform road_root = (Transform)arg1;
                road_root.parent = m_ui_container["arrow_root"].transform;
                m_ui_container[road_root].layer = m_ui_container["arrow_root"].layer;
                road_root.localEulerAngles = new Vector3(0, 0, euler_degree - 90);
                road_root.localScale = Vector3.one;
                road_root.localPosition = Vector3.zero;
                m_ui_container[road_root].tex_size = new Vector2(16f, real_len);
                var generate_tex = m_ui_container[road_root].transform.GetComponentInChildren<UITexture>();
                // The start strip is bottom-pivoted at the start point and uses the inverted
                // gradient; the end strip below sits at direction, is top-pivoted so it reaches
                // back toward the start, and uses the plain gradient.
                generate_tex.type = UIBasicSprite.Type.AlphaGradientInvert;
                generate_tex.pivot = UIBasicSprite.Pivot.Bottom;
                generate_tex.transform.localPosition = Vector3.zero;
                Rect rect = generate_tex.uvRect;
                rect.height = real_len / len_tex;
                generate_tex.uvRect = rect;
                foot_print_list.Add(road_root);
            });
            // end prefab
            GetChild(m_task_asset_path, "worldmap_footprint", (arg1) =>
            {
                Transform road_root = (Transform)arg1;
                road_root.parent = m_ui_container["arrow_root"].transform;
                m_ui_container[road_root].layer = m_ui_container["arrow_root"].layer;
                road_root.localEulerAngles = new Vector3(0, 0, euler_degree - 90);
                road_root.localScale = Vector3.one;
                road_root.localPosition = direction;
                m_ui_container[road_root].tex_size = new Vector2(16f, real_len);
                var generate_tex = m_ui_container[road_root].transform.GetComponentInChildren<UITexture>();
                generate_tex.type = UIBasicSprite.Type.AlphaGradient;
                generate_tex.pivot = UIBasicSprite.Pivot.Top;
                generate_tex.transform.localPosition = Vector3.zero;
                Rect rect = generate_tex.uvRect;
                rect.height = real_len / len_tex;
                generate_tex.uvRect = rect;
                foot_print_list.Add(road_root);
            });
        }
    }

    private void UpdateNamePos()
    {
        foreach (var item in foot_print_list)
        {
            // Needs a parent with a child named "foot_print_root"; SetParent keeps each strip's
            // world position, so the trail does not move on screen.
            item.SetParent(transform.parent.Find("foot_print_root"));
        }
    }

	private bool IsActionChange()
	{
        // Any difference in id, status, type, source city or target city counts as a change.
        return m_last_action.m_action_id != m_action.m_action_id ||
               m_last_action.m_action_status != m_action.m_action_status || 
			   m_last_action.m_action_type != m_action.m_action_type ||
               m_last_action.m_source_city_id != m_action.m_source_city_id ||
               m_last_action.m_target_city_id != m_action.m_target_city_id ||
               // 处理跳帧的情况,两条消息合为一条时,不一定会重新设置箭头
               (m_last_action.m_time_end != m_action.m_time_end && m_action.m_action_status != STATUS_MARCH_ATTACK) || 
               m_is_enemy != ThemeEventModel.IsEnemiesCity(m_action.m_source_kid);
	}

    private void SetTroopPos(Vector3 direction, ActionDetail cur_action)
    {
        Transform move_root = m_ui_container["move_root"].transform;
        // Kills the previous move tween without completing it, so its onComplete does not start
        // the next road step.
        move_root.DOKill(false);

        // 只有去和返的时候才显示部队
        if (cur_action.m_action_status != STATUS_MARCH_GOTO && 
            cur_action.m_action_status != STATUS_MARCH_RETURN)
        {
            m_ui_container[move_root].active = false;
            return;
        }
        m_ui_container[move_root].active = true;

        // Share of the march already done: with m_time_cost 100 and 30 seconds left, 1 - 30/100 =
        // 0.7, so a first display puts the troop 70% of the way along direction.
        float percent = 1.0f - (((float)(cur_action.m_time_end - TimerManager.GameTime())) / ((float)(cur_action.m_time_cost)));
        percent = Mathf.Clamp01(percent);
        // Position is reset only for a new action or status; a redraw of the same march keeps the
        // troop where it is and only restarts its tween from there.
        if (m_last_action.m_action_id != m_action.m_action_id ||
               m_last_action.m_action_status != m_action.m_action_status)
        {
            if (m_last_action.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                move_root.transform.localPosition = direction * percent;
            }
            else if (m_last_action.m_action_status == STATUS_MARCH_GOTO && 
                     m_action.m_action_status == STATUS_MARCH_RETURN)
            {
                // On the switch from going to returning, the current position is shifted by
                // direction: at (40, 0) with direction (-100, 0) the troop moves to (-60, 0).
                move_root.transform.localPosition = direction + move_root.transform.localPosition;
            }
            else
            {
                // Any other change starts the troop at the arrow's start point.
                move_root.transform.localPosition = Vector3.zero;
            }
        }
        // Stopping before starting keeps a single status poll running for this arrow.
        StopCoroutine("CheckActionFakeStatus");
        StartCoroutine("CheckActionFakeStatus");

        List<MarchRoad> road_list = null;
        // Going uses the road from source to target; every other status shown here (returning)
        // asks for the road with both ends swapped.
        if (cur_action.m_action_status == STATUS_MARCH_GOTO)
        {
            road_list = MarchSelectModel.GetRoadList(cur_action.m_source_crood, cur_action.m_target_crood,
                cur_action.m_source_sid, cur_action.m_target_sid);
        }
        else
        {
            road_list = MarchSelectModel.GetRoadList(cur_action.m_target_crood, cur_action.m_source_crood,
                cur_action.m_target_sid, cur_action.m_source_sid);
        }
        // With no road points the troop tweens in a straight line to the end, taking the remaining
        // time plus 0.3 seconds.
        if (road_list.Count <= 0)
        {
            float cost_time = cur_action.m_time_end - TimerManager.GameTime() + 0.3f;
            move_root.transform.DOLocalMove(direction, cost_time).SetEase(Ease.Linear);
            return;
        }

        // 找到当前位置前进的方向。精确计算
        int index = 0;
        // Finds the first road segment whose x range strictly contains the troop's x, or that
        // starts at exactly its x. When none matches, index stays 0 and SetTroopMovePos returns
        // without starting a tween.
        Vector3 temp_p = move_root.transform.localPosition;
        for (int i = 1; i < road_list.Count; ++i)
        {
            MarchRoad pre_road = road_list[i - 1];
            MarchRoad next_road = road_list[i];

            // Road coordinates are turned into local map positions and made relative to this
            // arrow, the same space move_root uses.
            Vector3 pre = m_world_map_camera.m_world_map_creat.CoordToLocalPos(pre_road.m_x, pre_road.m_y, 0) - m_trans.localPosition;
            Vector3 next = m_world_map_camera.m_world_map_creat.CoordToLocalPos(next_road.m_x, next_road.m_y, 0) - m_trans.localPosition;

            if ((temp_p.x - pre.x) * (temp_p.x - next.x) < 0 || temp_p.x == pre.x)
            {
                index = i;
                break;
            }
        }
        MarchRoad last_road = road_list[road_list.Count - 1];
        // Last road point, in the same relative space; SetTroopMovePos measures the straight
        // remaining distance to it.
        Vector3 final_pos = m_world_map_camera.m_world_map_creat.CoordToLocalPos(last_road.m_x, last_road.m_y, 0) - m_trans.localPosition;
        SetTroopMovePos(direction, cur_action, road_list, index, m_ui_container["move_root"].transform, final_pos);
    }

    private void SetTroopMovePos(Vector3 direction, ActionDetail cur_action, List<MarchRoad> road_list,
        int step, Transform move_root, Vector3 final_pos)
    {
        // Ends the chain of step tweens once step passes the last road point, and ignores step 0.
        if (step < 1 || step >= road_list.Count)
        {
            return;
        }

        MarchRoad pre_road = road_list[step - 1];
        MarchRoad next_road = road_list[step];

        Vector3 start_p = move_root.transform.localPosition;
        Vector3 end_p = m_world_map_camera.m_world_map_creat.CoordToLocalPos(next_road.m_x, next_road.m_y, 0) - m_trans.localPosition;

        // 总的和剩余的距离
        float temp_dis = 0;
        float total_dis = 0;
        float speed_factor = 10000f / GameData.GetBasicFactor(124);
        for (int i = step; i < road_list.Count; i++)
        {
            MarchRoad temp_pre_road = road_list[i - 1];
            MarchRoad temp_next_road = road_list[i];
            float temp = MarchSelectModel.GetDistance(temp_pre_road.m_x, temp_pre_road.m_y, temp_next_road.m_x, temp_next_road.m_y);
            temp_dis += temp;
            // 跨越海洋
            if (temp_pre_road.m_type == 11)
            {
                temp *= speed_factor;
            }
            total_dis += temp;
        }

        // The current step takes five times as long per unit when its starting road point is of
        // type 11.
        float src_time = 1.0f;
        if (pre_road.m_type == 11)
        {
            src_time = 5f;
        }

        // Worked example without type 11 roads: this step is 100 long, the straight way to the end
        // is 400 and the road ahead is 400, so consume_dis_time is 400 / 400 * 400 = 400, percent
        // is 0.25 and realtive_percent 100 / 400 = 0.25.
        float source_dis = MarchSelectModel.GetDistance(start_p.x, start_p.y, end_p.x, end_p.y);
        float consume_src_time = source_dis * src_time;
        float shorthand_dis = MarchSelectModel.GetDistance(start_p.x, start_p.y, final_pos.x, final_pos.y);
        float consume_dis_time = shorthand_dis / temp_dis * total_dis;

        var percent = source_dis / shorthand_dis;
        var realtive_percent = consume_src_time / consume_dis_time;

        // 实际距离
        Vector3 target_p = start_p + (direction - start_p) * percent;
        // Share of the remaining march time for this step: 0.25 of 60 seconds left gives a 15
        // second tween.
        float time = realtive_percent * (cur_action.m_time_end - TimerManager.GameTime());
        // On completion the next road step starts from wherever the troop ended; DOKill(false) in
        // SetTroopPos ends this chain without calling it.
        m_ui_container["move_root"].transform.DOLocalMove(target_p, time).SetEase(Ease.Linear).onComplete = delegate ()
        {
            // 下一路径
            SetTroopMovePos(direction, cur_action, road_list, step + 1, m_ui_container["move_root"].transform, final_pos);
        };
    }

    private void SetTroopCircleAni(Vector3 direction, float euler_degree, ActionDetail cur_action)
    {
        string prefab_name = string.Empty;
        int color_type = ((ActionParamMarch)cur_action.m_param).m_march_line_theme;
        int suffix_type = 0;
        int arrow_type = -1;
        // An enemy source city overrides the status and always uses the enemy circle and arrow
        // type 4.
        if (ThemeEventModel.IsEnemiesCity(cur_action.m_source_kid))
        {
            prefab_name = "circle_kvk_enemy";
            suffix_type = 4;
            arrow_type = 4;
        }
        else
        {
            switch (cur_action.m_action_status)
            {
                case STATUS_MARCH_GOTO:
                    // Going marches are sorted by action type into red, blue, blue-purple (type
                    // 31) or white circles; each choice fixes the circle suffix and the footprint
                    // arrow type together.
                    if (cur_action.m_action_type == 12 || cur_action.m_action_type == 22 ||
                        cur_action.m_action_type == 10 || cur_action.m_action_type == 24 ||
                        cur_action.m_action_type == 39 || cur_action.m_action_type == 43 ||
                        cur_action.m_action_type == 40 || cur_action.m_action_type == 51 ||
                        cur_action.m_action_type == 52 || cur_action.m_action_type == 57 ||
                        cur_action.m_action_type == 58 || cur_action.m_action_type == 65 ||
                        cur_action.m_action_type == 68 || cur_action.m_action_type == 69 ||
                        cur_action.m_action_type == 79 || cur_action.m_action_type == 80 ||
                        cur_action.m_action_type == 74 || cur_action.m_action_type == 75 ||
                        cur_action.m_action_type == 86 || cur_action.m_action_type == 85)
                    {
                        prefab_name = "circle_red";
                        suffix_type = 3;
                        arrow_type = 2;
                    }
                    else if (cur_action.m_action_type == 9 || cur_action.m_action_type == 8 ||
                             cur_action.m_action_type == 35 || cur_action.m_action_type == 13 ||
                             cur_action.m_action_type == 89 || cur_action.m_action_type == 23 ||
                             cur_action.m_action_type == 26 || cur_action.m_action_type == 25 ||
                             cur_action.m_action_type == 41 || cur_action.m_action_type == 42 ||
                             cur_action.m_action_type == 17 || cur_action.m_action_type == 53 ||
                             cur_action.m_action_type == 54 || cur_action.m_action_type == 66 ||
                             cur_action.m_action_type == 70 || cur_action.m_action_type == 71 ||
                             cur_action.m_action_type == 81 || cur_action.m_action_type == 82 ||
                             cur_action.m_action_type == 76 || cur_action.m_action_type == 77 ||
                             cur_action.m_action_type == 87 || cur_action.m_action_type == 88)
                    {
                        prefab_name = "circle_blue";
                        suffix_type = 0;
                        arrow_type = 0;
                    }
                    else if (cur_action.m_action_type == 31)
                    {
                        prefab_name = "circle_bluepurple";
                        suffix_type = 1;
                        arrow_type = 3;
                    }
                    else
                    {
                        prefab_name = "circle_white";
                        suffix_type = 2;
                        arrow_type = 1;
                    }
                    break;
                case STATUS_MARCH_RETURN:
                    prefab_name = "circle_white";
                    suffix_type = 2;
                    arrow_type = 1;
                    break;
                // In the attack status the circle and arrow are hidden, the circle model returned,
                // and prefab_name stays empty, so only the early return below happens.
                case STATUS_MARCH_ATTACK:
                    m_ui_container["circle"].active = false;
                    m_ui_container["arrow_root"].active = false;
                    ReturnChild(m_ui_container["circle"].transform);
                    break;
                // These statuses show no circle but still set arrow_type, so footprint icons
                // change while no circle is loaded; a status no case covers changes neither.
                case 12:
                    m_ui_container["circle"].active = false;
                    arrow_type = 3;
                    ReturnChild(m_ui_container["circle"].transform);
                    break;
                case 4:
                case 6:
                    m_ui_container["circle"].active = false;
                    arrow_type = 0;
                    ReturnChild(m_ui_container["circle"].transform);
                    break;
            }
        }
        if (arrow_type != -1)
        {
            // Icon name is the map arrow icon for the line theme, a dash and the arrow type, so
            // arrow type 2 ends in "-2"; every footprint strip in the list gets it on its "icon"
            // child.
            string suffix = DataUtil.GetIconName(ICON_TYPE.MAP_ARROW, color_type) + "-" + arrow_type;
            for (int i = 0, max = foot_print_list.Count; i < max; ++i)
            {
                if (foot_print_list[i] != null)
                {
                    m_ui_container[foot_print_list[i]]["icon"].icon = suffix;
                }
            }
        }
        // prefab_name only signals that a circle is wanted; the model loaded is named from the
        // theme and suffix instead, such as "circle-1-3" for theme 1 with suffix 3.
        if (prefab_name == string.Empty)
        {
            return;
        }
        prefab_name = "circle-" + color_type + "-" + suffix_type;
        SetCircleAnimation(prefab_name);
    }

    /// <summary>
    /// Splits the -180 to 180 degree range into eight 45 degree sectors. x_scale -1 mirrors an
    /// east-facing model for the matching west-facing sector: 100 degrees gives suffix 2, 135 gives
    /// 1 mirrored, and -170 falls to the last branch, giving 4 mirrored.
    /// </summary>
    private void GetDirectionSuffix(float euler_degree, ref int prefab_suffix, ref float x_scale)
    {
        prefab_suffix = 0;
        x_scale = 1;

        if (euler_degree >= -22.5f && euler_degree < 22.5f)
        {
            // east
            prefab_suffix = 4;
        }
        else if (euler_degree >= 22.5f && euler_degree < 67.5f)
        {
            // north east
            prefab_suffix = 1;
        }
        else if (euler_degree >= 67.5f && euler_degree < 112.5f)
        {
            // north 
            prefab_suffix = 2;
        }
        else if (euler_degree >= 112.5f && euler_degree < 157.5f)
        {
            // north west
            prefab_suffix = 1; x_scale = -1;
        }
        else if ((euler_degree < -22.5f && euler_degree >= -67.5f))
        {
            // south east
            prefab_suffix = 0;
        }
        else if ((euler_degree < -67.5f && euler_degree >= -112.5f))
        {
            // south
            prefab_suffix = 3;
        }
        else if ((euler_degree < -112.5f && euler_degree >= -157.5f))
        {
            // south west
            prefab_suffix = 0; x_scale = -1;
        }
        else
        {
            // west
            prefab_suffix = 4; x_scale = -1;
        }
    }

    private void SetTroopAni(Vector3 direction, float euler_degree, ActionDetail cur_action)
    {
        // Troop models from the previous draw go back to the pool before anything else.
        ReturnChild(m_ui_container["road"].transform);
        // Only going and returning marches show marching models.
        if (cur_action.m_action_status != STATUS_MARCH_GOTO &&
            cur_action.m_action_status != STATUS_MARCH_RETURN)
        {
            return;
        }

        // 设置弹窗
        {
			// A returning march clears the three delayed tip types that SetFightingAnimation adds
			// during a fight.
			if (cur_action.m_action_status == STATUS_MARCH_RETURN)
			{
                DelaySetPopTipsContentType();
            }
        }
        int prefab_suffix = 0;
        float x_scale = 1f;
        GetDirectionSuffix(euler_degree, ref prefab_suffix, ref x_scale);

        string prefab_name = string.Empty;
        // The action type picks the model family and the direction suffix the facing: type 8
        // heading north gives "worldmap-gathering-0-2". Types 22 and 38 load no troop model.
        switch (cur_action.m_action_type)
        {
            case 9:
            case 12:
            case 17:
            case 25:
            case 26:
            case 76:
            case 77:
            case 81:
            case 82:
            case 87:
            case 88:
            case 41:
            case 42:
            case 53:
            case 54:
            case 70:
            case 71:
            case 66:
                prefab_name = "worldmap-battle-1-" + prefab_suffix;
                break;
            case 31:
                prefab_name = "worldmap-trade-0-" + prefab_suffix;
                break;
            case 8:
            case 13:
            case 23:
            case 89:
            case 35:
                prefab_name = "worldmap-gathering-0-" + prefab_suffix;
                break;
            case 10:
                prefab_name = "worldmap-hero-0-" + prefab_suffix;
                break;
            case 22:
            case 38:
                break;
            default:
                prefab_name = "worldmap-battle-1-" + prefab_suffix;
                break;
        }

        Transform road_root = m_ui_container["road"].transform;
        ReturnChild(road_root);
        // 获取龙&骑士信息
        ActionParamMarch apm = (ActionParamMarch)cur_action.m_param;
        // The hero model walks 95 units ahead of the troop along the march; it is not shown with
        // the gathering model.
        if (apm.m_has_knight && !prefab_name.StartsWith("worldmap-gathering-0-"))
        {
            // 设置骑士 模型
            string dragon_march_name = "worldmap-hero-0-" + prefab_suffix;
            SetAnimation(road_root, dragon_march_name, 2, () =>
            {
                m_ui_container[road_root][dragon_march_name].transform.localScale = new Vector3(x_scale, 1, 1);
                m_ui_container[road_root][dragon_march_name].transform.localPosition = direction.normalized * 95f;
            });
        }
        if (apm.m_has_dragon)
        {
            // 设置龙 模型
            string dragon_march_name = DragonSkinModel.GetDragonMarchResName(apm.m_dragon.m_skin_id, prefab_suffix);
            // The dragon sits at the troop's spot on depth 3, so its sorting order 3003 draws
            // above the depth-2 models at 3002.
            SetAnimation(road_root, dragon_march_name, 3, () =>
            {
                m_ui_container[road_root][dragon_march_name].transform.localScale = new Vector3(x_scale, 1, 1);
            });
        }
        // 设置 捕获 龙动画
        if (apm.m_has_captured_dragon)
        {
            // The captured dragon walks 150 units behind the troop, and only when the source has
            // won or the action type is 37.
            if (apm.m_source_has_win || cur_action.m_action_type == 37)
            {
                string dragon_capture_name = DragonSkinModel.GetDragonEscortResName(apm.m_captured_dragon_skin_id, prefab_suffix);
                SetAnimation(road_root, dragon_capture_name, 2, () =>
                {
                    m_ui_container[road_root][dragon_capture_name].transform.localScale = new Vector3(x_scale, 1, 1);
                    m_ui_container[road_root][dragon_capture_name].transform.localPosition = direction.normalized * -150f;
                });
            }
        }
        // 设置攻击队列 模型
        if (!string.IsNullOrEmpty(prefab_name))
        {
            SetAnimation(road_root, prefab_name, 2, () =>
            {
                m_ui_container[road_root][prefab_name].transform.localScale = new Vector3(x_scale, 1, 1);
            });
        }
    }

    /// <summary>
    /// Sorting order is 3000 plus layer, on sorting layer 2. The callback runs after the transform
    /// is reset, so it can override scale or position, and it never runs if the asset fails to
    /// load.
    /// </summary>
    private void SetAnimation(Transform root, string name, int layer, Callback callback)
    {
        GetChild(m_task_asset_path, name, (arg1) =>
        {
            Transform road_root = (Transform)arg1;
            m_ui_container[road_root].sortingOrder = GetDepth(layer);
            m_ui_container[road_root].sortingLayerID = 2;
            m_ui_container[road_root].parent = root;
            m_ui_container[road_root].layer = m_ui_container[root].layer;
            m_ui_container[road_root].transform.localPosition = Vector3.zero;
            m_ui_container[road_root].transform.localScale = Vector3.one;
            m_ui_container[road_root].transform.localEulerAngles = Vector3.zero;
            if (callback != null) { callback.Invoke(); }
        });
    }

    private void SetCircleAnimation(string name)
    {
        // 动画不变化，则不改变
        if (!IsActionChange())
        {
            return;
        }
        Transform road_root = m_ui_container["circle"].transform;
        ReturnChild(road_root);
        GetChild(m_task_asset_path, name, (arg1) =>
         {
             Transform circle_root = (Transform)arg1;
             m_ui_container[circle_root].parent = road_root;
             m_ui_container[circle_root].layer = m_ui_container[road_root].layer;
             // Circles use depth 1 (sorting order 3001) on sorting layer 1, so they draw apart
             // from the troop models on layer 2.
             m_ui_container[circle_root].sortingOrder = GetDepth(1);
             m_ui_container[circle_root].sortingLayerID = 1;
         });
    }

    /// <summary>
    /// For example GetDepth(10) returns 3010.
    /// </summary>
    private int GetDepth(int depth = 0)
    {
        return c_sort_depth + depth;
    }

    /// <summary>
    /// 上一次传送队返回需要的弹窗类型设置
    /// </summary>
    private void DelaySetPopTipsContentType()
    {
        TipModel.DeleteDelayTipsContentType(49);
        TipModel.DeleteDelayTipsContentType(48);
        TipModel.DeleteDelayTipsContentType(13);
    }

    public void SetFightingAnimation(Vector3 direction, float euler_degree, ActionDetail cur_action)
    {
        // Fight models from the previous draw go back to the pool on every call, attack or not.
        ReturnChild(m_ui_container["fight_root"].transform);
        // Outside the attack status the dragon fight is stopped, the preparation music stopped for
        // the player's own action, and the DragonFighting flag cleared.
        if (cur_action.m_action_status != STATUS_MARCH_ATTACK)
        {
            StopCoroutine("PlayDragonFighttingAnim");
            if (m_action.m_source_user_id == UserData.GetUserId())
            {
                MusicManager.Stop(Enum_Music.dragon_attack_prepare.ToString());
            }
            DragonModel.DragonFighting = false;
            return;
        }

        // 战报信息在战斗持续时间内不显示
        CancelInvoke("DelaySetPopTipsContentType");
        long cur_time = TimerManager.GameTime();
        if (cur_action.m_time_end > cur_time)
        {
            // For the player's own fake record with time left, three tip types are delayed and
            // cleared one second after the fight ends: with 20 seconds left the removal runs after
            // 21 seconds.
            if (ActionModel.GetActionDetail(cur_action.m_action_id, DB_STATUS_SELF_FAKE).m_action_id != ActionDetail.INVALID_ACTION_ID)
            {
                TipModel.AddDelayTipsContentType(49);
                TipModel.AddDelayTipsContentType(48);
                TipModel.AddDelayTipsContentType(13);
                Invoke("DelaySetPopTipsContentType", cur_action.m_time_end - cur_time + 1);
            }
        }

        ActionParamMarch apm = (ActionParamMarch)cur_action.m_param;
        // 播放战斗动画
        Transform fight_root = m_ui_container["fight_root"].transform;
        // Fight effects are placed at the end point of the march.
        fight_root.localPosition = direction;

        // Started by name so it can also be stopped by name, which keeps at most one dragon fight
        // coroutine running.
        StopCoroutine("PlayDragonFighttingAnim");
        // 播放 龙拼杀 动画
        if (apm.m_has_dragon)
        {
            // StartCoroutine runs the dragon coroutine's body at once up to its first yield, so it
            // reads m_block_control before PlayTroopFighttingAnim starts.
            StartCoroutine("PlayDragonFighttingAnim");
        }

        if (cur_action.m_action_type != 22)
        {
            // Type 22 gets no troop fight animation; this coroutine is not started by name, so
            // StopAllCoroutines in SetMapArrow is what ends it.
            StartCoroutine(PlayTroopFighttingAnim(euler_degree, apm));
        }
    }

    /// <summary>
    /// 播放军队战斗动画
    /// </summary>
    /// <param name="euler_degree"></param>
    /// <param name="apm"></param>
    private IEnumerator PlayTroopFighttingAnim(float euler_degree, ActionParamMarch apm)
    {
        Transform fight_root = m_ui_container["fight_root"].transform;
        int prefab_suffix = 0;
        float x_scale = 1f;
        GetDirectionSuffix(euler_degree, ref prefab_suffix, ref x_scale);

        // The troop attack model uses depth 5 and is mirrored to face the march; the fighting
        // effect gets render queue 4000.
        string prefab_name = "worldmap-attack-0-1";
        SetAnimation(fight_root, prefab_name, 5, () =>
        {
            m_ui_container[fight_root][prefab_name].transform.localScale = new Vector3(x_scale, 1, 1);
        });
        string name = "Worldmap-fighting01";
        GetChild(m_task_asset_path, name, (arg1) =>
        {
            Transform generate_root = (Transform)arg1;
            m_ui_container[generate_root].parent = fight_root;
            m_ui_container[generate_root].layer = fight_root.gameObject.layer;
            m_ui_container[generate_root].sortingLayerID = 2;
            m_ui_container[generate_root].renderQueue = 4000;
        });

        // 击中状态，要设置建筑scale
        MapTileBase map_tile = MapModel.GetTile(m_action.m_target_crood);
        // On a type 17 tile the block is put into BATTLE_FIGHTING and checked by the block itself;
        // nothing more is waited for here.
        if (map_tile.m_server_type == 17)
        {
            // 设置守城冲击状态
            WorldMapCamera world_map_camera = Util.FindInBrother<WorldMapCamera>(this.gameObject);
            MapBlockCreate world_map_create = world_map_camera.m_world_map_creat;
            GameObject go = world_map_create.GetBlock(m_action.m_target_crood);
            if (go != null)
            {
                m_block_control = go.GetComponent<MapBlockControl>();
            }
            if (m_block_control != null)
            {
                m_block_control.SetFightAssset(m_action, DRAGON_FIGHT_STATUS.BATTLE_FIGHTING);
                m_block_control.BeginCheckFight();
            }
        }
        // 攻击无龙
        else if (!apm.m_has_dragon)
        {
            // 设置怪物冲撞动画
            if (map_tile.m_server_type == 13 ||
                map_tile.m_server_type == 12)
            {
                WorldMapCamera world_map_camera = Util.FindInBrother<WorldMapCamera>(this.gameObject);
                MapBlockCreate world_map_create = world_map_camera.m_world_map_creat;
                GameObject go = world_map_create.GetBlock(m_action.m_target_crood);
                if (go != null)
                {
                    m_block_control = go.GetComponent<MapBlockControl>();
                }
                if (m_block_control != null)
                {
                    m_block_control.SetFightAssset(m_action, DRAGON_FIGHT_STATUS.HIT);
                    m_block_control.BeginCheckFight();
                }

                // 等待战斗结束
                ActionDetail action = default(ActionDetail);
                ActionParamMarch apm_new = default(ActionParamMarch);
                long cur_time = TimerManager.GameTime();
                // Re-reads the action every half second until its end time is later than the time
                // taken before the loop, that is until a newer record has arrived.
                while (true)
                {
                    yield return new WaitForSeconds(0.5F);
                    action = ActionModel.GetActionDetail(m_action.m_action_id, DB_STATUS_SELF_FAKE);
                    if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
                    {
                        action = MapModel.GetMapAction(m_action.m_action_id);
                    }
                    apm_new = (ActionParamMarch)action.m_param;
                    if (action.m_time_end > cur_time)
                    {
                        break;
                    }
                }
                // If the action has already left the attack status, the sequence ends after
                // stopping the music and flag for the player's own action.
                if (action.m_action_status != STATUS_MARCH_ATTACK)
                {
                    if (action.m_source_user_id == UserData.GetUserId())
                    {
                        MusicManager.Stop(Enum_Music.dragon_attack_prepare.ToString());
                        DragonModel.DragonFighting = false;
                    }
                    yield break;
                }
                // 防止battle_monster_finish消息覆盖，所以放在这里
                if (m_block_control != null)
                {
                    if (apm_new.m_has_monster_dead)
                    {
                        m_block_control.SetFightAssset(action, DRAGON_FIGHT_STATUS.DEAD);
                    }
                    else
                    {
                        m_block_control.SetFightAssset(action, DRAGON_FIGHT_STATUS.HIT_BACK);
                    }
                }

                float wait_time_effect_boold = 0.25f;
                float wait_time_effect_reward = 0.15f;

                // Own actions show the blood label after 0.25 seconds: a cost of 1234 is shown as
                // "12.34%" at 1.4 times scale.
                if (action.m_source_user_id == UserData.GetUserId())
                {
                    // 血量
                    yield return new WaitForSeconds(wait_time_effect_boold);
                    ResourceManager.LoadAnimation(fight_root, "animation/dragon_attack_result_monster_blood", () =>
                    {
                        Transform blood_tran = Util.GetTrans(fight_root, "dragon_attack_result_monster_blood");
                        blood_tran.localPosition = s_monster_pos_offset;
                        m_ui_container[blood_tran].sortingLayerID = 5;
                        blood_tran.localScale = Vector3.one * 1.4f;
                        var str = (apm_new.m_target_blood_cost / 100f).ToString("F2") + "%";
                        m_ui_container[blood_tran].text = DocmData.GetEscLabel(33164, str);
                    });
                }
                // 奖励骨头道具
                if (apm_new.m_has_attack_result && apm_new.m_dragon_attack_reward_list.Count > 0 &&
                    action.m_source_user_id == UserData.GetUserId())
                {
                    yield return new WaitForSeconds(wait_time_effect_reward);
                    Hashtable hash_param = new Hashtable();
                    hash_param.Add("stay_time", 1.2f);
                    hash_param.Add("anim_type", 1);
                    hash_param.Add("play_sound", true);

                    Camera camera = NGUITools.FindCameraForLayer(fight_root.gameObject.layer);
                    hash_param.Add("start_screen_pos", camera.WorldToScreenPoint(fight_root.TransformPoint(s_monster_pos_offset)));
                    hash_param.Add("reward_list", apm_new.m_dragon_attack_reward_list);
                    MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_play_collect_reward"), hash_param);
                }
            }
        }
    }

    /// <summary>
    /// Designs the model fight status.
    /// </summary>
    /// <param name="action">Action.</param>
    /// <param name="is_fighting">If set to <c>true</c> is fighting.</param>
    private void SetDragonModelFightStatus(ActionDetail action, bool is_fighting)
    {
    }

    /// <summary>
    /// 播放龙拼杀动画
    /// </summary>
    private IEnumerator PlayDragonFighttingAnim()
    {
        Transform fight_root = m_ui_container["fight_root"].transform;
        Transform dragon_tran = null;
        // Reads the action once at start; later checks use the fresh copies from the poll.
        ActionParamMarch apm = (ActionParamMarch)m_action.m_param;
        // 播放战斗动画
        int dragon_skin_id = apm.m_dragon.m_skin_id;
        string dragon_attack_res_name = DragonSkinModel.GetDragonAttackResName(dragon_skin_id);
        // The dragon's attack-loop model stands at the negated monster offset, depth 10 on sorting
        // layer 3, with its animator restarted.
        GetChild(m_task_asset_path, dragon_attack_res_name, (obj) =>
        {
            dragon_tran = (Transform)obj;
            m_ui_container[dragon_tran].sortingOrder = GetDepth(10);
            m_ui_container[dragon_tran].sortingLayerID = 3;
            m_ui_container[dragon_tran].parent = fight_root;
            m_ui_container[dragon_tran].layer = m_ui_container[fight_root].layer;
            m_ui_container[dragon_tran].transform.localPosition = -s_monster_pos_offset;
            m_ui_container[dragon_tran].transform.localScale = Vector3.one;
            m_ui_container[dragon_tran].transform.localEulerAngles = Vector3.zero;
            Util.ReStartAnimtor(dragon_tran);
        });

        // DragonFighting stays true for the player's own action until the fight ends or fails, or
        // the upgrade delay clears it.
        if (m_action.m_source_user_id == UserData.GetUserId())
        {
            DragonModel.DragonFighting = true;
            MusicManager.Play(Enum_Music.dragon_attack_prepare.ToString(), false, 1f, true);
        }

        // 击中状态，要设置建筑scale
        MapTileBase map_tile = MapModel.GetTile(m_action.m_target_crood);
        // Only these tile types look up the target block; m_block_control was set to null at the
        // start of the redraw, so for other tile types it is still null here.
        if (map_tile.m_server_type == 3 || map_tile.m_server_type == 9 ||
            map_tile.m_server_type == 13 || map_tile.m_server_type == 12
            || map_tile.m_server_type == 14)
        {
            WorldMapCamera world_map_camera = Util.FindInBrother<WorldMapCamera>(this.gameObject);
            MapBlockCreate world_map_create = world_map_camera.m_world_map_creat;
            GameObject go = world_map_create.GetBlock(m_action.m_target_crood);
            if (go != null)
            {
                m_block_control = go.GetComponent<MapBlockControl>();
            }
        }
        if (m_block_control != null)
        {
            m_block_control.SetFightAssset(m_action, DRAGON_FIGHT_STATUS.HIT);
            m_block_control.BeginCheckFight();
        }
        // Lower-case name of the PREPARE attack type, used to build the preparation effect names.
        string type_name = DRAGON_ADDITIONAL_ATTACK_TYPE.PREPARE.ToString().ToLower();
        // 播放怪物受攻击特效
        if (map_tile.m_server_type == 3 ||
            map_tile.m_server_type == 9 ||
            map_tile.m_server_type == 14)
        {
            PlayFightEffect("dragon_attack_effect_monster_" + type_name, fight_root, s_monster_pos_offset);
        }

        string dragon_attack_effect_res_name = DragonSkinModel.GetDragonAttackEffectResName(dragon_skin_id, type_name);
        PlayFightEffect(dragon_attack_effect_res_name, fight_root, -s_monster_pos_offset);
        // The dragon preparation effect is restarted every 1.0333 seconds by RepeatActive until
        // the fight result replaces it.
        StartCoroutine(RepeatActive(m_ui_container["fight_root"][dragon_attack_effect_res_name].transform, 1.0333f));

        // 等待战斗结束
        ActionDetail action = default(ActionDetail);
        ActionParamMarch apm_new = default(ActionParamMarch);
        long cur_time = TimerManager.GameTime();
        // Same wait as in PlayTroopFighttingAnim, except a record missing from both models stops
        // the music and flag and ends the coroutine.
        while (true)
        {
            yield return new WaitForSeconds(0.5F);
            action = ActionModel.GetActionDetail(m_action.m_action_id, DB_STATUS_SELF_FAKE);
            if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                action = MapModel.GetMapAction(m_action.m_action_id);
            }
            if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                Debug.LogError("action update error!:" + m_action.m_action_id);
                if (m_action.m_source_user_id == UserData.GetUserId())
                {
                    MusicManager.Stop(Enum_Music.dragon_attack_prepare.ToString());
                    DragonModel.DragonFighting = false;
                }
                yield break;
            }
            apm_new = (ActionParamMarch)action.m_param;
            if (action.m_time_end > cur_time)
            {
                break;
            }
        }
        if (action.m_action_status != STATUS_MARCH_ATTACK)
        {
            if (action.m_source_user_id == UserData.GetUserId())
            {
                MusicManager.Stop(Enum_Music.dragon_attack_prepare.ToString());
                DragonModel.DragonFighting = false;
            }
            yield break;
        }

        Animator dragon_anim = dragon_tran.GetComponentInChildren<Animator>();
        AnimatorStateInfo info = dragon_anim.GetCurrentAnimatorStateInfo(0);
        // Time to the end of the current loop plus one full loop: normalizedTime 2.3 with a 1.2
        // second clip gives (3 - 2.3 + 1) * 1.2 = 2.04 seconds.
        float left_time = (Mathf.CeilToInt(info.normalizedTime) - info.normalizedTime + 1.0f) * info.length;
        // 保证到攻击状态之后再计算
        yield return new WaitForSeconds(left_time);

		// Type 17 tiles keep the state set by PlayTroopFighttingAnim; other tiles show death or
		// hit-back here.
		if (map_tile.m_server_type != 17 && m_block_control != null)
		{
			if (apm_new.m_has_monster_dead)
			{
				m_block_control.SetFightAssset(action, DRAGON_FIGHT_STATUS.DEAD);
			}
			else
			{
				m_block_control.SetFightAssset(action, DRAGON_FIGHT_STATUS.HIT_BACK);
			}
		}
		// 成功后播放
		float wait_time_effect_boold = 0.25f;
        float wait_time_effect_exp = 0.5f;
        float wait_time_effect_reward = 0.15f;
        float wait_time_effect_challenger_pop = 1.5f;
        float wait_time_effect_upgrade_pop = 2.0f;
        float crit_attack_effect_factor = 1.6f;
        float other_attack_effect_factor = 1.4f;
        // 打击效果
        if (map_tile.m_server_type == 1 ||
            map_tile.m_server_type == 3 ||
            map_tile.m_server_type == 9 ||
            map_tile.m_server_type == 12 ||
            map_tile.m_server_type == 13 ||
            map_tile.m_server_type == 14 ||
			map_tile.m_server_type == 17)
        {
            if (apm_new.m_has_attack_result)
            {
                // 播放龙打击动画
                // 删除原来的打击效果
                if (map_tile.m_server_type == 3 ||
                    map_tile.m_server_type == 9 ||
                    map_tile.m_server_type == 14)
                {
                    // The preparation effects are destroyed by name before the effects for the
                    // actual attack type are loaded in their place.
                    Object.DestroyImmediate(m_ui_container[fight_root]["dragon_attack_effect_monster_" + type_name].gameObject);
                }
                Object.DestroyImmediate(m_ui_container[fight_root][dragon_attack_effect_res_name].gameObject);
                // The lower-case name of the server's additional attack type, such as "crit" for
                // CRIT, selects the result effects and sound.
                type_name = ((DRAGON_ADDITIONAL_ATTACK_TYPE)apm_new.m_additional_attack_type).ToString().ToLower();
                // 播放怪物受攻击特效
                if (map_tile.m_server_type == 3 ||
                    map_tile.m_server_type == 9 ||
                    map_tile.m_server_type == 14)
                {
                    PlayFightEffect("dragon_attack_effect_monster_" + type_name, fight_root, s_monster_pos_offset);
                }
                // 播放龙攻击待机特效
                dragon_attack_effect_res_name = DragonSkinModel.GetDragonAttackEffectResName(dragon_skin_id, type_name);
                PlayFightEffect(dragon_attack_effect_res_name, fight_root, -s_monster_pos_offset);

                if (m_action.m_source_user_id == UserData.GetUserId())
                {
                    MusicManager.Stop(Enum_Music.dragon_attack_prepare.ToString());
                    MusicManager.Play("dragon_attack_" + type_name, false, 1f, false);
                }

                // 回收角色攻击待机特效
                WorldMapCamera.m_gameobject_pool.Return(m_ui_container["fight_root"][dragon_attack_res_name].transform, true);
                // 播放角色最终打击结束效果
                string dragon_skill_attack_res_name = DragonSkinModel.GetDragonSkillAttackResName(dragon_skin_id);
                GetChild(m_task_asset_path, dragon_skill_attack_res_name, (arg1) =>
                {
                    Transform dragon_tran_a = (Transform)arg1;
                    m_ui_container[dragon_tran_a].sortingOrder = GetDepth(10);
                    m_ui_container[dragon_tran_a].sortingLayerID = 3;
                    m_ui_container[dragon_tran_a].parent = m_ui_container["fight_root"].transform;
                    m_ui_container[dragon_tran_a].layer = m_ui_container["fight_root"].layer;
                    m_ui_container[dragon_tran_a].transform.localPosition = -s_monster_pos_offset;
                    m_ui_container[dragon_tran_a].transform.localScale = Vector3.one;
                    m_ui_container[dragon_tran_a].transform.localEulerAngles = Vector3.zero;
                    Util.ReStartAnimtor(dragon_tran_a);
                });
                StartCoroutine(DelayPlayDragonAttackFinish(action, type_name, apm_new, dragon_skin_id));

                //打击动画-此处特效根据命中的类型做区分
                if (action.m_source_user_id == UserData.GetUserId())
                {
                    if (map_tile.m_server_type == 3 ||
                        map_tile.m_server_type == 9 ||
                        map_tile.m_server_type == 12 ||
                        map_tile.m_server_type == 13 ||
                        map_tile.m_server_type == 14)
                    {
                        // 血量
                        yield return new WaitForSeconds(wait_time_effect_boold);
                        ResourceManager.LoadAnimation(fight_root, "animation/dragon_attack_result_monster_blood", () =>
                        {
                            Transform blood_tran = Util.GetTrans(fight_root, "dragon_attack_result_monster_blood");
                            blood_tran.localPosition = s_monster_pos_offset;
                            m_ui_container[blood_tran].sortingLayerID = 5;

                            if (apm_new.m_additional_attack_type == (int)DRAGON_ADDITIONAL_ATTACK_TYPE.CRIT)
                            {
                                // Critical hits scale the pop-ups by 1.6. Heavy, raid and
                                // double hits scale them by 1.4. Other hit kinds keep the prefab scale.
                                blood_tran.localScale = Vector3.one * crit_attack_effect_factor;
                            }
                            else if (apm_new.m_additional_attack_type == (int)DRAGON_ADDITIONAL_ATTACK_TYPE.HEAVY ||
                                apm_new.m_additional_attack_type == (int)DRAGON_ADDITIONAL_ATTACK_TYPE.RAID ||
                                apm_new.m_additional_attack_type == (int)DRAGON_ADDITIONAL_ATTACK_TYPE.DOUBLE)
                            {
                                blood_tran.localScale = Vector3.one * other_attack_effect_factor;
                            }

                            var str = (apm_new.m_target_blood_cost / 100f).ToString("F2") + "%";
                            m_ui_container[blood_tran].text = DocmData.GetEscLabel(33164, str);
                        });
                        // Experience is shown only while the dragon is below max level and gained
                        // some, 0.5 seconds after the blood label, with the number
                        // comma-formatted.
                        if (!DragonModel.HasReachedMaxLevel() && apm_new.m_dragon_get_exp > 0)
                        {
                            // 龙经验
                            yield return new WaitForSeconds(wait_time_effect_exp);
                            ResourceManager.LoadAnimation(fight_root, "animation/dragon_attack_result_dragon_exp", () =>
                            {
                                Transform result_tran = Util.GetTrans(fight_root, "dragon_attack_result_dragon_exp");
                                m_ui_container[result_tran].sortingLayerID = 5;

                                if (apm_new.m_additional_attack_type == (int)DRAGON_ADDITIONAL_ATTACK_TYPE.CRIT)
                                {
                                    result_tran.localScale = Vector3.one * crit_attack_effect_factor;
                                }
                                else if (apm_new.m_additional_attack_type == (int)DRAGON_ADDITIONAL_ATTACK_TYPE.HEAVY ||
                                apm_new.m_additional_attack_type == (int)DRAGON_ADDITIONAL_ATTACK_TYPE.RAID ||
                                    apm_new.m_additional_attack_type == (int)DRAGON_ADDITIONAL_ATTACK_TYPE.DOUBLE)
                                {
                                    result_tran.localScale = Vector3.one * other_attack_effect_factor;
                                }
                                m_ui_container[result_tran].active = true;
                                m_ui_container[result_tran].text = DocmData.GetEscLabel(33163, Util.LongValueToCommaString(apm_new.m_dragon_get_exp));
                                result_tran.localPosition = -s_monster_pos_offset;
                                // 升级
                                if (apm_new.m_has_dragon_level_up)
                                {
                                    PlayFightEffect("dragon_attack_upgrade", fight_root, -s_monster_pos_offset);
                                    if (m_action.m_source_user_id == UserData.GetUserId())
                                    {
                                        MusicManager.Play(Enum_Music.dragon_attack_levelup.ToString(), false, 1f, false);
                                    }
                                }
                            });
                        }
                    }
                }
                // 奖励骨头道具
                if (apm_new.m_has_attack_result && apm_new.m_dragon_attack_reward_list.Count > 0 &&
                    action.m_source_user_id == UserData.GetUserId())
                {
                    if (map_tile.m_server_type == 3 ||
                        map_tile.m_server_type == 9 ||
                        map_tile.m_server_type == 12 ||
                        map_tile.m_server_type == 13 || 
                        map_tile.m_server_type == 14)
                    {
                        yield return new WaitForSeconds(wait_time_effect_reward);
                        Hashtable hash_param = new Hashtable();
                        hash_param.Add("stay_time", 1.2f);
                        hash_param.Add("anim_type", 1);
                        hash_param.Add("play_sound", true);

                        Camera camera = NGUITools.FindCameraForLayer(fight_root.gameObject.layer);
                        hash_param.Add("start_screen_pos", camera.WorldToScreenPoint(fight_root.TransformPoint(s_monster_pos_offset)));
                        hash_param.Add("reward_list", apm_new.m_dragon_attack_reward_list);
                        MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_play_collect_reward"), hash_param);
                    }
                }
                // The challenge reward window is queued only when the monster died on a type 9
                // tile and the brief has rewards, to open 1.5 seconds later.
                if (apm_new.m_has_monster_dead && map_tile.m_server_type == 9)
                {
                    // 掉落挑战奖励
                    m_challenger_reward_brief = PopTipsCtl.GetChallengerRewardBrief();
                    if (m_challenger_reward_brief.m_is_valid && m_challenger_reward_brief.m_reward_list.Count > 0)
                    {
                        DelayOpenDragonChallengerRewardWindow(wait_time_effect_challenger_pop);
                    }
                }
                // 角色升级
                if (apm_new.m_has_dragon_level_up && action.m_source_user_id == UserData.GetUserId())
                {
                    // Started on the pop window helper's component so it keeps running even if
                    // this arrow's coroutines are stopped; it clears DragonFighting after 2
                    // seconds.
                    PopWindowModel.GetPopWindowHelper().StartCoroutine(
                        DelayOpenDragonUpgradeWindow(wait_time_effect_upgrade_pop));
                }
            }
        }
        // Keeps the result on screen until the action leaves the attack status, then returns the
        // fight models, releases the block and clears the fighting flag.
        while(true)
        {
            action = ActionModel.GetActionDetail(m_action.m_action_id, DB_STATUS_SELF_FAKE);
            if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                action = MapModel.GetMapAction(m_action.m_action_id);
            }
            if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                if (m_action.m_source_user_id == UserData.GetUserId())
                {
                    Debug.LogError("action update error!:" + m_action.m_action_id);
                    DragonModel.DragonFighting = false;
                }
                yield break;
            }
            apm_new = (ActionParamMarch)action.m_param;
            if (action.m_action_status != STATUS_MARCH_ATTACK)
            {
                break;
            }
            yield return new WaitForSeconds(0.5F);
		}
        ReturnChild(m_ui_container["fight_root"].transform);
        if (m_block_control != null)
        {
            m_block_control.SetMapBlock(false);
            m_block_control = null;
        }
        if (m_action.m_source_user_id == UserData.GetUserId())
        {
            DragonModel.DragonFighting = false;
        }
    }

    private IEnumerator RepeatActive(Transform root, float repeat_time)
    {
        // Switching off and on restarts the effect; the loop ends only when root compares equal to
        // null or the coroutine is stopped.
        while (root != null)
        {
            m_ui_container[root].active = false;
            m_ui_container[root].active = true;
            yield return new WaitForSeconds(repeat_time);
        }
    }

    /// <summary>
    /// 延时打开dragon挑战奖励窗口
    /// </summary>
    /// <param name="delay_time"></param>
    private void DelayOpenDragonChallengerRewardWindow(float delay_time)
    {
        PopWindowItem popwindow_item = new PopWindowItem();
        Hashtable param = new Hashtable();
        param.Add("reward_brief", m_challenger_reward_brief);
        popwindow_item.m_param = param;
        popwindow_item.m_plugin_name = "DragonChallengerReward";
        popwindow_item.m_display_order = 0;
        // The queue opens the window once realtimeSinceStartup reaches this time, using the brief
        // stored in m_challenger_reward_brief.
        popwindow_item.m_pop_statrt_up_time = Time.realtimeSinceStartup + delay_time;
        popwindow_item.m_can_pop = null;
        PopWindowModel.AddPopWindowItem(popwindow_item);
    }

    /// <summary>
    /// 延时打开配龙升级窗口
    /// </summary>
    /// <param name="dealy_time"></param>
    /// <returns></returns>
    private IEnumerator DelayOpenDragonUpgradeWindow(float dealy_time)
    {
        // Waits and then clears DragonFighting for the player's own action; it opens no window
        // itself.
        yield return new WaitForSeconds(dealy_time);
        if (m_action.m_source_user_id == UserData.GetUserId())
        {
            DragonModel.DragonFighting = false;
        }
    }

    /// <summary>
    /// 延迟播放最后动画
    /// </summary>
    /// <param name="action"></param>
    /// <param name="type_name"></param>
    /// <returns></returns>
    private IEnumerator DelayPlayDragonAttackFinish(ActionDetail action, string type_name, ActionParamMarch apm, int dragon_skin_id)
    {
        string dragon_skill_attack_res_name = DragonSkinModel.GetDragonSkillAttackResName(dragon_skin_id);
        // Waits for the skill-attack model's animation length before returning it to the pool and
        // loading the idle model in its place.
        yield return StartCoroutine(WaitForAnimatorFinish(m_ui_container["fight_root"][dragon_skill_attack_res_name].transform));
        WorldMapCamera.m_gameobject_pool.Return(m_ui_container["fight_root"][dragon_skill_attack_res_name].transform, true);
        // 播放角色站立
        string dragon_idle_res_name = DragonSkinModel.GetDragonIdleResName(dragon_skin_id);
        GetChild(m_task_asset_path, dragon_idle_res_name, (arg1) =>
        {
            Transform dragon_tran = (Transform)arg1;
            m_ui_container[dragon_tran].sortingOrder = GetDepth(10);
            m_ui_container[dragon_tran].sortingLayerID = 3;
            m_ui_container[dragon_tran].parent = m_ui_container["fight_root"].transform;
            m_ui_container[dragon_tran].layer = m_ui_container["fight_root"].layer;
            m_ui_container[dragon_tran].transform.localPosition = -s_monster_pos_offset;
            m_ui_container[dragon_tran].transform.localScale = Vector3.one;
            m_ui_container[dragon_tran].transform.localEulerAngles = Vector3.zero;
            Util.ReStartAnimtor(dragon_tran);
        });

		// 攻击完成，播放受到攻击动画
		if (!apm.m_has_monster_dead && m_block_control != null)
        {
            m_block_control.SetFightAssset(action, DRAGON_FIGHT_STATUS.HIT_FINISH);
        }
    }

    /// <summary>
    /// 等待对应动画播放完毕
    /// </summary>
    /// <param name="trans_root"></param>
    private IEnumerator WaitForAnimatorFinish(Transform trans_root)
    {
        List<Animator> anims = new List<Animator>();
        Util.GetAllWidget<Animator>(trans_root, ref anims);
        // The wait is the length reported by Util.GetAnimtorLength for the model.
        float len = Util.GetAnimtorLength(trans_root);
        yield return new WaitForSeconds(len);
    }

    private void PlayFightEffect(string effect_name, Transform effect_parent, Vector3 pos)
    {
        // Loads "animation/" plus the name under the parent and finds the result by the same name;
        // if it is not found, nothing is set.
        ResourceManager.LoadAnimation(effect_parent, "animation/" + effect_name, () =>
        {
            Transform effect_tran = Util.GetTrans(effect_parent, effect_name);
            if (effect_tran != null)
            {
                m_ui_container[effect_tran].transform.localScale = Vector3.one;
                m_ui_container[effect_tran].transform.localPosition = pos;
                m_ui_container[effect_tran].transform.localEulerAngles = Vector3.zero;
                m_ui_container[effect_tran].layer = m_ui_container[effect_parent].layer;
                m_ui_container[effect_tran].sortingLayerID = 5;
                m_ui_container[effect_tran].renderQueue = 5000;

                // An "effect_under" child moves to sorting layer 2 and, when a target block asset
                // exists, to one render queue below it (for example 2999 below 3000), so it is
                // drawn just before the block.
                if (m_ui_container[effect_tran]["effect_under"] != null)
                {
                    m_ui_container[effect_tran]["effect_under"].sortingLayerID = 2;
                    if (m_block_control != null && m_block_control.m_map_ins_obj.m_main_asset != null)
                    {
                        m_ui_container[effect_tran]["effect_under"].renderQueue = 
                            m_ui_container[m_block_control.m_map_ins_obj.m_main_asset].renderQueue - 1;
                    }
                }
            }
        });
    }

    void ReturnChild(Transform parent)
    {
        if (parent != null)
        {
            PrefabCtrl.StopLoadPrefab(parent);
            // Child 0 is taken each pass, so the loop ends only if every pass removes it from
            // parent; DestroyImmediate is used because Destroy would leave the child attached
            // until the end of the frame.
            while (parent.childCount > 0)
            {
                Transform child = parent.GetChild(0);
                // Children whose name the pool knows go back to the pool; others are destroyed.
                if (WorldMapCamera.m_gameobject_pool.Check(child.name))
                {
                    WorldMapCamera.m_gameobject_pool.Return(child, true);
                }
                else
                {
                    Object.DestroyImmediate(child.gameObject);
                }
            }
        }
    }

    void GetChild(string asset_path, string asset_name, Callback<Object> callback)
    {
        // Pooled assets call back at once; otherwise the asset is loaded, added to the pool and
        // taken out again, so the callback may run in a later frame and callers set everything
        // relative to the parent.
        if (WorldMapCamera.m_gameobject_pool.Check(asset_name))
        {
            Transform child = WorldMapCamera.m_gameobject_pool.Get(asset_name);
            if (callback != null) { callback.Invoke(child); }
        }
        else
        {
            ResourceManager.Load(asset_path + asset_name, (obj) =>
            {
                if (obj != null)
                {
                    if (!s_loaded_asset_list.Contains(asset_path + asset_name))
                    {
                        s_loaded_asset_list.Add(asset_path + asset_name);
                    }
                    WorldMapCamera.m_gameobject_pool.Add(obj as GameObject);
                    Transform child = WorldMapCamera.m_gameobject_pool.Get(asset_name);
                    if (callback != null)
                    {
                        if (child != null)
                        {
                            callback.Invoke(child);
                        }
                        else
                        {
                            // A loaded asset the pool cannot hand out is reported and its callback
                            // is never called; a failed load calls nothing at all.
                            BuglyAgent.ReportException("Asset Error", "WorldMapArrow.GetChild:" + asset_name + " is null", string.Empty);
                        }
                    }
                }
            });
        }
    }

    void ReturnAllChild()
    {
        // Footprints moved under "foot_print_root" are brought back first so the arrow_root return
        // below collects them.
        MoveNameBack();
        ReturnChild(m_ui_container["arrow_root"].transform);
        ReturnChild(m_ui_container["road"].transform);
        ReturnChild(m_ui_container["circle"].transform);
        ReturnChild(m_ui_container["fight_root"].transform);
        ReturnChild(m_ui_container["dragon"].transform);

        if (m_action.m_source_user_id == UserData.GetUserId())
        {
            try
            {
                // The cast is guarded so an action whose parameter is not a march only logs
                // instead of throwing.
                if (((ActionParamMarch)m_action.m_param).m_has_dragon)
                {
                    MusicManager.Stop(Enum_Music.dragon_attack_prepare.ToString());
                }
            }
            catch (Exception)
            {
                Debug.Log("This action is not dragon action");
            }
        }
    }

    void Update()
    {
        // Runs every fifth frame while the arrow is running, sliding each footprint texture's UV y
        // by m_arrow_speed.
        if (Time.frameCount % 5 == 0 && m_is_running)
        {
            foreach (var item in foot_print_list)
            {
                var tex_list = item.GetComponentsInChildren<UITexture>();
                foreach (var tex in tex_list)
                {
                    float now_y = tex.uvRect.y - m_arrow_speed; // 插值后区间正数不超1
                    // Wraps the offset into 0 to 1: 0.02 - 0.03 = -0.01 becomes 0.99.
                    if (now_y < 0) { now_y += 1; }
                    Rect rect = tex.uvRect;
                    rect.y = now_y;
                    tex.uvRect = rect;
                }
            }
        }
    }
}
