using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The clouds of a change of scene (CloudView). MdUtil opens it with the scene to go to
/// ("new_scene") and that scene's open params ("scene_param"); behind the closed clouds the
/// current scene closes and the new one opens, and once the new scene has reported the end of its
/// open ("Plugin:action_open:end") the view broadcasts "Cloud:action_close", which ends the change
/// (EffectCtl's action_changed_scene_end).
/// </summary>
public class CloudCtl : WindowBaseCtl
{
    /// <summary>
    /// Hands the view its "action_param": the new scene's open with its params, the current
    /// scene's close and the new scene's name (for the assets it fetches first). No open sound: the
    /// clouds are no window that the player opens.
    /// </summary>
    public override IEnumerator action_open(Hashtable hash_param)
    {
        string new_scene = (string)hash_param["new_scene"];
        string cur_scene = SceneManager.GetCurScene();

        List<string> action_list = new List<string>();
        action_list.Add(MsgHelper.Action(new_scene, "action_open"));
        List<Hashtable> action_param_list = new List<Hashtable>();
        action_param_list.Add(hash_param.ContainsKey("scene_param") ? (Hashtable)hash_param["scene_param"] : new Hashtable());
        List<string> action_close_list = new List<string>();
        if (!string.IsNullOrEmpty(cur_scene) && cur_scene != new_scene)
        {
            action_close_list.Add(MsgHelper.Action(cur_scene, "action_close"));
        }

        Hashtable action_param = new Hashtable();
        action_param.Add("action_list", action_list);
        action_param.Add("action_param_list", action_param_list);
        action_param.Add("action_close_list", action_close_list);
        action_param.Add("new_scene", new_scene);
        AddParam(hash_param, "action_param", action_param);
        RenderView(hash_param);
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }
}
