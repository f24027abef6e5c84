/*
 * Shows the dragon level-up window from the hash that DragonUpgradeCtl builds. view_init prepares
 * the widgets, wires the horizontal reward list to SetRewardItemValue, and loads the current
 * skin's dragon model asynchronously, placing it with its own lights under hero_icon. view_open
 * reads the level, point counts, reward list and moretimes flag from the hash, fills the labels,
 * resizes the reward list, replays the upgrade effect and restarts PlayDragonAnim. PlayDragonAnim
 * plays one wing-touch clip and then keeps looping idle clips while the coroutine runs. view_close
 * hides the effect and plays the tween backwards, or deactivates the window when there is no
 * tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 巨龙升级窗口
/// </summary>
public class DragonUpgradeView : WindowBaseView
{
    ///////////////////////////////////////////
    //         界面初始化
    ///////////////////////////////////////////
    //预加载界面组件
    private static string[] needAddWidgetObj = {
        "heroupgrade_list_panel",          //奖励裁剪板
        "heroupgrade_list_root",           //奖励列表
        "window_bg_root",                  //背景
        "title_desc",                  //升级提示
        "skill_num",               //技能点数
        "hero_icon",                    //headicon
        "hero_upgrade_anim_root",           //cg动画父结点                                                
        "skill_point_root"                  //技能点根结点
    };


    /// <summary>
    /// Played forward on open and backward on close.
    /// </summary>
    private UIPlayTween play_tween;

    /// <summary>
    /// Light rig added next to the model; it stays null until the model load callback runs.
    /// </summary>
    private GameObject m_dragon_light;
    /// <summary>
    /// Found inside the loaded model; PlayDragonAnim does nothing while it is null.
    /// </summary>
    private Animation m_dragon_animation;
    //奖励列表
    private InstantianObjList m_reward_objlist = new InstantianObjList();
    /// <summary>
    /// Replaced by the hash's list on each open; SetRewardItemValue indexes into it.
    /// </summary>
    private List<Reward> m_reward_list = new List<Reward>();
      

    public override void view_init(Hashtable map)
    {
        //获取播放动画组件
        play_tween = m_trans.GetComponent<UIPlayTween>();

        //添加窗口部件
        m_ui_container.Prepare(needAddWidgetObj);

        //装载奖励列表　
        m_reward_objlist.Init(m_ui_container["heroupgrade_list_panel"].transform, m_ui_container["heroupgrade_list_root"].transform, null, 150, 120, 1000, InstantianObjList.ScrollDirection.Horizontal, false);
        // The list calls SetRewardItemValue with an item Transform and its index to fill each
        // visible item.
        m_reward_objlist.SetDynamic(SetRewardItemValue);
        
        int dragon_skin_id = DragonSkinModel.GetCurrDragonSkinId();
        UiUtil.LoadDragonModel(m_ui_container["hero_icon"].gameObject, dragon_skin_id, (obj) =>
        {
            // A null load result is ignored, leaving hero_icon without a model, lights or
            // animation.
            if (obj != null)
            {
                UiUtil.CleanWeakLoad(m_ui_container["hero_icon"].transform);
                Transform dragon_model_trans = Util.AddChild(m_ui_container["hero_icon"].gameObject, obj as GameObject).transform;
                ShaderUtil.FixDragonModel(dragon_model_trans);
                GameObject dragon_lights_obj = ResourceManager.Load("prefab/scene/DragonScene/DragonLights") as GameObject;
                m_dragon_light = Util.AddChild(m_ui_container["hero_icon"].gameObject, dragon_lights_obj);

                Light[] lights = m_dragon_light.GetComponentsInChildren<Light>();
                for (int i = 0; i < lights.Length; i++)
                {
                    // Each light's mask holds only the model's layer, so it lights only objects on
                    // that layer; for example, layer 8 gives a mask of 256.
                    lights[i].cullingMask = 1 << dragon_model_trans.gameObject.layer;
                }

                // Skin id 7 gets its own position and rotation, and every other skin shares the
                // default pose; the light rig is turned to match the model.
                if (dragon_skin_id == 7)
                {
                    dragon_model_trans.localPosition = new Vector3(2.82f, 1.74f, -65.55f);
                    dragon_model_trans.localEulerAngles = new Vector3(1.9f, 175.6f, -0.42f);
                    m_dragon_light.transform.localEulerAngles = new Vector3(1.9f, 175.6f, -0.42f);
                }
                else
                {
                    dragon_model_trans.localPosition = new Vector3(0f, .01f, 0f);
                    dragon_model_trans.localEulerAngles = new Vector3(0f, 145f, 0f);
                    m_dragon_light.transform.localEulerAngles = new Vector3(0f, 145f, 0f);
                }
                m_ui_container["hero_icon"].transform.localScale = Vector3.one * 12;
                m_ui_container["hero_icon"].transform.localEulerAngles = new Vector3(-23f, 0f, 0f);
                m_dragon_animation = m_ui_container["hero_icon"].gameObject.GetComponentInChildren<Animation>();
                UiUtil.ScaleParticles(0.0180045f, m_ui_container["hero_icon"].transform);

                // PlayDragonAnim never ends on its own, so stopping it by name first keeps a
                // single loop driving the Animation; view_open does the same.
                StopCoroutine("PlayDragonAnim");
                StartCoroutine("PlayDragonAnim");
            }
        });
    }

    //打开窗口
    public override IEnumerator view_open(Hashtable map)
    {         
        //激活自身
        Util.SetActive(m_trans, true);
        //播放进度条伸长动画
        play_tween.Play(true);

        //标题背景左边图片
        m_ui_container["window_bg_root"]["bg_left"].icon = DataUtil.GetIconName(1001, 33);


        //从数据模块读取数据
        int level = (int)map["level"];                //升级后等级
        // These keys must be present in the hash, because unboxing a missing entry throws.
        int skill_point = (int)map["skill_point"];     //升级后获得技能点
        int monster_skill_point = (int)map["monster_skill_point"];    //巨龙怪兽升级后获得技能点
        m_reward_list = (List<Reward>)map["reward_list"];      //升级后获得奖励
        //装载值到view

        //标题，此处用title_desc的label作为显示文本
        m_ui_container["title_desc"].text = DocmData.GetEscLabel(47071, level.ToString());

        //技能点数
        int total_skill_num = UserData.GetDragonRemainPoint() + UserData.GetMonsterRemainPoint() + skill_point + monster_skill_point;
        // Shows the remaining dragon and monster points plus those gained. For example, 2 and 1
        // remaining with 3 and 1 gained shows 7.
        m_ui_container["desc1"].text = DocmData.GetEscLabel(47077, total_skill_num.ToString());

        StopCoroutine("PlayDragonAnim");
        StartCoroutine("PlayDragonAnim");

        //加载奖励
        m_reward_objlist.SetLayerMaxIdx(m_reward_list.Count, true);
        // PreviewIndex(0) is skipped for an empty list, which has no first item.
        if (m_reward_list.Count > 0)
            m_reward_objlist.PreviewIndex(0);

        //显示特效
        if (m_ui_container["hero_upgrade_anim_root"].active) 
        {                                                                 
            // Turning the root off before loading and back on afterwards enables the effect anew
            // on every open.
            m_ui_container["hero_upgrade_anim_root"].active = false;
        }
        ResourceManager.LoadAnimation(m_ui_container["hero_upgrade_anim_root"].transform, "animation/ui-hero_upgrade");
        m_ui_container["hero_upgrade_anim_root"].active = true; 
        

        // When moretimes is set, the skill-point row is hidden and the moretimes status replaces
        // the normal status.
        bool if_more = (bool)map["moretimes"];
        if(if_more)
        {
            m_ui_container["skill_point_root"].active = false;
            m_ui_container["moretimes_status"].active = true;
            m_ui_container["normal_status"].active = false;
        }
        else
        {
            m_ui_container["skill_point_root"].active = true;
            m_ui_container["moretimes_status"].active = false;
            m_ui_container["normal_status"].active = true;
        }

        // Points the lights at the window's own layer. This is skipped if the model has not loaded
        // yet, in which case the load callback later sets them to the model's layer.
        if (m_dragon_light != null)
        {
            Light[] lights = m_dragon_light.GetComponentsInChildren<Light>();
            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].cullingMask = 1 << m_trans.gameObject.layer;
            }
        }
        yield break;
    }
    public IEnumerator PlayDragonAnim()
    {
        if (m_dragon_animation != null)
        {
            m_dragon_animation.CrossFade("touch_right_wing");
            m_dragon_animation.wrapMode = WrapMode.Once;

            // Polls each frame until the current clip stops before moving on.
            while (m_dragon_animation.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }

            while (true)
            {
                // stand_02 is chosen only when RandomRange returns 0, otherwise stand_01, and a
                // sound with the matching name plays with each clip.
                string new_action = NGUITools.RandomRange(0, 5) == 0 ? "stand_02" : "stand_01";
                MusicManager.Play("dragon_" + new_action);
                m_dragon_animation.wrapMode = WrapMode.Once;
                m_dragon_animation.CrossFade(new_action);
                while (m_dragon_animation.isPlaying)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        //隐藏动画
        m_ui_container["hero_upgrade_anim_root"].active = false;
        //播放进度条收缩动画
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            // Without a tween, the window is hidden at once.
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }

    //设置物品内容的回调
    private void SetRewardItemValue(Transform go, int idx)
    {
        // The item is renamed with its index even when idx is past the end of the list; such items
        // return early and keep their old content.
        go.name = Util.AddParam(idx) + "heroupgrade_list_item";
        if (idx >= m_reward_list.Count)
        {
            return;
        }
        if (m_reward_list[idx].m_type != (int)REWARD_TYPE.LORD_EXP ||
            m_reward_list[idx].m_type != (int)REWARD_TYPE.DRAGON_EXP
            )
        {
            // Sets the reward icon and the count text, formatted with commas through label 61.
            m_ui_container[go]["icon"].reward = m_reward_list[idx];
            //在数量前加"X"
            m_ui_container[go]["desc"].text = DocmData.GetEscLabel(61, Util.LongValueToCommaString(m_reward_list[idx].m_num));
        }
    }
}
