/*
 * Builds and updates the on-screen pieces of one object placed on a free map, driven by a
 * SpaceInfo. SetScenePlace clears the child roots, then, depending on the status code,
 * instantiates the building prefab, its ground piece, a level badge, animations, a bubble and a
 * finish effect, and records them in m_building_inst_obj. Each piece's sorting order comes from
 * the root's vertical position, so a lower position gives a higher order, plus a fixed offset per
 * piece. Selecting the object or opening its expand menu moves it between sorting layers and
 * reparents one of two static helper objects, which all instances share, under this instance.
 * Those calls also start or stop a looping color tween. Init must run first because it creates
 * m_ui_container, which every other method indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

public class FreeObjHandle : MonoBehaviour
{
    private static string m_plugin_path = "prefab/scene/FreeMap/";

    /// <summary>
    /// Folder for the building, level badge, level-up, ground piece and in-building prefabs that
    /// this class builds paths from.
    /// </summary>
    private static string m_building_path = "prefab/scene/FreeMap/Prefab/";

    private string m_asset_path = "prefab/scene/FreeMap/Prefab/";

    private static string m_texture_path = "prefab/scene/FreeMap/Texture/";

    private static string m_building_animation_path = "prefab/scene/FreeMap/BuildingAnimation/";

    private static string m_building_bubble_path = "prefab/scene/FreeMap/BuildingBubble/";

    private static string m_animation_path = "animation/";

    /// <summary>
    /// Package name passed to the download check in CheckLoadPrefab together with the '%'-joined
    /// prefab name.
    /// </summary>
    private string m_pkg_name = "asset_bundle";

    /// <summary>
    /// Shared by every instance: created once, then reparented under whichever object last opened
    /// its expand menu.
    /// </summary>
    private static Transform s_expand_tran;

    /// <summary>
    /// Cached finish effect that SetBuildDoneAni reuses. After DelayDestoryBuildingAnim destroys
    /// it, Unity's == null comparison returns true, so the next call instantiates a fresh one.
    /// </summary>
    private GameObject m_building_done_anim;

    /// <summary>
    /// Holds every piece created for the current SpaceInfo. It is a struct stored in a field, so
    /// `this.m_building_inst_obj.x = ...` writes in place. Copying it into a local and changing the
    /// copy would not change the object.
    /// </summary>
    public FreeObjHandle.BuildingInstantObj m_building_inst_obj = new FreeObjHandle.BuildingInstantObj(true);

    private const int UNDER_MAX_SIZE = 7;

    /// <summary>
    /// Wraps this object's transform. It is indexed by child name, GameObject or Transform and
    /// exposes sorting, layer and active state for the indexed node.
    /// </summary>
    private TransContainer m_ui_container;

    /// <summary>
    /// The running color tween, or null when no tween runs. TweenColor(false) only resets the color
    /// while this is non-null.
    /// </summary>
    private Tweener m_tweener;

    /// <summary>
    /// Transform of the built prefab under main_root, found lazily by InitTweener and kept after
    /// that.
    /// </summary>
    private Transform m_tween_obj;

    /// <summary>
    /// Shared grid of under-blocks, built once and moved under the selected instance's block_root
    /// by SetUnderShow.
    /// </summary>
    private static Transform s_under_block_root;

    public SpaceInfo m_obj_info;

    public int m_dragon_trial_test;

    private const int c_collider_base_size = 0x11;

    /// <summary>
    /// Local y of the built prefab's "building" child. GetDepth and UnderDepth add it to the root's
    /// y, so the sorting order follows that point rather than the root alone.
    /// </summary>
    private float m_building_y;

    /// <summary>
    /// Also used as SetDepth's loop counter, so when the loop ends it equals the animation count.
    /// The level, level-up, bubble and finish offsets use it so they sort above every animation.
    /// </summary>
    private int m_ani_count;

    /// <summary>
    /// Position saved when the expand menu opens. Closing the menu restores it after killing the
    /// jump tween.
    /// </summary>
    private Vector3 m_last_pos;

    /// <summary>
    /// Target color and duration for TweenColor. SetSelected and SetExpandMenu set these before a
    /// tween starts.
    /// </summary>
    private Color m_tween_color;

    private float m_tween_rate;

    private bool m_has_selected;

    /// <summary>
    /// Pending load state that CheckLoadPrefab polls for. SetPrefab overwrites it, so only the most
    /// recent request is completed.
    /// </summary>
    private string m_prefab_path;

    private Callback<UnityEngine.Object> m_call_back;

    private string m_prefab_name;

    /// <summary>
    /// The container is created and prepared only once per component. Later calls only swap the
    /// info and rebuild, so Init can be called again to show a different SpaceInfo.
    /// </summary>
    public void Init(SpaceInfo info)
    {
        if (m_ui_container == null)
        {
            m_ui_container = new TransContainer(base.transform);
            m_ui_container.Prepare(new string[]
            {
                "main_root",
                "block_mesh_collider",
                "level"
            });
        }
        m_obj_info = info;
        // Rebuilds every child piece from m_obj_info and applies sorting orders.
        SetScenePlace();
    }

    private void OnClick()
    {
        // Forwards the click to the collider child, which handles it there.
        m_ui_container["block_mesh_collider"].transform.SendMessage("OnClick");
    }

    /// <summary>
    /// Applies sorting orders to every recorded piece, relative to GetDepth. Example: if root y +
    /// m_building_y + FREE_MAP_HEIGHT is -40, depth is 40*5+10000 = 10200. The built prefab gets
    /// 10200, and the in-building overlay gets 10202 with its root at 10203 and its "100-1" and
    /// "100-2" children at 10201 and 10199. With two animations they get 10201 and 10202; then the
    /// level-up gets 10211, the level 10212, the bubble 10213 and the finish effect 10215.
    /// </summary>
    public void SetDepth()
    {
        int depth = GetDepth();
        if (m_building_inst_obj.m_builded_obj != null)
        {
            m_ui_container[m_building_inst_obj.m_builded_obj].sortingOrder = depth;
        }
        if (m_building_inst_obj.m_building_obj != null)
        {
            this.m_ui_container[this.m_building_inst_obj.m_building_obj].sortingOrder = (depth + 2);
            this.m_ui_container[this.m_building_inst_obj.m_building_obj]["root"].sortingOrder = (depth + 3);
            this.m_ui_container[this.m_building_inst_obj.m_building_obj]["100-1"].sortingOrder = (depth + 1);
            this.m_ui_container[this.m_building_inst_obj.m_building_obj]["100-2"].sortingOrder = (depth - 1);
        }
        // The counter is the field, not a local, so its final value (the list count) stays for the
        // offset methods called below.
        for (this.m_ani_count = 0; this.m_ani_count < this.m_building_inst_obj.m_animation_list.Count; this.m_ani_count++)
        {
            this.m_ui_container[this.m_building_inst_obj.m_animation_list[this.m_ani_count]].sortingOrder = (depth + this.m_ani_count + 1);
        }
        if (this.m_building_inst_obj.m_level_obj != null)
        {
            this.m_ui_container[this.m_building_inst_obj.m_level_obj].sortingOrder = (depth + this.m_ani_count + 10);
        }
        // These three must run after the animation loop because they read m_ani_count.
        this.SetLevelUpObjDepth(depth);
        this.SetBunbleDepth(depth);
        this.SetBuildingDoneDepth(depth);
        // The ground piece uses the unscaled UnderDepth (40 in the example above), so it sorts far
        // below the building's 10000-based orders.
        if (this.m_building_inst_obj.m_under_obj != null)
        {
            this.m_ui_container[this.m_building_inst_obj.m_under_obj].sortingOrder = this.UnderDepth();
        }
    }

    public void SetLevelUpObjDepth(int cur_depth)
    {
        if (this.m_building_inst_obj.m_levelup_obj != null)
        {
            this.m_ui_container[this.m_building_inst_obj.m_levelup_obj].sortingOrder = (cur_depth + this.m_ani_count + 9);
        }
    }

    public void SetBunbleDepth(int cur_depth)
    {
        if (this.m_building_inst_obj.m_bubble_obj != null)
        {
            int sortingOrder = cur_depth + this.m_ani_count + 11;
            // The bubble alone is moved to sorting layer ID 1; the other pieces keep the
            // container's layer.
            this.m_ui_container[this.m_building_inst_obj.m_bubble_obj].sortingLayerID = 1;
            this.m_ui_container[this.m_building_inst_obj.m_bubble_obj].sortingOrder = sortingOrder;
        }
    }

    /// <summary>
    /// Besides setting the order, this schedules DelayDestoryBuildingAnim after the effect's
    /// animator length. Since SetDepth calls this, each SetDepth while the effect exists queues
    /// another call, and the null check in DelayDestoryBuildingAnim turns the later ones into
    /// no-ops.
    /// </summary>
    public void SetBuildingDoneDepth(int cur_depth)
    {
        if (this.m_building_inst_obj.m_building_done != null)
        {
            this.m_ui_container[this.m_building_inst_obj.m_building_done].sortingOrder = (cur_depth + this.m_ani_count + 13);
            float animtorLength = Util.GetAnimtorLength(this.m_building_inst_obj.m_building_done.transform);
            base.Invoke("DelayDestoryBuildingAnim", animtorLength);
        }
    }

    private void DelayDestoryBuildingAnim()
    {
        if (this.m_building_inst_obj.m_building_done != null)
        {
            // DestroyImmediate removes the effect at once, and the field is cleared so SetDepth
            // and OnDisable stop touching it.
            UnityEngine.Object.DestroyImmediate(this.m_building_inst_obj.m_building_done);
            this.m_building_inst_obj.m_building_done = null;
        }
    }

    /// <summary>
    /// Opens or closes the shared expand menu on this object. Objects whose m_type is 1 or 2 get
    /// neither branch.
    /// </summary>
    public void SetExpandMenu(bool flag)
    {
        if (this.m_obj_info.m_type == 1 || this.m_obj_info.m_type == 2)
        {
            return;
        }
        if (flag)
        {
            // Saved before the jump tween so the close branch can snap back to it.
            this.m_last_pos = base.transform.localPosition;
            this.m_ui_container.root.sortingLayerID = 0;
            // For building id 63 only, the postion_root child is lifted to sorting layer 2 while
            // the rest goes to layer 0.
            if (this.m_obj_info.m_building_id == 63)
            {
                if (this.m_ui_container["main_root"]["postion_root"] != null)
                {
                    this.m_ui_container["main_root"]["postion_root"].sortingLayerID = 2;
                }
            }
            if (s_expand_tran == null)
            {
                // Loaded on first use by any instance, then reused by all of them.
                s_expand_tran = ResourceManager.LoadInstantiate(FreeObjHandle.m_plugin_path + "free_obj_expand").transform;
                this.m_ui_container[s_expand_tran].layer = base.gameObject.layer;
            }
            // The menu is switched off before it moves, so the activation below is always an
            // off-to-on change even when it comes from another object.
            if (this.m_ui_container[s_expand_tran].active)
            {
                this.m_ui_container[s_expand_tran].active = false;
            }
            s_expand_tran.parent = this.m_ui_container["color_root"].transform;
            s_expand_tran.localScale = Vector3.one;
            s_expand_tran.localPosition = Vector3.zero;
            this.m_ui_container[s_expand_tran].active = true;
            this.m_ui_container[s_expand_tran]["bg_root"].sortingLayerID = 1;
            this.m_ui_container[s_expand_tran]["fg_root"].sortingLayerID = 0;
            // The menu's foreground sits at depth-2 and the ground piece at depth-1, so both stay
            // just under the building at depth.
            this.m_ui_container[s_expand_tran]["fg_root"].sortingOrder = (this.GetDepth() - 2);
            this.m_ui_container[this.m_building_inst_obj.m_under_obj].sortingOrder = (this.GetDepth() - 1);
            // Each size picks a background offset and base scale: 3 gives 79 and 0.48, 4 gives 59
            // and 0.62, 7 gives 10 and 1, and any other size gives 40 and 0.78. In every case the
            // object jumps to 20 above its saved spot (power 13.2, 0.12 s, after a 0.1 s delay).
            // The base sprite jumps from -13.2 up to 0 over 0.1 s.
            if (this.m_obj_info.m_size == 3)
            {
                base.transform.DOLocalJump(new Vector3(0f, 20f, 0f) + this.m_last_pos, 13.2f, 1, 0.12f, false).SetDelay(0.1f);
                this.m_ui_container[s_expand_tran]["bg_root"]["bg_sp"].transform.localPosition = new Vector3(0f, 79f, 0f);
                this.m_ui_container[s_expand_tran]["fg_root"]["base_sp"].transform.localScale = Vector3.one * 0.48f;
                this.m_ui_container[s_expand_tran]["fg_root"]["base_sp"].transform.localPosition = new Vector3(0f, -13.2f, 0f);
                this.m_ui_container[s_expand_tran]["fg_root"]["base_sp"].transform.DOLocalJump(new Vector3(0f, -0f, 0f), 13.2f, 1, 0.1f, false);
            }
            else if (this.m_obj_info.m_size == 4)
            {
                base.transform.DOLocalJump(new Vector3(0f, 20f, 0f) + this.m_last_pos, 13.2f, 1, 0.12f, false).SetDelay(0.1f);
                this.m_ui_container[s_expand_tran]["bg_root"]["bg_sp"].transform.localPosition = new Vector3(0f, 59f, 0f);
                this.m_ui_container[s_expand_tran]["fg_root"]["base_sp"].transform.localScale = Vector3.one * 0.62f;
                this.m_ui_container[s_expand_tran]["fg_root"]["base_sp"].transform.localPosition = new Vector3(0f, -13.2f, 0f);
                this.m_ui_container[s_expand_tran]["fg_root"]["base_sp"].transform.DOLocalJump(new Vector3(0f, -0f, 0f), 13.2f, 1, 0.1f, false);
            }
            else if (this.m_obj_info.m_size == 7)
            {
                base.transform.DOLocalJump(new Vector3(0f, 20f, 0f) + this.m_last_pos, 13.2f, 1, 0.12f, false).SetDelay(0.1f);
                this.m_ui_container[s_expand_tran]["bg_root"]["bg_sp"].transform.localPosition = new Vector3(0f, 10f, 0f);
                this.m_ui_container[s_expand_tran]["fg_root"]["base_sp"].transform.localScale = Vector3.one;
                this.m_ui_container[s_expand_tran]["fg_root"]["base_sp"].transform.localPosition = new Vector3(0f, -13.2f, 0f);
                this.m_ui_container[s_expand_tran]["fg_root"]["base_sp"].transform.DOLocalJump(new Vector3(0f, -0f, 0f), 13.2f, 1, 0.1f, false);
            }
            else
            {
                base.transform.DOLocalJump(new Vector3(0f, 20f, 0f) + this.m_last_pos, 13.2f, 1, 0.12f, false).SetDelay(0.1f);
                this.m_ui_container[s_expand_tran]["bg_root"]["bg_sp"].transform.localPosition = new Vector3(0f, 40f, 0f);
                this.m_ui_container[s_expand_tran]["fg_root"]["base_sp"].transform.localScale = Vector3.one * 0.78f;
                this.m_ui_container[s_expand_tran]["fg_root"]["base_sp"].transform.localPosition = new Vector3(0f, -13.2f, 0f);
                this.m_ui_container[s_expand_tran]["fg_root"]["base_sp"].transform.DOLocalJump(new Vector3(0f, -0f, 0f), 13.2f, 1, 0.1f, false);
            }
            // The background fade is rewound and replayed on every open, so a reopen starts from
            // the beginning.
            TweenAlpha component = this.m_ui_container[s_expand_tran]["bg_root"]["bg_sp"].transform.GetComponent<TweenAlpha>();
            component.ResetToBeginning();
            component.Play();
            // Color and rate for the tween used while the menu is open; SetSelected uses different
            // values.
            this.m_tween_color = new Color(0.6470588f, 0.6470588f, 0.6470588f);
            this.m_tween_rate = 0.8f;
        }
        else
        {
            if (s_expand_tran != null)
            {
                this.m_ui_container[s_expand_tran].active = false;
            }
            if (!this.m_ui_container[this.m_building_inst_obj.m_under_obj].active)
            {
                this.m_ui_container[this.m_building_inst_obj.m_under_obj].active = true;
            }
            this.m_ui_container[this.m_building_inst_obj.m_under_obj].sortingOrder = this.UnderDepth();
            // Kills the running jump before restoring the position; otherwise the tween would keep
            // moving the object away from m_last_pos.
            base.transform.DOKill(false);
            base.transform.localPosition = this.m_last_pos;
        }
    }

    private void InitTweener()
    {
        if (this.m_tween_obj == null)
        {
            // Finds the built prefab under main_root by its name. This reads m_builded_obj, so it
            // needs a built prefab to exist.
            this.m_tween_obj = this.m_ui_container["main_root"][this.m_building_inst_obj.m_builded_obj.name].transform;
        }
    }

    /// <summary>
    /// When on, the first SpriteRenderer of the built prefab tweens toward m_tween_color over
    /// m_tween_rate seconds, linearly. Loops of -1 repeat forever, and Yoyo plays each loop back
    /// and forth. When off, Restart(true) rewinds the tween to its start before Kill, and the
    /// sprite is then set to white.
    /// </summary>
    public void TweenColor(bool flag)
    {
        if (flag)
        {
            this.InitTweener();
            SpriteRenderer oneWidget = Util.GetOneWidget<SpriteRenderer>(this.m_tween_obj);
            this.m_tweener = oneWidget.DOColor(this.m_tween_color, this.m_tween_rate);
            this.m_tweener.SetEase(Ease.Linear);
            this.m_tweener.SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            this.InitTweener();
            if (this.m_tweener != null)
            {
                this.m_tweener.Restart(true);
                this.m_tweener.Kill(false);
                this.m_tweener = null;
                if (this.m_tween_obj != null)
                {
                    this.m_ui_container[this.m_tween_obj].spriteRendercolor = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// Runs one copy per instance, guarded by m_dragon_trial_test. Each pass shows every active
    /// event brief, then the trial state, fading the TweenAlpha children in and out around each
    /// message. The coroutine stops and hides the object once a pass shows nothing with a
    /// countdown.
    /// </summary>
    public IEnumerator DragonTrialAnim(GameObject animtion)
    {
        // The first call sets the guard to 1; a second start while it is 1 ends at once. The flag
        // is cleared at the end and in OnDisable.
        if (this.m_dragon_trial_test == 0)
        {
            this.m_dragon_trial_test++;
        }
        else
        {
            yield break;
        }
        Transform cur_trans = animtion.transform;
        // The position root goes to sorting layer 2 so the text draws on that layer.
        this.m_ui_container[cur_trans]["postion_root"].sortingLayerID = 2;
        TweenAlpha[] tween_alpha = cur_trans.GetComponentsInChildren<TweenAlpha>();
        // Countdowns run for the time remaining, capped at this 4 seconds.
        long time_left = 4L;
        for (; ; )
        {
            bool need_play = false;
            // The list is fetched again on each outer pass, so briefs that are added or change
            // status show up on the next cycle.
            List<EventBrief> event_list = EventModel.GetEventBriefList();
            for (int idx = 0; idx < event_list.Count; idx++)
            {
                EventBrief brief = event_list[idx];
                // Any brief not at status -1 first shows its own name for 2 s, then fades out for
                // 1 s. Event type 2 uses blue styles and all other types use red.
                if (brief.m_event_status != -1)
                {
                    if (brief.m_event_type == 2)
                    {
                        this.m_ui_container[cur_trans]["label"].labelStyle = LabelStyle.TrailFieldBlue;
                        this.m_ui_container[cur_trans]["time_left"].labelStyle = LabelStyle.TrailFieldBlue;
                    }
                    else
                    {
                        this.m_ui_container[cur_trans]["label"].labelStyle = LabelStyle.TrailFieldRed;
                        this.m_ui_container[cur_trans]["time_left"].labelStyle = LabelStyle.TrailFieldRed;
                    }
                    this.m_ui_container[cur_trans]["label"].text = brief.m_name;
                    this.m_ui_container[cur_trans]["time_left"].text = string.Empty;
                    for (int i = 0; i < tween_alpha.Length; i++)
                    {
                        tween_alpha[i].Play(true);
                    }
                    yield return new WaitForSeconds(2f);
                    for (int j = 0; j < tween_alpha.Length; j++)
                    {
                        tween_alpha[j].Play(false);
                    }
                    yield return new WaitForSeconds(1f);
                }
                // Status 1 counts down to m_end_time and status 0 to m_begin_time. Other statuses
                // show only the name and do not set need_play.
                switch (brief.m_event_status)
                {
                    case 1:
                        {
                            need_play = true;
                            this.m_ui_container[cur_trans]["label"].text = DocmData.GetLabel(28334);
                            this.m_ui_container[cur_trans]["time_left"].text = Util.SecToDHMS(brief.m_end_time - TimerManager.GameTime());
                            // Picks the smaller of the time remaining and 4 seconds. With 10 s
                            // left the label updates four times; with 2 s left it updates twice;
                            // with 0 or less the while loop is skipped.
                            time_left = ((brief.m_end_time - TimerManager.GameTime() <= 4L) ? (brief.m_end_time - TimerManager.GameTime()) : 4L);
                            for (int k = 0; k < tween_alpha.Length; k++)
                            {
                                tween_alpha[k].Play(true);
                            }
                            long count = 0L;
                            while (count < time_left)
                            {
                                yield return new WaitForSeconds(1f);
                                this.m_ui_container[cur_trans]["time_left"].text = Util.SecToDHMS(brief.m_end_time - TimerManager.GameTime());
                                count += 1L;
                            }
                            for (int l = 0; l < tween_alpha.Length; l++)
                            {
                                tween_alpha[l].Play(false);
                            }
                            yield return new WaitForSeconds(1f);
                            // This continue applies to the for loop and moves on to the next
                            // brief.
                            continue;
                        }
                    case 0:
                        {
                            need_play = true;
                            this.m_ui_container[cur_trans]["label"].text = DocmData.GetLabel(28333);
                            this.m_ui_container[cur_trans]["time_left"].text = Util.SecToDHMS(brief.m_begin_time - TimerManager.GameTime());
                            time_left = ((brief.m_begin_time - TimerManager.GameTime() <= 4L) ? (brief.m_begin_time - TimerManager.GameTime()) : 4L);
                            for (int m = 0; m < tween_alpha.Length; m++)
                            {
                                tween_alpha[m].Play(true);
                            }
                            long count2 = 0L;
                            while (count2 < time_left)
                            {
                                yield return new WaitForSeconds(1f);
                                this.m_ui_container[cur_trans]["time_left"].text = Util.SecToDHMS(brief.m_begin_time - TimerManager.GameTime());
                                count2 += 1L;
                            }
                            for (int n = 0; n < tween_alpha.Length; n++)
                            {
                                tween_alpha[n].Play(false);
                            }
                            yield return new WaitForSeconds(1f);
                            continue;
                        }
                }
            }
            DragonTrialBaseInfo base_info = DragonTrialModel.GetDragonTrialBaseInfo();
            // While the trial is open, the code shows yellow text with label 65000 for 2 s, then
            // counts down to the end time. Before it opens, it does the same counting down to the
            // open time. Otherwise it waits 1 s.
            if (base_info.m_dragon_trial_end_time > TimerManager.GameTime() && base_info.m_dragon_trial_open_time < TimerManager.GameTime())
            {
                need_play = true;
                this.m_ui_container[cur_trans]["label"].labelStyle = LabelStyle.TrailFieldYellow;
                this.m_ui_container[cur_trans]["time_left"].labelStyle = LabelStyle.TrailFieldYellow;
                this.m_ui_container[cur_trans]["label"].text = DocmData.GetLabel(65000);
                this.m_ui_container[cur_trans]["time_left"].text = string.Empty;
                for (int num5 = 0; num5 < tween_alpha.Length; num5++)
                {
                    tween_alpha[num5].Play(true);
                }
                yield return new WaitForSeconds(2f);
                for (int num6 = 0; num6 < tween_alpha.Length; num6++)
                {
                    tween_alpha[num6].Play(false);
                }
                yield return new WaitForSeconds(1f);
                this.m_ui_container[cur_trans]["label"].text = DocmData.GetLabel(28334);
                this.m_ui_container[cur_trans]["time_left"].text = Util.SecToDHMS(base_info.m_dragon_trial_end_time - TimerManager.GameTime());
                for (int num7 = 0; num7 < tween_alpha.Length; num7++)
                {
                    tween_alpha[num7].Play(true);
                }
                // Same capped countdown as above, measured against the trial end time.
                time_left = ((base_info.m_dragon_trial_end_time - TimerManager.GameTime() <= 4L) ? (base_info.m_dragon_trial_end_time - TimerManager.GameTime()) : 4L);
                long count3 = 0L;
                while (count3 < time_left)
                {
                    yield return new WaitForSeconds(1f);
                    this.m_ui_container[cur_trans]["time_left"].text = Util.SecToDHMS(base_info.m_dragon_trial_end_time - TimerManager.GameTime());
                    count3 += 1L;
                }
                for (int num8 = 0; num8 < tween_alpha.Length; num8++)
                {
                    tween_alpha[num8].Play(false);
                }
                yield return new WaitForSeconds(1f);
            }
            else if (base_info.m_dragon_trial_open_time > TimerManager.GameTime())
            {
                need_play = true;
                this.m_ui_container[cur_trans]["label"].labelStyle = LabelStyle.TrailFieldYellow;
                this.m_ui_container[cur_trans]["time_left"].labelStyle = LabelStyle.TrailFieldYellow;
                this.m_ui_container[cur_trans]["label"].text = DocmData.GetLabel(65000);
                this.m_ui_container[cur_trans]["time_left"].text = string.Empty;
                for (int num9 = 0; num9 < tween_alpha.Length; num9++)
                {
                    tween_alpha[num9].Play(true);
                }
                yield return new WaitForSeconds(2f);
                for (int num10 = 0; num10 < tween_alpha.Length; num10++)
                {
                    tween_alpha[num10].Play(false);
                }
                yield return new WaitForSeconds(1f);
                this.m_ui_container[cur_trans]["label"].text = DocmData.GetLabel(28333);
                this.m_ui_container[cur_trans]["time_left"].text = Util.SecToDHMS(base_info.m_dragon_trial_open_time - TimerManager.GameTime());
                for (int num11 = 0; num11 < tween_alpha.Length; num11++)
                {
                    tween_alpha[num11].Play(true);
                }
                for (int num12 = 0; num12 < tween_alpha.Length; num12++)
                {
                    tween_alpha[num12].Play(true);
                }
                // Same capped countdown as above, measured against the trial open time.
                time_left = ((base_info.m_dragon_trial_open_time - TimerManager.GameTime() <= 4L) ? (base_info.m_dragon_trial_open_time - TimerManager.GameTime()) : 4L);
                long count4 = 0L;
                while (count4 < time_left)
                {
                    yield return new WaitForSeconds(1f);
                    this.m_ui_container[cur_trans]["time_left"].text = Util.SecToDHMS(base_info.m_dragon_trial_open_time - TimerManager.GameTime());
                    count4 += 1L;
                }
                for (int num13 = 0; num13 < tween_alpha.Length; num13++)
                {
                    tween_alpha[num13].Play(false);
                }
                yield return new WaitForSeconds(1f);
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
            // A pass with no countdown or trial message ends the loop. The object is hidden and
            // the guard is cleared so LoadAnimation can start this again.
            if (!need_play)
            {
                this.m_dragon_trial_test = 0;
                this.m_ui_container[cur_trans].active = false;
                yield break;
            }
        }
    }

    public bool IsSelected()
    {
        return this.m_has_selected;
    }

    /// <summary>
    /// Selection shows the shared under grid and uses sorting layer 1. It moves the click collider
    /// from z -50 to z -100 and hides the ground piece. Deselection undoes all of this, and
    /// TweenColor is called with the same flag at the end.
    /// </summary>
    public void SetSelected(bool selected)
    {
        this.m_has_selected = selected;
        if (selected)
        {
            this.SetUnderShow();
            this.m_ui_container["block_root"].selfActive = true;
            // The select marker shows only outside edit mode, or in edit mode when the edit status
            // is 1.
            if (!EditModel.isEdit || EditModel.GetEditStatus() == 1)
            {
                this.m_ui_container["select_root"].selfActive = selected;
            }
            else
            {
                this.m_ui_container["select_root"].selfActive = false;
            }
        }
        else
        {
            this.m_ui_container["block_root"].selfActive = false;
        }
        if (selected)
        {
            this.m_ui_container.root.sortingLayerID = 1;
            this.m_ui_container["block_mesh_collider"].transform.localPosition = new Vector3(0f, 0f, -100f);
            if (this.m_building_inst_obj.m_under_obj != null)
            {
                this.m_ui_container[this.m_building_inst_obj.m_under_obj].active = false;
            }
            // Sets the tween color and rate before TweenColor reads them at the end of this
            // method.
            this.m_tween_color = new Color(0.5137255f, 0.5137255f, 0.4627451f);
            this.m_tween_rate = 0.4f;
            this.m_ui_container["select_root"].sortingLayerID = 2;
        }
        else
        {
            this.m_ui_container.root.sortingLayerID = 0;
            this.m_ui_container["block_mesh_collider"].transform.localPosition = new Vector3(0f, 0f, -50f);
            if (this.m_building_inst_obj.m_under_obj != null)
            {
                this.m_ui_container[this.m_building_inst_obj.m_under_obj].active = true;
            }
        }
        this.TweenColor(selected);
    }

    /// <summary>
    /// Builds the shared grid on first use and then fits it to this object on every call. The grid
    /// is reparented under this instance's block_root and its transform is reset. The four corner
    /// arrows go to the GetBornPos corners for this size. Only the cells covered by this size stay
    /// active.
    /// </summary>
    private void SetUnderShow()
    {
        if (FreeObjHandle.s_under_block_root == null)
        {
            FreeObjHandle.s_under_block_root = ResourceManager.LoadInstantiate(FreeObjHandle.m_plugin_path + "free_obj_under_root").transform;
            FreeObjHandle.s_under_block_root.parent = this.m_ui_container["block_root"].transform;
            FreeObjHandle.s_under_block_root.localScale = Vector3.one;
            FreeObjHandle.s_under_block_root.localPosition = Vector3.zero;
            FreeObjHandle.s_under_block_root.localEulerAngles = Vector3.zero;
            FreeMapCreate freeMapCreate = FreeObjHandle.s_under_block_root.gameObject.AddComponent<FreeMapCreate>();
            GameObject original = (GameObject)ResourceManager.Load(FreeObjHandle.m_plugin_path + "free_obj_under_block", null);
            // The grid is filled with instances of the under-block prefab across the map width and
            // height and laid out by CalCell.
            freeMapCreate.Init(this.m_ui_container[FreeObjHandle.s_under_block_root]["block_under_root"].transform, original, 7, Const.FREE_MAP_WIDTH, Const.FREE_MAP_HEIGHT);
            freeMapCreate.CalCell();
            this.m_ui_container[FreeObjHandle.s_under_block_root].layer = base.gameObject.layer;
            // The top arrows are ordered -30000 and the bottom arrows 30000, so the top pair draws
            // under and the bottom pair over the pieces ordered by depth.
            this.m_ui_container[FreeObjHandle.s_under_block_root]["arrow_root"]["arrow_top_left"].sortingOrder = -30000;
            this.m_ui_container[FreeObjHandle.s_under_block_root]["arrow_root"]["arrow_top_right"].sortingOrder = -30000;
            this.m_ui_container[FreeObjHandle.s_under_block_root]["arrow_root"]["arrow_bottom_left"].sortingOrder = 30000;
            this.m_ui_container[FreeObjHandle.s_under_block_root]["arrow_root"]["arrow_bottom_right"].sortingOrder = 30000;
            this.m_ui_container[FreeObjHandle.s_under_block_root]["arrow_root"].sortingLayerID = 1;
        }
        FreeObjHandle.s_under_block_root.parent = this.m_ui_container["block_root"].transform;
        FreeObjHandle.s_under_block_root.localScale = Vector3.one;
        FreeObjHandle.s_under_block_root.localPosition = Vector3.zero;
        FreeObjHandle.s_under_block_root.localEulerAngles = Vector3.zero;
        this.m_ui_container[FreeObjHandle.s_under_block_root].active = true;
        this.m_ui_container[FreeObjHandle.s_under_block_root]["arrow_root"]["arrow_top_left"].transform.localPosition = FreeMapCreate.GetBornPos(0, this.m_obj_info.m_size, 3);
        this.m_ui_container[FreeObjHandle.s_under_block_root]["arrow_root"]["arrow_top_right"].transform.localPosition = FreeMapCreate.GetBornPos(0, this.m_obj_info.m_size, 2);
        this.m_ui_container[FreeObjHandle.s_under_block_root]["arrow_root"]["arrow_bottom_left"].transform.localPosition = FreeMapCreate.GetBornPos(0, this.m_obj_info.m_size, 1);
        this.m_ui_container[FreeObjHandle.s_under_block_root]["arrow_root"]["arrow_bottom_right"].transform.localPosition = FreeMapCreate.GetBornPos(0, this.m_obj_info.m_size, 0);
        // The select marker sits 79 units above scale_root, whose position SetScenePlace derives
        // from the parity of the size.
        this.m_ui_container[FreeObjHandle.s_under_block_root]["select_root"].transform.localPosition = this.m_ui_container["scale_root"].transform.localPosition + new Vector3(0f, 79f, 0f);
        Transform transform = this.m_ui_container[FreeObjHandle.s_under_block_root]["block_under_root"].transform;
        // Coordinates use origin id 0 because the grid is local to the object, not placed on the
        // map.
        List<int> allCoords = FreeMapCreate.GetAllCoords(0, this.m_obj_info.m_size);
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform child = transform.GetChild(i);
            // Cell objects must be named with integers; int.Parse throws on any other name.
            int key = int.Parse(child.name);
            if (allCoords.Contains(key))
            {
                this.m_ui_container[child].active = true;
            }
            else
            {
                this.m_ui_container[child].active = false;
            }
        }
    }
    /// <summary>
    /// Shows the under grid for the current size and tints every block green if the object can be
    /// placed or red if not. It also toggles the select and can_not_select markers to match.
    /// </summary>
    public void SetBuildStatus(bool status)
    {
        SetUnderShow();
        ObjBlockControl[] blocks = s_under_block_root.GetComponentsInChildren<ObjBlockControl>();
        foreach (ObjBlockControl block in blocks)
        {
            if (status)
            {
                block.SetColor(Color.green);
            }
            else
            {
                block.SetColor(Color.red);
            }
        }
        m_ui_container[s_under_block_root]["select"].active = status;
        m_ui_container[s_under_block_root]["can_not_select"].active = !status;
    }

    public List<int> GetCoordList()
    {
        // Coordinates that this object covers on the map at its own id and size; unlike
        // SetUnderShow, the origin is m_id.
        List<int> coord_list = FreeMapCreate.GetAllCoords(this.m_obj_info.m_id, this.m_obj_info.m_size);
        return coord_list;
    }

    public void MoveTo(Vector3 pos)
    {
        // Shifts pos by (+W/2, -H). The halving is integer division before the float conversion,
        // so an odd width of, say, 33 gives 16.
        base.transform.localPosition = pos - new Vector3((float)(-Const.FREE_MAP_WIDTH / 2), (float)Const.FREE_MAP_HEIGHT, 0f);
    }

    /// <summary>
    /// Rebuilds the object from scratch: resets the record, destroys all children of main_root and
    /// level, then adds pieces by status. Status 0 hides the root. Status 2 or 4 adds the building
    /// and the in-building overlay. Status 3, 5 or 6 adds the building, and any other value adds
    /// nothing. It then sizes the colliders, places scale_root and applies depths.
    /// </summary>
    private void SetScenePlace()
    {
        // A fresh record is assigned, replacing the old references whose objects are destroyed
        // just below.
        this.m_building_inst_obj = new FreeObjHandle.BuildingInstantObj(true);
        SpaceInfo spaceInfo = this.m_obj_info;
        Transform root = this.m_ui_container.root.transform;
        Transform parent = this.m_ui_container["main_root"].transform;
        Transform level_root = this.m_ui_container["level"].transform;
        while (parent.childCount > 0)
        {
            // DestroyImmediate is needed here: Destroy only acts at the end of the frame, so
            // childCount would never drop and the loop would not end.
            UnityEngine.Object.DestroyImmediate(parent.GetChild(0).gameObject);
        }
        while (level_root.childCount > 0)
        {
            UnityEngine.Object.DestroyImmediate(level_root.GetChild(0).gameObject);
        }
        // The level root is hidden before the build; AddLevel shows it again only if a level
        // prefab loads.
        this.m_ui_container[level_root].active = false;
        switch (spaceInfo.m_status)
        {
            case 0:
                this.m_ui_container.root.active = false;
                break;
            case 2:
            case 4:
                this.SetBuilding(spaceInfo);
                // In status 2 or 4 the level root is hidden again, even if AddLevel showed it
                // during SetBuilding.
                this.m_ui_container[level_root].active = false;
                this.SetInBuilding(parent, root, spaceInfo);
                break;
            default:
                if (spaceInfo.m_status != 5)
                {
                    if (spaceInfo.m_status != 3)
                    {
                        if (spaceInfo.m_status == 6)
                        {
                            this.SetBuilding(spaceInfo);
                        }
                    }
                    else
                    {
                        this.SetBuilding(spaceInfo);
                    }
                }
                else
                {
                    this.SetBuilding(spaceInfo);
                }
                break;
        }
        this.m_ui_container["block_root"].selfActive = false;
        // The click collider is scaled 17 per size unit and the A* collider 17 per (size - 0.7).
        // For size 3 that gives 51 and 39.1.
        Vector3 localScale = Vector3.one * 17f * (float)this.m_obj_info.m_size;
        this.m_ui_container["block_mesh_collider"].transform.localScale = localScale;
        this.m_ui_container["block_mesh_collider"].transform.localPosition = new Vector3(0f, 0f, -50f);
        this.m_ui_container["astar_mesh_collider"].transform.localScale = Vector3.one * 17f * ((float)this.m_obj_info.m_size - 0.7f);
        // Even sizes center scale_root horizontally; odd sizes shift it by -W/2 (integer
        // division), in step with the offset that MoveTo removes.
        if (this.m_obj_info.m_size % 2 == 0)
        {
            this.m_ui_container["scale_root"].transform.localPosition = new Vector3(0f, (float)Const.FREE_MAP_HEIGHT, 0f);
        }
        else
        {
            this.m_ui_container["scale_root"].transform.localPosition = new Vector3((float)(-Const.FREE_MAP_WIDTH / 2), (float)Const.FREE_MAP_HEIGHT, 0f);
        }
        // Runs last because GetDepth reads m_building_y, which AddBuilded sets during the build.
        this.SetDepth();
    }

    /// <summary>
    /// Loads the "level-&lt;level&gt;" badge; returns null if no prefab exists for that level. The
    /// badge sits at corner index 1 of the footprint, offset by (13.2, 19.8).
    /// </summary>
    private GameObject AddLevel(SpaceInfo space_info, Transform level_root)
    {
        GameObject gameObject = ResourceManager.LoadInstantiate(FreeObjHandle.m_building_path + "level-" + space_info.m_building_level);
        if (gameObject == null)
        {
            return null;
        }
        this.m_ui_container[level_root].active = true;
        this.m_ui_container[gameObject].parent = level_root;
        this.m_ui_container[level_root].layer = level_root.gameObject.layer;
        gameObject.transform.localPosition = FreeMapCreate.GetBornPos(0, space_info.m_size, 1) + new Vector3(13.2f, 19.8f);
        return gameObject;
    }

    /// <summary>
    /// Type 2 objects ask ResourceManager.Load for their real prefab with finish_call. If
    /// building_obj is still null when Load returns, a size-based placeholder is created and
    /// SetPrefab keeps polling until the real prefab is downloaded. Other types are instantiated
    /// directly.
    /// </summary>
    private GameObject AddBuilded(SpaceInfo space_info, Transform building_root)
    {
        GameObject building_obj = null;

        string name = space_info.m_cur_icon;
        string prefab_path = m_building_path + name;
        string prefab_name = prefab_path.Replace("/", "%");

        // The closure captures the local building_obj, so it destroys whatever object that
        // variable holds when it runs, usually the placeholder. It then replaces that object with
        // the loaded one and updates m_builded_obj and m_building_y.
        Callback<UnityEngine.Object> finish_call = delegate (UnityEngine.Object obj)
        {
            if (obj != null)
            {
                Object.DestroyImmediate(building_obj);

                GameObject change_prefab = (GameObject)UnityEngine.Object.Instantiate(obj);
                change_prefab.name = obj.name;
                building_obj = change_prefab;
                building_obj.transform.parent = building_root;
                building_obj.layer = building_root.gameObject.layer;
                this.m_building_y = this.m_ui_container[building_obj.transform]["building"].transform.localPosition.y;
                this.m_ui_container[building_obj.transform].transform.localScale = Vector3.one;
                this.m_ui_container[building_obj.transform].active = true;
                this.m_ui_container[building_obj.transform].transform.localPosition = Vector3.zero;
                this.m_ui_container[building_obj.transform].layer = building_root.gameObject.layer;
                int depth = this.GetDepth();
                if (IsSelected())
                {
                    this.m_ui_container[building_obj.transform].sortingLayerID = 1;
                }
                // Uses GetDepth directly, because a late load can arrive after SetDepth has
                // already run.
                this.m_ui_container[building_obj.transform].sortingOrder = depth;
                this.m_building_inst_obj.m_builded_obj = building_obj;
            }
        };

        if (space_info.m_type == 2)
        {
            ResourceManager.Load(prefab_path, finish_call);
            // True when Load has not yet run the callback by the time it returns.
            if (building_obj == null)
            {

                building_obj = ResourceManager.LoadInstantiate(m_building_path + "default-decoration-" + space_info.m_size);

                SetPrefab(prefab_path, finish_call);
            }
        }
        else
        {
            building_obj = ResourceManager.LoadInstantiate(prefab_path);
        }

        // Also returns null if the direct instantiate finds no prefab; SetBuilding then stops
        // without adding any other piece.
        if (building_obj == null)
        {
            return null;
        }
        this.m_ui_container[building_obj].parent = building_root;
        this.m_ui_container[building_obj].layer = building_root.gameObject.layer;
        // Every building prefab must have a "building" child; its local y feeds the depth
        // calculation.
        this.m_building_y = this.m_ui_container[building_obj]["building"].transform.localPosition.y;
        return building_obj;
    }

    /// <summary>
    /// Saves the request and derives the bundle entry name by replacing every '/' with '%'. For
    /// example, "prefab/scene/FreeMap/Prefab/x" becomes "prefab%scene%FreeMap%Prefab%x". Cancelling
    /// first means only one poll runs at a time, every 0.1 s.
    /// </summary>
    private void SetPrefab(string prefab_path, Callback<UnityEngine.Object> call_back)
    {
        m_prefab_path = prefab_path;
        m_prefab_name = m_prefab_path.Replace("/", "%");
        m_call_back = call_back;
        CancelInvoke("CheckLoadPrefab");
        InvokeRepeating("CheckLoadPrefab", 0.1f, 0.1f);
    }

    private void CheckLoadPrefab()
    {
        // Once the bundle entry reports as downloaded, the prefab is loaded through the saved
        // callback and polling stops.
        if (AssetUpdateManager.IsAssetDownloaded(m_pkg_name, m_prefab_name + ".assetbundle", false, 10))
        {
            ResourceManager.Load(m_prefab_path, m_call_back);

            CancelInvoke("CheckLoadPrefab");
        }
    }

    private GameObject AddLevelUp(SpaceInfo space_info, Transform building_root)
    {
        // The level-up marker prefab name is built from the literal parts "1000" and "29". The
        // marker sits at corner index 0 of the footprint, offset by (3.3, 30).
        GameObject gameObject = ResourceManager.LoadInstantiate(FreeObjHandle.m_building_path + "1000" + "-" + "29");
        this.m_ui_container[gameObject].parent = building_root;
        this.m_ui_container[gameObject].layer = building_root.gameObject.layer;
        gameObject.transform.localPosition = FreeMapCreate.GetBornPos(0, space_info.m_size, 0) + new Vector3(3.3f, 30f);
        return gameObject;
    }

    /// <summary>
    /// Loads the animation prefabs for a building name. When there are no extras, or the extras are
    /// not mutually exclusive, it loads numbered "-a" and then "-p" prefabs; it then loads
    /// "-extra-p" and "-extra-a" prefabs for each extra id. Each piece is parented, activated,
    /// given render queue 4000–9512 and made unclickable.
    /// </summary>
    private List<GameObject> LoadAnimation(SpaceInfo space_info, Transform building_root, string building_name)
    {
        List<GameObject> list = new List<GameObject>();
        if (space_info.m_extra_list.Count == 0 || !space_info.m_is_mutex_extra)
        {
            int num = 1;
            // Counting stops at the first missing number: if -a1 and -a3 exist but -a2 does not,
            // only -a1 loads.
            for (; ; )
            {
                GameObject gameObject = ResourceManager.LoadInstantiate(FreeObjHandle.m_building_animation_path + building_name + "-a" + num.ToString());
                if (gameObject == null)
                {
                    break;
                }
                this.m_ui_container[gameObject].parent = building_root;
                this.m_ui_container[gameObject].layer = building_root.gameObject.layer;
                this.m_ui_container[gameObject].active = true;
                Util.AdjustRenderQueue(gameObject.transform, 4000, 9512);
                UiUtil.SetClickable(gameObject, false);
                list.Add(gameObject);
                num++;
            }
            int num2 = 1;
            for (; ; )
            {
                GameObject gameObject2 = ResourceManager.LoadInstantiate(FreeObjHandle.m_building_animation_path + building_name + "-p" + num2.ToString());
                if (gameObject2 == null)
                {
                    break;
                }
                this.m_ui_container[gameObject2].parent = building_root;
                this.m_ui_container[gameObject2].layer = building_root.gameObject.layer;
                this.m_ui_container[gameObject2].active = true;
                Util.AdjustRenderQueue(gameObject2.transform, 4000, 9512);
                UiUtil.SetClickable(gameObject2, false);
                list.Add(gameObject2);
                num2++;
            }
        }
        if (space_info.m_extra_list.Count > 0)
        {
            for (int i = 0; i < space_info.m_extra_list.Count; i++)
            {
                UnityEngine.Debug.Log("[extra ani : ]" + building_name + "-extra-p" + space_info.m_extra_list[i]);
                GameObject gameObject3 = ResourceManager.LoadInstantiate(FreeObjHandle.m_building_animation_path + building_name + "-extra-p" + space_info.m_extra_list[i].ToString());
                if (gameObject3 != null)
                {
                    this.m_ui_container[gameObject3].parent = building_root;
                    this.m_ui_container[gameObject3].layer = building_root.gameObject.layer;
                    this.m_ui_container[gameObject3].active = true;
                    Util.AdjustRenderQueue(gameObject3.transform, 4000, 9512);
                    UiUtil.SetClickable(gameObject3, false);
                    list.Add(gameObject3);
                }
                // For building id 62 the current skin id is appended to the name when it is
                // non-zero, and the "-extra-a" name uses that longer name.
                if (space_info.m_building_id == 62)
                {
                    int currDragonSkinId = DragonSkinModel.GetCurrDragonSkinId();
                    building_name += ((currDragonSkinId == 0) ? string.Empty : ("-" + currDragonSkinId));
                }
                GameObject gameObject4 = ResourceManager.LoadInstantiate(FreeObjHandle.m_building_animation_path + building_name + "-extra-a" + space_info.m_extra_list[i].ToString());
                if (gameObject4 != null)
                {
                    this.m_ui_container[gameObject4].parent = building_root;
                    this.m_ui_container[gameObject4].layer = building_root.gameObject.layer;
                    this.m_ui_container[gameObject4].active = true;
                    Util.AdjustRenderQueue(gameObject4.transform, 4000, 9512);
                    UiUtil.SetClickable(gameObject4, false);
                    list.Add(gameObject4);
                }
            }
            // Starts the countdown coroutine on list[1]. The list order is: "-a", "-p", then each
            // extra's "-p" and "-a". Starting it by name lets OnDisable stop it with
            // StopCoroutine("DragonTrialAnim").
            if (space_info.m_building_id == 63 && space_info.m_extra_list.Count > 1)
            {
                base.StartCoroutine("DragonTrialAnim", list[1]);
            }
        }
        return list;
    }

    /// <summary>
    /// Reuses the cached finish effect when it is still alive; otherwise it instantiates one under
    /// root. Either way it is activated and reset to zero position and unit scale.
    /// </summary>
    private GameObject SetBuildDoneAni(SpaceInfo space_info, Transform root)
    {
        if (this.m_building_done_anim == null)
        {
            this.m_building_done_anim = ResourceManager.LoadInstantiate(FreeObjHandle.m_animation_path + "ui-instant_finish");
            if (this.m_building_done_anim == null)
            {
                return null;
            }
            this.m_ui_container[this.m_building_done_anim].parent = root;
            this.m_ui_container[this.m_building_done_anim].layer = root.gameObject.layer;
        }
        this.m_ui_container[this.m_building_done_anim].active = true;
        this.m_ui_container[this.m_building_done_anim].transform.localPosition = new Vector3(0f, 0f, 0f);
        this.m_ui_container[this.m_building_done_anim].transform.localScale = Vector3.one;
        return this.m_building_done_anim;
    }

    private GameObject AddBubble(SpaceInfo space_info, Transform building_root)
    {
        // The bubble prefab is named "<building id>-bubble-<bubble index>". Status 6 uses the
        // literal id "56" instead of the building id. The bubble is placed at the info's offset,
        // at z -900.
        string str = space_info.m_building_id + "-bubble-" + space_info.m_show_bubble;
        if (space_info.m_status == 6)
        {
            str = "56" + "-bubble-" + space_info.m_show_bubble;
        }
        GameObject gameObject = ResourceManager.LoadInstantiate(FreeObjHandle.m_building_bubble_path + str);
        if (gameObject != null)
        {
            this.m_ui_container[gameObject].parent = building_root;
            this.m_ui_container[gameObject].layer = building_root.gameObject.layer;
            this.m_ui_container[gameObject].transform.localPosition = new Vector3(space_info.m_bubble_offset.x, space_info.m_bubble_offset.y, -900f);
        }
        return gameObject;
    }

    private GameObject AddBuildingUnder(SpaceInfo space_info, Transform parent)
    {
        // Loads the "under-<under type>-<size>" prefab; for example, under type 1 and size 3 give
        // "under-1-3". A missing prefab logs the values and returns null.
        GameObject gameObject = ResourceManager.LoadInstantiate(string.Concat(new object[]
        {
            FreeObjHandle.m_building_path,
            "under-",
            space_info.m_under_type,
            "-",
            space_info.m_size
        }));
        if (gameObject == null)
        {
            Debuger.LogError("AddBuildingUnder not in size: " + space_info.m_under_type + " , " + space_info.m_size + " , " + space_info.m_id);
            return null;
        }
        this.m_ui_container[gameObject].parent = parent;
        this.m_ui_container[gameObject].transform.localPosition = Vector3.zero;
        this.m_ui_container[gameObject].layer = parent.gameObject.layer;
        return gameObject;
    }

    private GameObject AddBuildingObj(SpaceInfo space_info, Transform parent)
    {
        // The in-building prefab is chosen by size minus one, so size 3 loads "in-building-2".
        GameObject gameObject = ResourceManager.LoadInstantiate(FreeObjHandle.m_building_path + "in-building-" + (space_info.m_size - 1));
        if (gameObject == null)
        {
            Debuger.LogError("not in size.");
            return null;
        }
        this.m_ui_container[gameObject].active = true;
        this.m_ui_container[gameObject].parent = parent;
        this.m_ui_container[gameObject].transform.localPosition = Vector3.zero;
        this.m_ui_container[gameObject].layer = parent.gameObject.layer;
        return gameObject;
    }

    private void SetBuilding(SpaceInfo space_info)
    {
        this.m_ui_container.root.active = true;
        Transform parent = this.m_ui_container["main_root"].transform;
        Transform level_root = this.m_ui_container["level"].transform;
        // The level badge is added only when the level is above 0, m_without_level is false and
        // m_type is 0.
        bool flag = space_info.m_building_level > 0 && !space_info.m_without_level;
        if (flag && space_info.m_type == 0)
        {
            this.m_building_inst_obj.m_level_obj = this.AddLevel(space_info, level_root);
        }
        GameObject gameObject = this.AddBuilded(space_info, parent);
        if (gameObject == null)
        {
            return;
        }
        // Assigned here as well because AddBuilded's callback sets it only when a later load
        // arrives.
        this.m_building_inst_obj.m_builded_obj = gameObject;
        // Animation prefab names start with the built object's name.
        string name = gameObject.name;
        this.m_building_inst_obj.m_under_obj = this.AddBuildingUnder(space_info, parent);
        // Level-up markers, animations and the finish effect are added only in status 3. The
        // level-up marker also needs m_can_level_up and m_type 0, and the finish effect needs
        // m_is_building_done and any m_type other than 1.
        if (space_info.m_status == 3)
        {
            if (space_info.m_can_level_up && space_info.m_type == 0)
            {
                this.m_building_inst_obj.m_levelup_obj = this.AddLevelUp(space_info, level_root);
            }
            this.m_building_inst_obj.m_animation_list = this.LoadAnimation(space_info, parent, name);
            if (space_info.m_is_building_done && space_info.m_type != 1)
            {
                this.m_building_inst_obj.m_building_done = this.SetBuildDoneAni(space_info, parent);
            }
        }
        
        if (space_info.m_show_bubble > 0)
        {
            this.m_building_inst_obj.m_bubble_obj = this.AddBubble(space_info, parent);
        }
    }

    /// <summary>
    /// Adds only the in-building overlay, under parent, and records it for SetDepth.
    /// </summary>
    private void SetInBuilding(Transform parent, Transform place, SpaceInfo space_info)
    {
        this.m_building_inst_obj.m_building_obj = this.AddBuildingObj(space_info, parent);
    }

    /// <summary>
    /// The cast truncates toward zero before the multiplication by 5, which leaves gaps between the
    /// depths of neighboring rows. The 10000 base keeps these orders above UnderDepth's unscaled
    /// values.
    /// </summary>
    private int GetDepth()
    {
        return (int)(-(this.m_ui_container.root.transform.localPosition.y + this.m_building_y + (float)Const.FREE_MAP_HEIGHT)) * 5 + 10000;
    }

    /// <summary>
    /// Same position sum as GetDepth but without scaling or base, so ground pieces sort well below
    /// the building pieces.
    /// </summary>
    private int UnderDepth()
    {
        return (int)(-(this.m_ui_container.root.transform.localPosition.y + this.m_building_y + (float)Const.FREE_MAP_HEIGHT));
    }

    /// <summary>
    /// Destroys a finish effect that is still pending and stops the countdown coroutine. It clears
    /// the guard flag so the next LoadAnimation can start the coroutine again.
    /// </summary>
    private void OnDisable()
    {
        if (m_building_inst_obj.m_building_done != null)
        {
            Destroy(m_building_inst_obj.m_building_done);
            m_building_inst_obj.m_building_done = null;
        }
        StopCoroutine("DragonTrialAnim");
        m_dragon_trial_test = 0;
    }

    /// <summary>
    /// Record of the pieces created for one build. SetScenePlace replaces it with a fresh instance
    /// on every rebuild.
    /// </summary>
    public struct BuildingInstantObj
    {
        public GameObject m_builded_obj;

        public GameObject m_building_obj;

        public List<GameObject> m_animation_list;

        public GameObject m_level_obj;

        public GameObject m_levelup_obj;

        public GameObject m_bubble_obj;

        public GameObject m_building_done;

        public GameObject m_under_obj;

        /// <summary>
        /// The bool is never read. The constructor exists so that m_animation_list starts as an
        /// empty list; default(BuildingInstantObj) would leave it null and break the Count loop in
        /// SetDepth.
        /// </summary>
        public BuildingInstantObj(bool reset)
        {
            this.m_builded_obj = null;
            this.m_building_obj = null;
            this.m_animation_list = new List<GameObject>();
            this.m_level_obj = null;
            this.m_levelup_obj = null;
            this.m_bubble_obj = null;
            this.m_building_done = null;
            this.m_under_obj = null;
        }
    }
}
