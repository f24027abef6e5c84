using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of the effects over the windows (the "Effect" plugin): collected rewards fly as icons from
/// where they were won to the top of the screen, the screen's edge glows while an attack comes
/// (attack_warning_root) and the event glow shows while a kingdom event runs (event_going_root).
/// Each view_ handler draws the Hashtable that EffectCtl's action of the same suffix builds.
/// </summary>
public class EffectView : WindowBaseView
{
    /// <summary>
    /// Seconds an icon flies; the icons of one reward leave FLY_INTERVAL apart.
    /// </summary>
    private const float FLY_TIME = 0.8f;
    private const float FLY_INTERVAL = 0.1f;
    /// <summary>
    /// Seconds an effect that does not play at once waits (for the window it comes from to close).
    /// </summary>
    private const float WAIT_TIME = 0.5f;

    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        // Over the windows, under the clouds (CloudView).
        window_depth = Const.LAYER_BASIC + 85;
    }

    /// <summary>
    /// action_collect_effect: "collect_effect_brief_list" the icons to fly (CollectEffectBrief:
    /// its prefab, icon, how many, from and to which screen point), "play_sound" whether the
    /// collect sound plays.
    /// </summary>
    public IEnumerator view_collect_effect(Hashtable map)
    {
        List<CollectEffectBrief> brief_list = (List<CollectEffectBrief>)map["collect_effect_brief_list"];
        if (map.ContainsKey("play_sound"))
        {
            MusicManager.Play(Enum_Music.tongyong.ToString(), false, 1f, false);
        }
        Camera ui_camera = UICameraManeger.GetInstance().GetUICamera();
        Transform root = m_ui_container["collect_effect_root"].transform;
        List<Coroutine> flights = new List<Coroutine>();
        for (int i = 0; i < brief_list.Count; i++)
        {
            CollectEffectBrief brief = brief_list[i];
            Vector3 screen_end = brief.screen_pos_end;
            // No end given: the resource bar at the top of the screen.
            if (screen_end == Vector3.zero)
            {
                screen_end = new Vector3(Screen.width / 2f, Screen.height, 0f);
            }
            Vector3 start = ui_camera.ScreenToWorldPoint(brief.screen_pos_start);
            Vector3 end = ui_camera.ScreenToWorldPoint(screen_end);
            for (int j = 0; j < brief.m_collect_count; j++)
            {
                GameObject icon_obj = ResourceManager.LoadInstantiate(m_item_path + brief.m_prefab_name);
                icon_obj.name = Util.AddParam(i) + Util.AddParam(j) + brief.m_prefab_name;
                icon_obj.transform.SetParent(root, false);
                icon_obj.transform.localScale = brief.scale_start;
                m_ui_container[icon_obj.transform]["icon"].icon = brief.icon_name;
                flights.Add(StartCoroutine(Fly(icon_obj.transform, start, end, (brief.play_immediately ? 0f : WAIT_TIME) + j * FLY_INTERVAL)));
            }
        }
        for (int i = 0; i < flights.Count; i++)
        {
            yield return flights[i];
        }
        EffectModel.m_is_playing_tween = false;
    }

    /// <summary>
    /// action_collect_reward_list_effect: as view_collect_effect, each reward from its own point.
    /// </summary>
    public IEnumerator view_collect_reward_list_effect(Hashtable map)
    {
        return view_collect_effect(map);
    }

    /// <summary>
    /// action_lucky_bag_collect_effect: as view_collect_effect.
    /// </summary>
    public IEnumerator view_lucky_bag_collect_effect(Hashtable map)
    {
        return view_collect_effect(map);
    }

    /// <summary>
    /// action_attack_warning_update: "show_anim" whether an attack comes.
    /// </summary>
    public void view_attack_warning_update(Hashtable map)
    {
        m_ui_container["attack_warning_root"].active = (bool)map["show_anim"];
    }

    /// <summary>
    /// action_kvk_event_going: "show_anim" whether a kingdom event runs.
    /// </summary>
    public void view_kvk_event_going(Hashtable map)
    {
        m_ui_container["event_going_root"].active = (bool)map["show_anim"];
    }

    /// <summary>
    /// Waits delay seconds, moves the icon from start to end in FLY_TIME, then destroys it.
    /// </summary>
    private IEnumerator Fly(Transform icon_trans, Vector3 start, Vector3 end, float delay)
    {
        icon_trans.position = start;
        yield return new WaitForSeconds(delay);
        for (float t = 0f; t < FLY_TIME && icon_trans != null; t += Time.deltaTime)
        {
            icon_trans.position = Vector3.Lerp(start, end, t / FLY_TIME);
            yield return null;
        }
        if (icon_trans != null)
        {
            Destroy(icon_trans.gameObject);
        }
    }
}
