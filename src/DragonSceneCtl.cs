/*
 * The DragonScene controller: each action is a coroutine fed by a message and most end by passing
 * their params to RenderView. action_init adds listeners so that closing the cloud window or a
 * player update runs action_update_sceneinfo. A dragon image update runs action_reload_scene.
 * action_open caches the current skin index, and the reload goes ahead only when that skin has
 * changed while the dragon is unlocked and in status 0.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class DragonSceneCtl : SceneBaseCtl
{
    private int m_curr_dragon_skin_idx;

    public override IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));

        MsgManager.AddListener("Cloud_uiwindow:action_close:end", MsgHelper.Action("DragonScene", "action_update_sceneinfo"), false);
        MsgManager.AddListener("data:action_svr_player_update", MsgHelper.Action("DragonScene", "action_update_sceneinfo"), false);
          MsgManager.AddListener("data:action_svr_dragon_image_update", MsgHelper.Action("DragonScene", "action_reload_scene"), false);

    }

    public override IEnumerator action_uninit(Hashtable hash_param)
    {
        yield break;
    }


    public override IEnumerator action_open(Hashtable hash_param)
    {
        // Starts the dragon scene music when the scene opens; action_close stops the same track by
        // name.
        MusicManager.Play(Enum_Music.dragon_scene.ToString(), false, 1.0f, true);

        m_curr_dragon_skin_idx = DragonSkinModel.GetCurrDragonSkinIdx();
        RenderView(hash_param);
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        MusicManager.Stop(Enum_Music.dragon_scene.ToString());

        RenderView(hash_param);
        yield break;
    }


    public IEnumerator action_touch_scene(Hashtable hash_param)
    {
        // Passes the hit transform and point broadcast by DragonSceneCamera through AddParam
        // before rendering.
        AddParam(hash_param, "trans", hash_param["trans"]);
        AddParam(hash_param, "hit_pos", hash_param["hit_pos"]);

        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_dragon_fly_in(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_dragon_run(Hashtable hash_param)
    {
        AddParam(hash_param, "target_pos", hash_param["target_pos"]);

        RenderView(hash_param);

        yield break;
    }
    public IEnumerator action_dragon_touch(Hashtable hash_param)
    {
        AddParam(hash_param, "touch_action", hash_param["touch_action"]);
        RenderView(hash_param);

        yield break;
    }

    public IEnumerator action_turn_left(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_turn_right(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_dragon_end(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_update_sceneinfo(Hashtable hash_param)
    {
        // The dragon is shown only when it is unlocked and its status is 0; in every other case
        // false is passed on.
        bool need_show_dragon = false;
        if (DragonModel.IsSelfDragonUnlock())
        {
            int status = DragonModel.GetSelfDragonStatus();
            if (status == 0)
                need_show_dragon = true;
        }

        AddParam(hash_param, "need_show_dragon", need_show_dragon);
        RenderView(hash_param);
        yield break;
    }   
    
    public IEnumerator action_reload_scene(Hashtable hash_param)
    {
        // Three gates: the dragon is unlocked, its status is 0, and its skin index differs from
        // the one cached at open. The cached index is not updated here, so later checks still
        // compare against the value from open.
        if (!DragonModel.IsSelfDragonUnlock() )
            yield break;
        if (DragonModel.GetSelfDragonStatus() != 0)
            yield break;
        if (m_curr_dragon_skin_idx == DragonSkinModel.GetCurrDragonSkinIdx())
            yield break;
        RenderView(hash_param);
        yield break;
    }

}
