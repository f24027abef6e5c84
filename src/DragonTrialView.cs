/*
 * Runs a trial window in which a dragon attacks a monster. Before anything is built, it waits for
 * the monster animation bundles to download. It then places pooled monster and dragon animation
 * prefabs and fills the buttons, costs and a countdown from the base-info and monster records that
 * arrive in hashtables. Each attack result runs a chain: the monster hit clip gives way to idle
 * (or to a death clip and then the lucky bag once attacks run out), the dragon attack clip and
 * fire effect play before the idle dragon returns, and a reward icon flies along a curve to a
 * random slot. Coroutines are started and stopped by string name, so ReturnAllAnim(true) and
 * view_close halt sequences that are still running before their objects go back to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class DragonTrialView : WindowBaseView
{
    /// <summary>
    /// Fetched from the window root in view_init; view_open plays it forward, and view_close plays
    /// it backward or hides the root when it is missing.
    /// </summary>
    private UIPlayTween m_play_tween; //窗口播放器
    /// <summary>
    /// Cap on reward item instances. Once m_reward_total_num passes it, GetRewardItem and
    /// GetRandomRewardItem reuse the oldest item instead of instantiating, e.g. the 61st request
    /// takes item 0 and moves it to the back of the list.
    /// </summary>
    private const int REWARD_MAX = 60;
    /// <summary>
    /// Suffix of each reward item's object name; SetRewardDetail prefixes it with Util.AddParam of
    /// the running reward count.
    /// </summary>
    private const string REWARD_ITEM_NAME = "reward_item";
    private const int REWARD_MAX_NUM = 100;

    //奔放数据
    private DragonTrialMonster m_monster; //怪物数据
    /// <summary>
    /// Replaced by every handler that receives "base_info"; view_refresh reads the old m_cur_status
    /// before replacing it, so this must already be set by view_open.
    /// </summary>
    private DragonTrialBaseInfo m_base_info; //基础数据

    //奔放变量
    //组件生成
    private GameObject m_temp; //临时GameObject
    /// <summary>
    /// Holds whichever one-shot monster clip is showing (appear, hit or dead) under anim_root;
    /// DelayLoadMainAnimation and DelayLoadLuckyBag return it to the pool and null it when the clip
    /// is done.
    /// </summary>
    private GameObject m_monster_anim_obj; //怪物待机
    /// <summary>
    /// Looping idle monster clip placed under main_root after the one-shot clip has finished.
    /// </summary>
    private GameObject m_monster_main_obj; //怪物动画

    /// <summary>
    /// Idle flying dragon; DragonAttack removes it for the attack clip and
    /// DelayLoadDragonMainAnimation puts it back.
    /// </summary>
    private GameObject m_dragon_main_obj; //龙动画
    /// <summary>
    /// Dragon attack clip shown during one attack; returned either by the delayed restore or by the
    /// next DragonAttack.
    /// </summary>
    private GameObject m_dragon_attack_obj; //龙攻击

    /// <summary>
    /// Fire effect of the current attack, normal or heavy according to m_cur_status.
    /// </summary>
    private GameObject m_dragon_attack_special_obj; //龙喷火动画

    //奖励移动动画
    private Transform m_reward_anim_start_trans;
    /// <summary>
    /// Parent for extra flying icons cloned by GetAnimTrans.
    /// </summary>
    private Transform m_reward_anim_start_root;

    /// <summary>
    /// The flying icon grows to twice its size over 0.4 s while travelling its path over 0.8 s;
    /// GetReward waits the full drop time before filling the target slot.
    /// </summary>
    private Vector3 m_top_reward_scale = new Vector3(2f, 2f, 2f);
    private float m_top_reward_scale_time = 0.4f;
    private float m_top_reward_drop_time = 0.8f;

    /// <summary>
    /// World position of the template icon, captured in view_init; every flying icon is reset to it
    /// before and after a flight.
    /// </summary>
    private Vector3 m_reward_anim_start_pos;
    private Vector3 m_reward_scale_start_pos;
    private Vector3 m_reward_anim_end_pos;

    /// <summary>
    /// Count of reward items requested since opening. It drives the REWARD_MAX reuse threshold and
    /// the widget depth, so later rewards draw above earlier ones.
    /// </summary>
    private int m_reward_total_num;

    /// <summary>
    /// Instantiated reward items, oldest first. Order matters: reuse takes index 0, and
    /// PlayCollectEffect reads the first 30.
    /// </summary>
    private List<Transform> m_reward_need_trans; //奖品基础TransInstant
    /// <summary>
    /// Rewards in the order they were collected; PlayCollectEffect pairs its entries index by index
    /// with m_reward_need_trans.
    /// </summary>
    private List<Reward> m_total_reward_list; //奖品记录List

    /// <summary>
    /// Local-space corners of the two drop areas, read once in view_init; RandomAssignRewardItem
    /// picks a point in the rectangle spanned by each pair.
    /// </summary>
    private Vector3 m_top_right_at_top;
    private Vector3 m_bottom_left_at_top;
    private Vector3 m_top_right_at_bottom;
    private Vector3 m_bottom_left_at_bottom;

    /// <summary>
    /// Template that reward items are cloned from.
    /// </summary>
    private Transform m_reward_item_trans;

    /// <summary>
    /// Free list of flying icons: GetAnimTrans takes from the front, and ReturnTopRewardAnimTrans
    /// appends.
    /// </summary>
    private List<Transform> m_top_reward_anim_need_trans;
    /// <summary>
    /// Every flying icon ever created, including the template; ReturnAllRewardAnimTrans rebuilds
    /// the free list from it.
    /// </summary>
    private List<Transform> m_top_reward_total_trans;
    //动画资源生成
    private string m_ani_path = "prefab/scene/WorldMap/Animation/";
    /// <summary>
    /// These defaults are replaced in view_init by the names that DragonSkinModel gives for the
    /// current dragon skin.
    /// </summary>
    private string m_dragon_normal_anim_asset = "dragontrialfly-0"; //龙普通待机动画
    private string m_dragon_attack_anim_asset = "dragontrialattack-0"; //龙攻击时的龙动画 对象键
    private string m_attack_anim_split = "animation/"; //攻击时的龙动画 对象分割键
    private string m_dragon_normal_attack_anim = "dragon_attack_effect_normal"; //特效对象 普攻
    private string m_dragon_violent_attack_anim = "dragon_attack_effect_heavy"; //特效对象 猛击

    //动画对象池
    private GameObjectPool m_obj_pool = new GameObjectPool();

    //龙攻击需要排队
    private List<int> m_attack_operate_queue; //动作队列
    /// <summary>
    /// Static, so the counter keeps rising across openings and instances. It only labels entries in
    /// m_attack_operate_queue, which is used purely for its count.
    /// </summary>
    private static int m_attack_times = 0; //动作次数

    //关闭窗口的锁
    bool m_can_close_window = true;

    //动态资源加载
    private List<string> m_resouce_list;

    /// <summary>
    /// Seconds until the trial ends. It is computed once from game time and then decremented
    /// locally by set_time_desc.
    /// </summary>
    private long m_time_left;




    /// <summary>
    /// Setup happens in view_init rather than here.
    /// </summary>
    public DragonTrialView()
    {
    }

    /// <summary>
    /// Resolves named children, caches start positions and drop-area corners, seeds the flying-icon
    /// lists with the template icon, and swaps the default asset names for those of the current
    /// dragon skin. Every list created here is assumed to be non-null by all later handlers.
    /// </summary>
    public override void view_init(System.Collections.Hashtable map)
    {
        base.view_init(map);

        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_ui_container.Prepare(new string[] { "dragon_trial_page", "decorate_root",
            "monster_info_root","dragon_info_root","dragon_trial_base_root","obj_pool_root"});
        m_reward_anim_start_trans = m_ui_container["reward_start_root"]["reward_icon"].transform;
        m_reward_anim_start_root = m_ui_container["reward_start_root"].transform;
        m_reward_total_num = 0;
        m_reward_need_trans = new List<Transform>();

        m_top_right_at_top = m_ui_container["reward_root"]["top_right_root"]["top_right"].transform.localPosition;
        m_bottom_left_at_top = m_ui_container["reward_root"]["top_right_root"]["bottom_left"].transform.localPosition;
        m_top_right_at_bottom = m_ui_container["reward_root"]["bottom_left_root"]["top_right"].transform.localPosition;
        m_bottom_left_at_bottom = m_ui_container["reward_root"]["bottom_left_root"]["bottom_left"].transform.localPosition;

        m_reward_item_trans = m_ui_container["reward_root"]["top_right_root"]["reward_item"].transform;
        m_reward_anim_start_pos = m_reward_anim_start_trans.position;
        m_reward_anim_end_pos = new Vector3(507, -200, 0);

        m_reward_scale_start_pos = new Vector3(124, 36, 0);

        m_top_reward_anim_need_trans = new List<Transform>();
        // The template icon itself is the first free flying icon, so the first reward reuses it
        // before any clone is made.
        m_top_reward_anim_need_trans.Add(m_reward_anim_start_trans);

        m_top_reward_total_trans = new List<Transform>();
        m_top_reward_total_trans.AddRange(m_top_reward_anim_need_trans);

        m_total_reward_list = new List<Reward>();

        m_attack_operate_queue = new List<int>();

        // Pooled prefabs are kept under obj_pool_root while they are not in use.
        m_obj_pool.Init(m_ui_container["obj_pool_root"].transform);

        // Read once per view_init, so a skin change applies only when the view is initialised
        // again.
        int cur_dragon_shin_id = DragonSkinModel.GetCurrDragonSkinId();
        m_dragon_normal_anim_asset = DragonSkinModel.GetDragonTrialFlyResName(cur_dragon_shin_id);
        m_dragon_attack_anim_asset = DragonSkinModel.GetDragonTrialAttackResName(cur_dragon_shin_id);
        m_dragon_normal_attack_anim = DragonSkinModel.GetDragonTrialNormalAtkEffResName(cur_dragon_shin_id);
        m_dragon_violent_attack_anim = DragonSkinModel.GetDragonTrialHeavyAtkEffResName(cur_dragon_shin_id);
    }

    //开启窗口
    public override IEnumerator view_open(System.Collections.Hashtable map)
    {
        // Activates the root before the tween, so the open animation is visible.
        Util.SetActive(m_trans, true);

        //tween播放器执行开窗播放
        m_play_tween.Play(true);

        // m_monster must be set before the download check, because the resource list is built from
        // it.
        m_monster = (DragonTrialMonster)map["monster"];

        // Nothing below may load monster prefabs until every bundle in the list is on disk.
        yield return StartCoroutine("check_resource_download");

        // Hiding the pool root keeps idle pooled prefabs out of view.
        m_ui_container["obj_pool_root"].active = false;
        m_reward_total_num = 0;
        // Clears clips and stops coroutines left from a previous opening before new ones are
        // placed.
        ReturnAllAnim(true);
        // Must run before InitMonsterRoot, which reads m_base_info for the lucky bag icon.
        SetAttackBaseInfo(map);
        ReInitObjInstantList();
        InitDragonRoot(map);
        InitMonsterRoot(map);

        SetDragonTrialBaseInfo(map);

        // view_close already destroyed the reward item instances, so only the stale references and
        // reward records are dropped here.
        ReturnAllRewardAnimTrans();
        m_reward_need_trans.Clear();
        m_total_reward_list.Clear();
    }

    // check resource download
    private IEnumerator check_resource_download()
    {
        // Built once and kept across openings; entries are removed as they finish, so a later
        // opening rechecks only what was still missing.
        if (m_resouce_list == null)
        {
            m_resouce_list = DragonTrialModel.GetMonsterAnimNameList(m_monster);
        }

        // Walks backward so RemoveAt does not shift unvisited entries.
        for (int i = m_resouce_list.Count - 1; i >= 0; i--)
        {
            if (AssetUpdateManager.IsAssetDownloaded("asset_bundle", m_resouce_list[i], true, 11))
            {
                m_resouce_list.RemoveAt(i);
            }
        }

        UiUtil.CleanWeakLoad(m_ui_container["week_load_root"].transform);
        // When something is still missing, the main panels are hidden and a loading indicator is
        // shown in week_load_root until the loop below ends.
        if (m_resouce_list.Count > 0)
        {
            m_ui_container["decorate_root"].active = false;
            m_ui_container["footer"].active = false;
            m_ui_container["dragon_trial_base_root"].active = false;
            UiUtil.LoadWeadLoad(m_ui_container["week_load_root"].transform, Vector3.zero, NGUIMath.CalculateRelativeWidgetBounds(m_ui_container["week_load_root"].transform));
        }

        // Polls once per second. A name is dropped either when AssetUpdateManager does not know
        // its key or when the bundle is reported downloaded, so an unknown name does not keep the
        // window waiting.
        while (m_resouce_list.Count > 0)
        {
            for (int i = m_resouce_list.Count - 1; i >= 0; i--)
            {
                if (!AssetUpdateManager.HasAssetKey(m_resouce_list[i]) ||
                    AssetUpdateManager.IsAssetDownloaded("asset_bundle", m_resouce_list[i], false, 10))
                {
                    m_resouce_list.RemoveAt(i);
                }
            }

            yield return new WaitForSeconds(1);
        }

        // Restores the panels hidden above; this also runs when nothing was missing, so they are
        // always visible after the check.
        m_ui_container["decorate_root"].active = true;
        m_ui_container["footer"].active = true;
        m_ui_container["dragon_trial_base_root"].active = true;
        UiUtil.CleanWeakLoad(m_ui_container["week_load_root"].transform);
    }

    /// <summary>
    /// The back button only plays the collect effect for the gathered rewards; the window is not
    /// closed here.
    /// </summary>
    public void view_back_btn(System.Collections.Hashtable map)
    {
        PlayCollectEffect();
    }

    //关闭窗口
    public override IEnumerator view_close(System.Collections.Hashtable map)
    {
        // Stops every coroutine on this component first, so no reward flight or animation chain
        // touches objects being recycled below.
        StopAllCoroutines();

        ReturnAllAnim(true);
        // Destroys the reward item instances; view_open then only clears the list.
        ReturnAllRewardTrans();
        ReturnAllRewardAnimTrans();

        // set_time_desc is not cancelled here; it stops itself once the root is inactive.
        CancelInvoke("RefreshNextFreeAttackTime");
        CancelInvoke("CheckDragonTrialNeedClose");

        //tween播放器执行关窗播放
        if (m_play_tween != null)
            m_play_tween.Play(false);
        else
            m_ui_container[m_trans].active = false;
        yield break;
    }

    /// <summary>
    /// Handles the result of one attack. is_attack=true leaves the HP bar alone because GetReward
    /// updates it after its delay; then the hit, dragon attack and reward sequences start.
    /// </summary>
    public void view_trial_bg(System.Collections.Hashtable map) //怪物战后动作
    {
        m_monster = (DragonTrialMonster)map["monster"];
        SetAttackBaseInfo(map);
        SetMonsterBaseInfo(map, true);
        SetDragonAttackDetail(map);
    }

    /// <summary>
    /// Three-stage handler. Step 0 hides the real button and opens a guide mask at its screen
    /// rectangle, step 1 shows it again and closes the mask, and any other step applies the new
    /// attack mode.
    /// </summary>
    public void view_violent_btn(System.Collections.Hashtable map)
    {
        int request_step = (int)map["request_step"];
        System.Collections.Hashtable param = (System.Collections.Hashtable)map["action_param"];
        Transform button = (Transform)param["button"];
        if (request_step == 0)
        {
            System.Collections.Hashtable msg_map = new System.Collections.Hashtable();
            // Projects the button through the window camera, so the mask lines up with it on
            // screen.
            Camera camera = m_camera_obj.m_camera.GetComponent<Camera>();
            Vector3 screenPos = camera.WorldToScreenPoint(button.position);

            msg_map.Add("status", BUTTON_GUIDE_STATUS.NORMAL_ONLY);
            msg_map.Add("button", button);
            msg_map.Add("bounds", NGUIMath.CalculateRelativeWidgetBounds(button));
            msg_map.Add("screen_pos", screenPos);
            msg_map.Add("camera", camera);

            m_ui_container[button].active = false;
            MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), msg_map);
        }
        else if (request_step == 1)
        {
            m_ui_container[button].active = true;
            MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), null);
        }
        else
        {
            SetAttackBaseInfo(map);
            ChangeMode(map);
        }
    }

    /// <summary>
    /// Same three stages as view_violent_btn, applied to the normal-attack button.
    /// </summary>
    public void view_normal_btn(System.Collections.Hashtable map)
    {
        int request_step = (int)map["request_step"];
        System.Collections.Hashtable param = (System.Collections.Hashtable)map["action_param"];
        Transform button = (Transform)param["button"];
        if (request_step == 0)
        {
            System.Collections.Hashtable msg_map = new System.Collections.Hashtable();
            Camera camera = m_camera_obj.m_camera.GetComponent<Camera>();
            Vector3 screenPos = camera.WorldToScreenPoint(button.position);

            msg_map.Add("status", BUTTON_GUIDE_STATUS.NORMAL_ONLY);
            msg_map.Add("button", button);
            msg_map.Add("bounds", NGUIMath.CalculateRelativeWidgetBounds(button));
            msg_map.Add("screen_pos", screenPos);
            msg_map.Add("camera", camera);

            m_ui_container[button].active = false;
            MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), msg_map);
        }
        else if (request_step == 1)
        {
            m_ui_container[button].active = true;
            MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), null);
        }
        else
        {
            SetAttackBaseInfo(map);
            ChangeMode(map);
        }
    }

    /// <summary>
    /// Rebuilds animations only when the attack mode changes; any other base-info change is stored
    /// without touching the UI.
    /// </summary>
    public void view_refresh(System.Collections.Hashtable map)
    {
        int cur_status = m_base_info.m_cur_status;
        m_base_info = (DragonTrialBaseInfo)map["base_info"];
        if (cur_status != m_base_info.m_cur_status)
        {
            SetAttackBaseInfo(map);
            ChangeMode(map);
        }
    }

    public void view_set_dragonshard_btn_active(System.Collections.Hashtable map)
    {
        SetGetDragonShardBtnStatus(true);
    }

    public void view_get_dragonshard_btn(System.Collections.Hashtable map)
    {
        SetGetDragonShardBtnStatus(false);
    }

    /// <summary>
    /// ReturnAllAnim(false) recycles only the monster clips, so the dragon and its running
    /// coroutines carry on while the bag is shown.
    /// </summary>
    public void view_lucky_bag_appera(System.Collections.Hashtable map) //开启宝藏动作
    {
        m_monster = (DragonTrialMonster)map["monster"];
        SetMonsterBaseInfo(map); //设置怪物信息
        SetAttackBaseInfo(map);
        ReturnAllAnim(false); //隐藏龙动画
        m_ui_container["lucky_bag_root"]["lucky_bag_icon"].icon = m_base_info.m_lucky_bag_icon_name;
    }

    public void view_lucky_bag_collect_callback(System.Collections.Hashtable map) //收集宝藏回调
    {
        SetAttackBaseInfo(map);
        ChangeMode(map);
        ReturnAllRewardAnimTrans();
    }

    public void view_get_dragonshard_btn_callback(System.Collections.Hashtable map)
    {
        SetAttackBaseInfo(map);
    }

    /// <summary>
    /// Each reward from the bag gets a new or reused slot at the given world position; it is also
    /// recorded so that the collect effect includes it.
    /// </summary>
    public void view_lucky_bag_get_reward(System.Collections.Hashtable map)
    {
        Vector3 m_reward_start_pos = (Vector3)map["pos"];
        Transform cur_trans = GetRewardItem(m_reward_start_pos);
        Reward m_reward = (Reward)map["reward"];
        SetRewardDetail(m_reward, cur_trans);
        m_total_reward_list.Add(m_reward);
    }

    //切换模式
    public void InitMonsterRoot(System.Collections.Hashtable map) //刷新怪物相关界面统合
    {
        m_monster = (DragonTrialMonster)map["monster"];
        SetMonsterBaseInfo(map);
        if (m_monster.m_has_lucky_bag || m_monster.m_cur_attack_times >= m_monster.m_total_attack_times)
        {
            m_ui_container["lucky_bag_root"].active = true;
            m_ui_container["lucky_bag_root"]["lucky_bag_icon"].icon = m_base_info.m_lucky_bag_icon_name;
        }
        else
        {
            m_ui_container["lucky_bag_root"].active = false;
            for (int i = 0; i < m_top_reward_anim_need_trans.Count; i++)
                m_ui_container[m_top_reward_anim_need_trans[i]].active = false;
            InitMonsterAnim(); //刷新怪物动作 包括main 和 待机
        }
    }

    /// <summary>
    /// Both branches recycle all animations and stop their coroutines before rebuilding the dragon;
    /// only the branch without a bag rebuilds the monster.
    /// </summary>
    public void ChangeMode(System.Collections.Hashtable map)
    {
        m_monster = (DragonTrialMonster)map["monster"];
        SetMonsterBaseInfo(map); //设置怪物信息
        if (m_monster.m_has_lucky_bag)
        {
            ReturnAllAnim(true);
            InitDragonRoot(map); //刷新龙动画
            m_ui_container["lucky_bag_root"].active = true;
            m_ui_container["lucky_bag_root"]["lucky_bag_icon"].icon = m_base_info.m_lucky_bag_icon_name;
        }
        else
        {
            m_ui_container["lucky_bag_root"].active = false;
            ReturnAllAnim(true);
            InitMonsterAnim(); //刷新怪物动作 包括main 和 待机
            InitDragonRoot(map); //刷新龙动画
        }
    }

    //动画初始化 怪物
    public void InitMonsterAnim()
    {
        // Clip names follow type-id-1-appear-a1 for the entry clip and type-id-1-a1 for idle, e.g.
        // type "m" and id 3 give "m-3-1-appear-a1" and "m-3-1-a1".
        string mainAssetName = m_monster.m_monster_type + "-" + m_monster.m_monster_id + "-1-appear-a1";
        string idleAssnetName = m_monster.m_monster_type + "-" + m_monster.m_monster_id + "-1-a1";

        // Get runs right after this call without waiting, so the loaded object has to be in the
        // pool by then.
        if (!m_obj_pool.Check(mainAssetName))
            PrefabCtrl.LoadPrefab(m_ui_container["obj_pool_root"]["monster_main_root"].transform, m_ani_path + mainAssetName,
            (GameObject obj) =>
            {
                m_temp = obj;
                m_obj_pool.Add(obj);
            });

        m_monster_anim_obj = null;
        m_monster_anim_obj = m_obj_pool.Get(mainAssetName).gameObject;
        m_monster_anim_obj.transform.parent = m_ui_container["monster_info_root"]["anim_root"].transform;
        m_monster_anim_obj.transform.localPosition = Vector3.zero;
        SetAnimDepth(m_monster_anim_obj.transform);

        // Passes the idle clip name on; the coroutine swaps it in once the appear clip ends.
        StartCoroutine("DelayLoadMainAnimation", idleAssnetName);
    }

    /// <summary>
    /// Waits one frame so the animators have a current state. It then waits out each animator: the
    /// clip length for "appear" animators, a fixed 1.4 s for "hit" animators, and no wait for any
    /// other. After that it replaces the one-shot clip with the idle clip under main_root.
    /// </summary>
    public IEnumerator DelayLoadMainAnimation(string main_asset_name)
    {
        Transform main_root = m_ui_container["monster_info_root"]["main_root"].transform;
        // Without this frame the animator state below could still be unset.
        yield return new WaitForEndOfFrame();

        List<Animator> anims = new List<Animator>();
        Util.GetAllWidget<Animator>(m_monster_anim_obj.transform, ref anims);
        while (anims.Count > 0)
        {
            if (anims[0].gameObject.name.Contains("appear"))
            {
                AnimatorStateInfo _info = anims[0].GetCurrentAnimatorStateInfo(0);
                yield return new WaitForSeconds(_info.length);
            }
            else if (anims[0].gameObject.name.Contains("hit"))
            {
                yield return new WaitForSeconds(1.4f);
            }
            anims.RemoveAt(0);
        }

        m_obj_pool.Return(m_monster_anim_obj.transform, true);
        m_monster_anim_obj = null;

        if (!m_obj_pool.Check(main_asset_name))
            PrefabCtrl.LoadPrefab(m_ui_container["obj_pool_root"]["monster_main_root"].transform, m_ani_path + main_asset_name,
            (GameObject obj) =>
            {
                m_temp = obj;
                m_obj_pool.Add(obj);
            });

        m_monster_main_obj = m_obj_pool.Get(main_asset_name).gameObject;
        m_monster_main_obj.transform.parent = main_root;
        m_monster_main_obj.transform.localPosition = Vector3.zero;

        SetAnimDepth(m_monster_main_obj.transform);
    }

    /// <summary>
    /// Death sequence. It recycles the monster clips but keeps the dragon, plays the dead clip, and
    /// for each "dead" animator waits 0.2 s, plays the death sound, zeroes the HP bar 0.3 s later
    /// and waits 1.5 s more. Only then does it swap the clip for the lucky bag.
    /// </summary>
    public IEnumerator DelayLoadLuckyBag()
    {
        Transform main_root = m_ui_container["monster_info_root"]["main_root"].transform;
        ReturnAllAnim(false);
        yield return new WaitForEndOfFrame();

        string deadAssetName = m_monster.m_monster_type + "-" + m_monster.m_monster_id + "-1-dead-a1";
        if (!m_obj_pool.Check(deadAssetName))
            PrefabCtrl.LoadPrefab(m_ui_container["obj_pool_root"]["monster_dead_root"].transform, m_ani_path + deadAssetName,
            (GameObject obj) =>
            {
                m_temp = obj;
                m_obj_pool.Add(obj);
            });

        m_monster_anim_obj = m_obj_pool.Get(deadAssetName).gameObject;
        m_monster_anim_obj.transform.parent = m_ui_container["monster_info_root"]["anim_root"].transform;
        m_monster_anim_obj.transform.localPosition = Vector3.zero;
        SetAnimDepth(m_monster_anim_obj.transform);

        List<Animator> anims = new List<Animator>();
        Util.GetAllWidget<Animator>(m_monster_anim_obj.transform, ref anims);
        while (anims.Count > 0)
        {
            if (anims[0].gameObject.name.Contains("dead"))
            {
                AnimatorStateInfo _info = anims[0].GetCurrentAnimatorStateInfo(0);

                yield return new WaitForSeconds(0.2f);
                MusicManager.Play(Enum_Music.DragonTrail_StoneMonsterDead.ToString(), true);
                yield return new WaitForSeconds(0.3f);

                // Forced to zero instead of being computed, so the bar empties in step with the
                // death clip.
                float monster_hp = 0.0f;
                m_ui_container["monster_info_root"]["monster_hp_progress"]["desc"].text =
                    DocmData.GetEscLabel(5, (monster_hp * 100).ToString());
                m_ui_container["monster_info_root"]["monster_hp_progress"].sliderValue = monster_hp;

                yield return new WaitForSeconds(1.5f);
            }
            anims.RemoveAt(0);
        }

        m_obj_pool.Return(m_monster_anim_obj.transform, true);
        m_monster_anim_obj = null;

        m_ui_container["lucky_bag_root"].active = true;
        m_ui_container["lucky_bag_root"]["lucky_bag_icon"].icon = m_base_info.m_lucky_bag_icon_name;
    }

    /// <summary>
    /// Pulses the shard button's alpha forward and back, each half lasting the tween duration. It
    /// ends when the root goes inactive or when SetGetDragonShardBtnStatus(false) stops it.
    /// </summary>
    public IEnumerator GetDragonShardBtnAnim()
    {
        while (true)
        {
            if (!m_ui_container[m_trans].active)
                yield break;
            TweenAlpha tween_alpha = m_ui_container["get_dragonshard_btn"].transform.GetComponent<TweenAlpha>();
            tween_alpha.Play(true);
            yield return new WaitForSeconds(tween_alpha.duration);
            tween_alpha.Play(false);
            yield return new WaitForSeconds(tween_alpha.duration);
        }

    }

    //动画初始化 龙
    public void InitDragonRoot(System.Collections.Hashtable map)
    {
        string _dragon_main_asset_name = m_dragon_normal_anim_asset;
        if (m_obj_pool != null && !string.IsNullOrEmpty(_dragon_main_asset_name))
        {
            if (!m_obj_pool.Check(_dragon_main_asset_name) && m_ui_container["obj_pool_root"]["dragon_main_root"] != null)
                PrefabCtrl.LoadPrefab(m_ui_container["obj_pool_root"]["dragon_main_root"].transform, m_ani_path + _dragon_main_asset_name,
                (GameObject obj) =>
                {
                    if (obj != null)
                        m_obj_pool.Add(obj);
                });
            if (m_obj_pool.Get(_dragon_main_asset_name) != null && m_ui_container["dragon_info_root"]["dragon_base_info"]["dragon_anim_root"] != null)
            {
                m_dragon_main_obj = m_obj_pool.Get(_dragon_main_asset_name).gameObject;
                m_dragon_main_obj.transform.parent = m_ui_container["dragon_info_root"]["dragon_base_info"]["dragon_anim_root"].transform;
                m_dragon_main_obj.transform.localPosition = Vector3.zero;
                SetAnimDepth(m_dragon_main_obj.transform);
            }
        }
    }

    //设置基本信息
    public void SetDragonTrialBaseInfo(System.Collections.Hashtable map)
    {
        DragonTrialBaseInfo base_info = (DragonTrialBaseInfo)map["base_info"];
        m_time_left = base_info.m_dragon_trial_end_time - TimerManager.GameTime();
        m_ui_container["refresh_time_root"]["refresh_time_desc"].text = Util.SecToDHMS(m_time_left);
        CancelInvoke("set_time_desc");
        InvokeRepeating("set_time_desc", 1, 1);
    }

    /// <summary>
    /// Ticks once per second after a one-second delay. When left is 1, it drops to 0, fails the
    /// &gt; 0 test, stops the timer and broadcasts the window close.
    /// </summary>
    private void set_time_desc()
    {
        //check window close
        if (!m_ui_container[m_trans].active)
        {
            CancelInvoke("set_time_desc");
            return;
        }

        m_time_left--;
        if (m_time_left > 0)
            m_ui_container["refresh_time_root"]["refresh_time_desc"].text = Util.SecToDHMS(m_time_left);
        else
        {
            CancelInvoke("set_time_desc");
            MsgManager.Broadcast(MsgHelper.Action("DragonTrial", "action_close"), null);
        }
    }

    //设置怪物信息
    public void SetMonsterBaseInfo(System.Collections.Hashtable map, bool is_attack = false)
    {
        float monster_hp = (float)(m_monster.m_total_attack_times - m_monster.m_cur_attack_times) / (float)m_monster.m_total_attack_times;

        // During an attack the bar is left alone here; GetReward sets it after 0.5 s so it drops
        // in step with the hit.
        if (!is_attack)
        {
            m_ui_container["monster_info_root"]["monster_hp_progress"]["desc"].text =
                DocmData.GetEscLabel(5, (monster_hp * 100).ToString());
            m_ui_container["monster_info_root"]["monster_hp_progress"].sliderValue = monster_hp;
        }
    }

    //设置攻击容器信息
    public void SetAttackBaseInfo(System.Collections.Hashtable map)
    {
        m_base_info = (DragonTrialBaseInfo)map["base_info"];

        //状态判定
        if (m_base_info.m_can_free_attack) //可免费攻击
        {
            m_ui_container["dragon_trial_base_root"]["can_free_attack_status"].SetTab();
            m_ui_container["dragon_trial_base_root"]["can_free_attack_status"]["free_attack_desc"].text =
                DocmData.GetEscLabel(65088, m_base_info.m_can_free_attack_times.ToString());
        }
        else
        {
            m_ui_container["dragon_trial_base_root"]["cant_free_attack_status"].SetTab();
            m_ui_container["dragon_trial_base_root"]["cant_free_attack_status"]["attack_cost_desc"].text =
                Util.LongValueToCommaString(m_base_info.m_attack_cost);
        }


        // Status 0 selects the violent_btn tab with a green bar and one background; any other
        // status selects normal_btn with a red bar and another background.
        if (m_base_info.m_cur_status == 0) //selelct normal attack button
        {
            m_ui_container["dragon_trial_base_root"]["violent_btn_status"]["violent_btn"].SetTab();
            m_ui_container["monster_info_root"]["monster_hp_progress"]["fg_sp"].sprite = "progressbar_green";

            // The background is reassigned only when it differs, so repeated refreshes leave an
            // unchanged icon alone.
            if (m_ui_container["trial_bg"].icon != DataUtil.GetIconName(ICON_TYPE.ICON_BG, 29))
                m_ui_container["trial_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 29);
        }
        else //select violet attack button
        {
            m_ui_container["monster_info_root"]["monster_hp_progress"]["fg_sp"].sprite = "progressbar_red";
            m_ui_container["dragon_trial_base_root"]["violent_btn_status"]["normal_btn"].SetTab();

            if (m_ui_container["trial_bg"].icon != DataUtil.GetIconName(ICON_TYPE.ICON_BG, 30))
                m_ui_container["trial_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 30);
        }

        m_ui_container["dragon_trial_base_root"]["dragonshard_own_root"]["dragonshard_own_desc"].text =
            Util.LongValueToCommaString(m_base_info.m_dragonshard_own);

        // The shard button shows only when the attack is not free and the cost exceeds the shards
        // owned, e.g. cost 500 and 300 owned shows it.
        if (m_base_info.m_attack_cost <= m_base_info.m_dragonshard_own || m_base_info.m_can_free_attack)
        {
            SetGetDragonShardBtnStatus(false);
        }
        else
        {
            SetGetDragonShardBtnStatus(true);
        }

        // Cancel then restart, so each call leaves exactly one one-second check running.
        CancelInvoke("CheckDragonTrialNeedClose");
        InvokeRepeating("CheckDragonTrialNeedClose", 1, 1);
        
    }

    /// <summary>
    /// Polls every second and broadcasts the window close once game time reaches the stored end
    /// time.
    /// </summary>
    public void CheckDragonTrialNeedClose()
    {
        if (!m_ui_container[m_trans].active)
        {
            CancelInvoke("CheckDragonTrialNeedClose");
        }
        if (m_base_info.m_dragon_trial_end_time <= TimerManager.GameTime())
        {
            CancelInvoke("CheckDragonTrialNeedClose");
            MsgManager.Broadcast(MsgHelper.Action("DragonTrial", "action_close"), null);
        }
    }

    /// <summary>
    /// Until the next free time, it writes a prefix label plus the remaining time; once that time
    /// is reached, it broadcasts a refresh and stops itself.
    /// </summary>
    public void RefreshNextFreeAttackTime()
    {
        if (!m_ui_container[m_trans].active)
        {
            CancelInvoke("RefreshNextFreeAttackTime");
        }

        long cur_time = TimerManager.GameTime();
        if (cur_time < m_base_info.m_next_free_time)
        {
            m_ui_container["dragon_trial_base_root"]["cant_free_attack_status"]["next_free_attack_time_desc"].text =
                DocmData.GetLabel(65021) +
                Util.SecToDHMS(m_base_info.m_next_free_time - TimerManager.GameTime());
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("DragonTrial", "action_refresh"), null);
            CancelInvoke("RefreshNextFreeAttackTime");
        }
    }

    /// <summary>
    /// Puts pooled clips on sorting order 2, so they render in front of the window's widgets.
    /// </summary>
    public void SetAnimDepth(Transform trans)
    {
        if (trans != null && m_ui_container[trans] != null)
        {
            m_ui_container[trans].sortingOrder = 2;
        }
    }

    /// <summary>
    /// Always returns the monster clips. With stop_coroutine it also returns both dragon clips and
    /// every child of dragon_attack_anim_root, and stops the three named sequences, so none of them
    /// can later place an object that was recycled here.
    /// </summary>
    public void ReturnAllAnim(bool stop_coroutine = false)
    {
        if (m_monster_main_obj != null)
            m_obj_pool.Return(m_monster_main_obj.transform, true);
        if (m_monster_anim_obj != null)
            m_obj_pool.Return(m_monster_anim_obj.transform, true);

        if (stop_coroutine)
        {
            if (m_dragon_main_obj != null)
            {
                m_obj_pool.Return(m_dragon_main_obj.transform, true);
                m_dragon_main_obj = null;
            }

            if (m_dragon_attack_obj != null)
            {
                m_obj_pool.Return(m_dragon_attack_obj.transform, true);
                m_dragon_attack_obj = null;
            }

            // Counting down keeps GetChild(i) valid if returning a child moves it out of this
            // parent.
            int _cout = m_ui_container["dragon_info_root"]["dragon_base_info"]["dragon_attack_anim_root"].transform.childCount;
            if (m_ui_container["dragon_info_root"]["dragon_base_info"]["dragon_attack_anim_root"].transform.childCount != 0)
            {
                for (int i = _cout - 1; i >= 0; i--)
                {
                    m_obj_pool.Return(m_ui_container["dragon_info_root"]["dragon_base_info"]["dragon_attack_anim_root"].transform.GetChild(i),true);
                }
            }

            StopCoroutine("DelayLoadLuckyBag");
            StopCoroutine("DelayLoadMainAnimation");
            StopCoroutine("DelayLoadDragonMainAnimation");
        }
    }

    //设置攻击动画效果 此处有龙的gameobject
    public void SetDragonAttackDetail(System.Collections.Hashtable map)
    {
        //怪物受击   
        MonsterHitted(map);

        // Read before DragonAttack, but used only for the reward flight.
        Reward cur_reward = (Reward)map["cur_reward"];
        //声音
        DragonAttack(map);

        //单次奖励
        if (m_monster.m_cur_attack_times != m_monster.m_total_attack_times)
            StartCoroutine("GetReward", cur_reward);
    }

    /// <summary>
    /// Replaces the monster's current clips with the hit clip, then queues idle; once attacks are
    /// used up, it runs the death sequence instead. With total 10, blows 1–9 play hit then idle,
    /// and blow 10 goes to DelayLoadLuckyBag.
    /// </summary>
    public void MonsterHitted(System.Collections.Hashtable map) //怪物受击动作
    {
        string mainAssetName = m_monster.m_monster_type + "-" + m_monster.m_monster_id + "-1-hit-a1";
        string idleAssnetName = m_monster.m_monster_type + "-" + m_monster.m_monster_id + "-1-a1";

        //回收动画窗口
        if (m_monster_main_obj != null)
        {
            m_obj_pool.Return(m_monster_main_obj.transform, true);
            m_monster_main_obj = null;
        }

        //回收待机窗口
        if (m_monster_anim_obj != null)
        {
            m_obj_pool.Return(m_monster_anim_obj.transform, true);
            // Stopping the pending swap keeps an earlier appear or hit sequence from placing idle
            // over this new hit.
            StopCoroutine("DelayLoadMainAnimation");
        }
        m_monster_anim_obj = null;

        //播放动画 
        if (m_monster.m_cur_attack_times < m_monster.m_total_attack_times)
        {
            if (!m_obj_pool.Check(mainAssetName))
                PrefabCtrl.LoadPrefab(m_ui_container["obj_pool_root"]["monster_hit_root"].transform, m_ani_path + mainAssetName,
                (GameObject obj) =>
                {
                    m_temp = obj;
                    m_obj_pool.Add(obj);
                });

            m_monster_anim_obj = m_obj_pool.Get(mainAssetName).gameObject;
            m_monster_anim_obj.transform.parent = m_ui_container["monster_info_root"]["anim_root"].transform;
            m_monster_anim_obj.transform.localPosition = Vector3.zero;
            SetAnimDepth(m_monster_anim_obj.transform);
        }

        if (m_monster.m_cur_attack_times < m_monster.m_total_attack_times)
            StartCoroutine("DelayLoadMainAnimation", idleAssnetName);
        else
        {
            StartCoroutine("DelayLoadLuckyBag");
        }
    }

    /// <summary>
    /// Swaps the idle dragon for the attack clip and plays the attack sound. It then attaches the
    /// current mode's fire effect and starts the restore coroutine only once that effect is in
    /// place: inside the load callback when it was not pooled, directly otherwise.
    /// </summary>
    public void DragonAttack(System.Collections.Hashtable map) //龙攻击动画 此处有龙的gameobject
    {
        //回收最开始的动画窗口
        if (m_dragon_main_obj != null)
        {
            m_obj_pool.Return(m_dragon_main_obj.transform, true);
            m_dragon_main_obj = null;
        }

        //回收播放完的动画窗口
        string _dragon_main_anim = m_dragon_attack_anim_asset;
        if (m_dragon_attack_obj != null)
        {
            m_obj_pool.Return(m_dragon_attack_obj.transform, true);
            m_dragon_attack_obj = null;
            // Stopping the earlier restore keeps it from recycling the attack clip placed just
            // below.
            StopCoroutine("DelayLoadDragonMainAnimation");
        }

        //加载攻击音效
        string _voice_name = m_monster.m_cur_attack_times < m_monster.m_total_attack_times 
            ? Enum_Music.DragonTrail_Attack.ToString() :Enum_Music.DragonTrail_Attack.ToString();

        if (!m_obj_pool.Check(_dragon_main_anim))
            PrefabCtrl.LoadPrefab(m_ui_container["obj_pool_root"]["dragon_attack_root"].transform, m_ani_path + _dragon_main_anim,
            (GameObject obj) =>
            {
                m_obj_pool.Add(obj);
            });


        m_dragon_attack_obj = m_obj_pool.Get(_dragon_main_anim).gameObject;
        m_dragon_attack_obj.transform.parent = m_ui_container["dragon_info_root"]["dragon_attack_root"].transform;
        m_dragon_attack_obj.transform.localPosition = Vector3.zero;
        SetAnimDepth(m_dragon_attack_obj.transform);

        MusicManager.Play(_voice_name, true);

        // Status 0 uses the normal effect, any other status the heavy one.
        string _attack_anim_name = m_base_info.m_cur_status == 0 ? m_dragon_normal_attack_anim : m_dragon_violent_attack_anim;
        // The effect path is built from the "animation/" prefix, not from m_ani_path, while the
        // pool key stays the bare name.
        string _attack_anim_path = m_attack_anim_split + _attack_anim_name;

        if (!m_obj_pool.Check(_attack_anim_name))
        {
            PrefabCtrl.LoadPrefab(m_ui_container["obj_pool_root"]["dragon_fire_root"].transform, _attack_anim_path,
            (GameObject obj) =>
            {
                m_obj_pool.Add(obj);

                m_dragon_attack_special_obj = m_obj_pool.Get(_attack_anim_name).gameObject;
                m_dragon_attack_special_obj.transform.parent = m_ui_container["dragon_info_root"]["dragon_attack_anim_root"].transform;
                m_dragon_attack_special_obj.transform.localPosition = Vector3.zero;
                SetAnimDepth(m_dragon_attack_special_obj.transform);

                StartCoroutine("DelayLoadDragonMainAnimation");
            });
        }
        else
        {
            m_dragon_attack_special_obj = m_obj_pool.Get(_attack_anim_name).gameObject;
            m_dragon_attack_special_obj.transform.parent = m_ui_container["dragon_info_root"]["dragon_attack_anim_root"].transform;
            m_dragon_attack_special_obj.transform.localPosition = Vector3.zero;
            SetAnimDepth(m_dragon_attack_special_obj.transform);

            StartCoroutine("DelayLoadDragonMainAnimation");
        }
    }

    /// <summary>
    /// Waits one frame, then 1.4 s per animator in the attack clip, e.g. three animators give 4.2
    /// s. It then recycles the attack clip and effect and puts the idle dragon back, which expects
    /// the idle asset to be pooled already by InitDragonRoot.
    /// </summary>
    public IEnumerator DelayLoadDragonMainAnimation()
    {
        yield return new WaitForEndOfFrame();

        List<Animator> anims = new List<Animator>();
        Util.GetAllWidget<Animator>(m_dragon_attack_obj.transform, ref anims);
        while (anims.Count > 0)
        {
            yield return new WaitForSeconds(1.4f);
            anims.RemoveAt(0);
        }

        if (m_dragon_attack_obj != null)
        {
            m_obj_pool.Return(m_dragon_attack_obj.transform, true);
            m_dragon_attack_obj = null;
        }

        if (m_dragon_attack_special_obj != null)
        {
            m_obj_pool.Return(m_dragon_attack_special_obj.transform, true);
            m_dragon_attack_special_obj = null;
        }

        m_dragon_main_obj = m_obj_pool.Get(m_dragon_normal_anim_asset).gameObject;
        m_dragon_main_obj.transform.parent = m_ui_container["dragon_info_root"]["dragon_base_info"]["dragon_anim_root"].transform;
        m_dragon_main_obj.transform.localPosition = Vector3.zero;
        SetAnimDepth(m_dragon_main_obj.transform);
    }

    //获取奖励时，生成动态奖励

    public IEnumerator GetReward(Reward reward)
    {
        int _i = m_attack_times;
        m_attack_times++;
        m_attack_operate_queue.Add(_i);


        Reward cur_reward = reward;

        // Computed before the wait, so a later attack message that replaces m_monster does not
        // change this bar update.
        float monster_hp = (float)(m_monster.m_total_attack_times - m_monster.m_cur_attack_times) / (float)m_monster.m_total_attack_times;
        int cur_list_count = m_monster.m_reward_list.Count;
        yield return new WaitForSeconds(0.5f);   
        m_ui_container["monster_info_root"]["monster_hp_progress"]["desc"].text =
            DocmData.GetEscLabel(5, (monster_hp * 100).ToString());
        m_ui_container["monster_info_root"]["monster_hp_progress"].sliderValue = monster_hp;

        yield return new WaitForSeconds(0.2f);
        m_can_close_window = false;
        Transform anim_trans = GetAnimTrans();
        SetTopRewardValue(anim_trans, cur_reward);

        Transform _reward_trans = GetRandomRewardItem();
        m_total_reward_list.Add(cur_reward);

        Vector3[] _reward_path = GetTopRewardAnimPath(_reward_trans);

        // DOPath starts from the icon's current position, which GetAnimTrans has just reset to the
        // start point.
        anim_trans.DOPath(_reward_path, m_top_reward_drop_time, DG.Tweening.PathType.CatmullRom, DG.Tweening.PathMode.Full3D);

        anim_trans.DOScale(m_top_reward_scale, m_top_reward_scale_time);

        yield return new WaitForSeconds(m_top_reward_drop_time);

        SetRewardDetail(cur_reward, _reward_trans);
        ReturnTopRewardAnimTrans(anim_trans);

        // Removes the front entry whichever call this is, since only the count matters. E.g. with
        // two overlapping flights the queue goes [0,1] → [1], staying locked, → [], unlocked.
        m_attack_operate_queue.RemoveAt(0);
        if (m_attack_operate_queue.Count == 0)
        {
            m_can_close_window = true;
        }

    }

    /// <summary>
    /// Resets the template icon to its start position and shows it with the reward's icon.
    /// </summary>
    public void InitAnimReward(Reward reward)
    {
        m_reward_anim_start_trans.position = m_reward_anim_start_pos;
        m_ui_container[m_reward_anim_start_trans].icon = reward.m_icon_name;
        m_ui_container[m_reward_anim_start_trans].active = true;
    }

    public void SetTopRewardValue(Transform trans, Reward cur_reward)
    {
        m_ui_container[trans].active = true;
        m_ui_container[trans].icon = cur_reward.m_icon_name;
    }

    /// <summary>
    /// Names the item after the running count, sets the icon and number depths to that count so
    /// newer items draw above older ones, and shows the amount as "*" plus the number, e.g. 5 gives
    /// "*5".
    /// </summary>
    public void SetRewardDetail(Reward reward, Transform cur_trans)
    {
        m_ui_container[cur_trans].active = true;
        m_ui_container[cur_trans].transform.name = Util.AddParam(m_reward_total_num) + REWARD_ITEM_NAME;

        m_ui_container[cur_trans]["reward_icon"].depth = m_reward_total_num;
        RewardUtil.SetReward(m_ui_container[cur_trans]["reward_icon"].transform, reward, true, false, true);

        m_ui_container[cur_trans]["reward_num"].depth = m_reward_total_num;
        m_ui_container[cur_trans]["reward_num"].text = "*" + reward.m_num;


        m_ui_container[cur_trans]["reward_icon"].clickable = false;
    }

    /// <summary>
    /// Takes the first free flying icon, or clones the template when none is free. Clones join
    /// m_top_reward_total_trans, so a full reset also covers them.
    /// </summary>
    public Transform GetAnimTrans()
    {
        if (m_top_reward_anim_need_trans.Count == 0)
        {
            Transform new_trans = GameObject.Instantiate(m_reward_anim_start_trans.gameObject).transform;
            new_trans.parent = m_reward_anim_start_root;
            new_trans.position = m_reward_anim_start_pos;
            new_trans.localScale = Vector3.one;

            m_top_reward_total_trans.Add(new_trans);
            return new_trans;
        }

        Transform cur_trans = m_top_reward_anim_need_trans[0];
        cur_trans.position = m_reward_anim_start_pos;
        m_top_reward_anim_need_trans.RemoveAt(0);
        return cur_trans;
    }

    /// <summary>
    /// Hides the icon, resets its position and scale, and makes it free again.
    /// </summary>
    public void ReturnTopRewardAnimTrans(Transform trans)
    {
        m_ui_container[trans].active = false;
        trans.position = m_reward_anim_start_pos;
        trans.localScale = Vector3.one;
        m_top_reward_anim_need_trans.Add(trans);
    }

    /// <summary>
    /// Treats every icon, including any still in flight, as free; the free list is rebuilt from the
    /// full list, so no entry appears twice.
    /// </summary>
    public void ReturnAllRewardAnimTrans()
    {
        for (int i = 0; i < m_top_reward_total_trans.Count; i++)
        {
            m_ui_container[m_top_reward_total_trans[i]].active = false;
            m_top_reward_total_trans[i].position = m_reward_anim_start_pos;
            m_top_reward_total_trans[i].localScale = Vector3.one;
        }

        m_top_reward_anim_need_trans.Clear();
        m_top_reward_anim_need_trans.AddRange(m_top_reward_total_trans);
    }

    /// <summary>
    /// Destroys reward items immediately rather than at frame end, so none is left when the list is
    /// cleared.
    /// </summary>
    public void ReturnAllRewardTrans()
    {
        for (int i = m_reward_need_trans.Count - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(m_reward_need_trans[i].gameObject);
        }
        m_reward_need_trans.Clear();
    }

    public void ReInitObjInstantList()
    {
    }

    //初始化奖品item
    public Transform GetRewardItem(Vector3 pos)
    {
        m_reward_total_num++;

        //oldItems >= REWARD_MAX 时，将最先生成的Trans归还于小列表
        if (m_reward_total_num > REWARD_MAX)
        {
            Transform _cur_item = m_reward_need_trans[0];
            m_reward_need_trans.RemoveAt(0);
            m_reward_need_trans.Add(_cur_item);
            _cur_item.parent = m_ui_container["reward_root"]["top_right_root"].transform;
            _cur_item.position = pos;
            _cur_item.localScale = Vector3.one;
            m_ui_container[_cur_item].active = false;

            return _cur_item;
        }

        Transform _new_item = GameObject.Instantiate(m_reward_item_trans.gameObject).transform;
        m_reward_need_trans.Add(_new_item);

        _new_item.parent = m_ui_container["reward_root"]["top_right_root"].transform;
        _new_item.position = pos;
        _new_item.localScale = Vector3.one;
        m_ui_container[_new_item].active = false;

        return _new_item;
    }

    public Transform GetRandomRewardItem()
    {

        // Same reuse rule as GetRewardItem, but the position is random inside one of the two drop
        // areas.
        m_reward_total_num++;

        if (m_reward_total_num > REWARD_MAX)
        {
            Transform _cur_item = m_reward_need_trans[0];
            m_reward_need_trans.RemoveAt(0);
            m_reward_need_trans.Add(_cur_item);
            RandomAssignRewardItem(_cur_item);
            m_ui_container[_cur_item].active = false;
            return _cur_item;
        }

        Transform _new_item = GameObject.Instantiate(m_reward_item_trans.gameObject).transform;
        m_reward_need_trans.Add(_new_item);

        RandomAssignRewardItem(_new_item);
        m_ui_container[_new_item].active = false;
        return _new_item;
    }

    /// <summary>
    /// Picks either area with even odds. Position = bottom-left + (width × r1, height × r2), e.g.
    /// corners (0,0) and (200,100) with r1 0.5 and r2 0.25 give (100,25); the two-argument Vector3
    /// makes z 0.
    /// </summary>
    public void RandomAssignRewardItem(Transform cur_item)
    {
        float random_v = Random.value;
        if (random_v > 0.5)
        {
            cur_item.parent = m_ui_container["reward_root"]["top_right_root"].transform;
            Vector3 pos = (m_top_right_at_top - m_bottom_left_at_top);
            pos = new Vector3(pos.x * Random.value, pos.y * Random.value) + m_bottom_left_at_top;
            cur_item.localPosition = pos;
            cur_item.localScale = Vector3.one;

            m_ui_container[cur_item].depth = m_reward_total_num;
        }
        else
        {
            cur_item.parent = m_ui_container["reward_root"]["bottom_left_root"].transform;
            Vector3 pos = (m_top_right_at_bottom - m_bottom_left_at_bottom);
            pos = new Vector3(pos.x * Random.value, pos.y * Random.value) + m_bottom_left_at_bottom;
            cur_item.localPosition = pos;
            cur_item.localScale = Vector3.one;
            m_ui_container[cur_item].depth = m_reward_total_num;
        }
    }

    /// <summary>
    /// Builds a path that rises to the height of the slot area's "top" child at 1/3 and 2/3 of the
    /// horizontal distance, then ends at the slot. E.g. start (0,0), slot x 90 and top y 60 give
    /// (30,60), (60,60) and then the slot.
    /// </summary>
    public Vector3[] GetTopRewardAnimPath(Transform cur_trans)
    {
        List<Vector3> path = new List<Vector3>();
        Transform top_trans = m_ui_container[cur_trans.parent]["top"].transform;
        float x_path = cur_trans.position.x - m_reward_anim_start_pos.x;
        float y_path = top_trans.position.y - m_reward_anim_start_pos.y;

        Vector3 first_pos = m_reward_anim_start_pos + new Vector3(x_path / 3, y_path);
        Vector3 secend_pos = m_reward_anim_start_pos + new Vector3(x_path / 3 * 2, y_path);
        Vector3 last_pos = cur_trans.position;

        path.Add(first_pos);
        path.Add(secend_pos);
        path.Add(last_pos);
        return path.ToArray();
    }

    /// <summary>
    /// Shows or hides the shard root and starts or stops its pulse; alpha is reset to 1 so a
    /// stopped pulse does not leave the button faded.
    /// </summary>
    public void SetGetDragonShardBtnStatus(bool status = false)
    {
        m_ui_container["get_dragonshard_root"].active = status;
        if (status)
            StartCoroutine("GetDragonShardBtnAnim");
        else
            StopCoroutine("GetDragonShardBtnAnim");
        m_ui_container["get_dragonshard_btn"].alpha = 1;
    }

    /// <summary>
    /// Takes up to the first 30 reward items and the rewards at the same indexes. It converts the
    /// items' positions to screen points through the UI camera and broadcasts them to the collect
    /// effect.
    /// </summary>
    private void PlayCollectEffect()
    {
        Hashtable effect_param = new Hashtable();
        List<Reward> collect_reward_list = new List<Reward>();
        int reward_num = Mathf.Min(30, m_reward_need_trans.Count);
        for (int i = 0; i < reward_num; i++)
            collect_reward_list.Add(m_total_reward_list[i]);

        List<Vector3> worldPos = new List<Vector3>();
        for (int i = 0; i < reward_num; i++)
        {
            Vector3 tempPos = UICameraManeger.GetInstance().GetUICamera().WorldToScreenPoint(m_reward_need_trans[i].position);
            worldPos.Add(tempPos);
        }


        CollectEffectParam _simple_collect_param = EffectModel.GetSimpleCollectParam(worldPos, collect_reward_list);
        effect_param.Add("collect_effect_parma", _simple_collect_param);
        MsgManager.Broadcast(MsgHelper.Action("Effect", "action_collect_reward_list_effect"), effect_param);
    }

    /// <summary>
    /// Updates the shard count and the shard button by the same rule as SetAttackBaseInfo, leaving
    /// the mode tabs, background and end-time check untouched.
    /// </summary>
    private void view_refresh_dragon_shard_num(System.Collections.Hashtable map)
    {
        m_base_info = (DragonTrialBaseInfo)map["base_info"];

        m_ui_container["dragon_trial_base_root"]["dragonshard_own_root"]["dragonshard_own_desc"].text =
            Util.LongValueToCommaString(m_base_info.m_dragonshard_own);

        if (m_base_info.m_attack_cost <= m_base_info.m_dragonshard_own || m_base_info.m_can_free_attack)
        {
            SetGetDragonShardBtnStatus(false);
        }
        else
        {
            SetGetDragonShardBtnStatus(true);
        }
    }
}
