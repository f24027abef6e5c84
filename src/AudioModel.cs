/*
 * Chooses and plays click sound effects and passes the music and sound settings on to
 * MusicManager. Init subscribes to the two switch-update messages, and InitMusicData registers the
 * background tracks and applies the saved switches. For a button press, HandleClickAudio starts
 * from a sound the caller supplies, lets GetAudioClipName substitute a window- or button-specific
 * one, then applies the guide-mode and button-name rules before playing. AudioData carries the
 * chosen sound between these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//播放音效数据
public class AudioData
{
    /// <summary>
    /// m_restart and m_volume are passed straight to MusicManager.Play; volume defaults to full
    /// (1.0), and Enum_Music.none means nothing is played.
    /// </summary>
    public Enum_Music m_music;
    public bool m_restart;
    public float m_volume;

    public AudioData()
    {
        m_music = Enum_Music.none;
        m_restart = false;
        m_volume = 1.0f;
    }
}

public class AudioModel
{
    static Dictionary<string, int> s_HammerThemMusicIndexDictionary ;

    public AudioModel()
    {

    }

    /// <summary>
    /// Until this runs, broadcasts of these two messages do not reach the handlers below.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener(
            MsgHelper.Action("music", "action_background_switch_update"),
            (Callback<Hashtable>)action_background_switch_update);

        MsgManager.AddListener(
            MsgHelper.Action("music", "action_sound_switch_update"),
            (Callback<Hashtable>)action_sound_switch_update);
    }

    //初始化播放的音乐
    public static void InitMusicData()
    {
        // Registers six track names taken from Enum_Music, then sets the music and sound switches
        // from the saved config.
        MusicManager.InitBackgoundMusic(new List<string>
        {
		    Enum_Music.main_scene1.ToString(),
		    Enum_Music.main_scene2.ToString()
		    ,Enum_Music.o_comming_attack.ToString()
            , Enum_Music.start_music.ToString()
		    ,Enum_Music.world_scene.ToString()
		    ,Enum_Music.dragon_scene.ToString()
        });
        bool music = ConfigUtil.GetBoolField(ConfigType.MUSIC);
        bool sound = ConfigUtil.GetBoolField(ConfigType.SOUND);
        MusicManager.InitMusicSwitch(music, sound);
    }

    public static void action_background_switch_update(Hashtable param)
    {
        // The message Hashtable must hold a bool under turn_on; a missing key or a value of
        // another type makes this cast throw.
        var turn_on = (bool)param["turn_on"];
        MusicManager.SetBackgoundSwitch(turn_on);
    }

    public static void action_sound_switch_update(Hashtable param)
    {
        var turn_on = (bool)param["turn_on"];
        MusicManager.SetSoundSwitch(turn_on);
    }

    //音效切换
    public static string MapAudioClip(string old_clip_name)
    {
        // Only a_normal_click is renamed, to the Click_Common name; any other name is returned
        // unchanged.
        string new_clip_name = old_clip_name;
        switch (old_clip_name)
        {
            case "a_normal_click":
                new_clip_name = Enum_Music.Click_Common.ToString();
                break;
        }
        return new_clip_name;
    }

    /// Handles the click audio.
    public static void HandleClickAudio(Transform btn_trans, Enum_Music music)
    {
        // The caller's sound is the default, and it plays with restart set.
        AudioData CommonAudioData = new AudioData();
        CommonAudioData.m_music = music;
        CommonAudioData.m_restart = true;

        AudioData AudioData = GetAudioClipName(btn_trans);
        // Restart is forced on the lookup result too, so whichever sound wins plays with restart.
        AudioData.m_restart = true;
        if (AudioData.m_music != Enum_Music.none)
        {
            CommonAudioData = AudioData;
        }


        // During the tutorial guide, or while QuestGuide is open, plain clicks are normalised to
        // Click_Common. The exceptions are first_queue_btn and upgrade_btn, which stay silent:
        // upgrade_btn with a_normal_click plays nothing.
        if (GuideModel.IsGuideing()
            || WindowManager.GetActive("QuestGuide"))
        {
            if (CommonAudioData.m_music == Enum_Music.a_normal_click || CommonAudioData.m_music == Enum_Music.Click_Common)
            {
                if (btn_trans.name.Contains("first_queue_btn") || btn_trans.name.Contains("upgrade_btn"))
                {
                    CommonAudioData.m_music = Enum_Music.none;
                }
                else
                {
                    CommonAudioData.m_music = Enum_Music.Click_Common;
                    CommonAudioData.m_restart = true;
                }
            }
            if (CommonAudioData.m_music == Enum_Music.Click_Guide_NewPlayer)
            {
                CommonAudioData.m_restart = true;
            }
        }

        // This check comes last, so a name containing not_need_music silences the button even when
        // an earlier rule picked a sound.
        if (btn_trans.name.Contains("not_need_music"))
        {
            CommonAudioData.m_music = Enum_Music.none;
        }

        if (CommonAudioData.m_music != Enum_Music.none)
        {
            MusicManager.Play(CommonAudioData.m_music.ToString(), CommonAudioData.m_restart, CommonAudioData.m_volume);
        }
    }

    public static AudioData GetAudioClipName(Transform btn_trans)
    {
        // Window-specific rules run first, then gem_btn gets Click_Gems in any window and
        // overrides them. Windows and buttons not listed return Enum_Music.none.
        string window_name = WindowManager.GetWindowName(btn_trans);
        string scene_name = SceneManager.GetSecneName(btn_trans);
        AudioData AudioData = new AudioData();
        switch (window_name)
        {
            case "Main":
                AudioData = HandleMainUiwindowClickName(btn_trans);
                break;
            case "BuildingDetail":
                AudioData = HandleBuildingDetailUiwindowClickName(btn_trans);
                break;
        }

        switch (btn_trans.name)
        {
            case "gem_btn":
                AudioData.m_music = Enum_Music.Click_Gems;
                break;
        }

        return AudioData;
    }

    //主界面点击处理
    public static AudioData HandleMainUiwindowClickName(Transform btn_trans)
    {
        AudioData AudioData = new AudioData();
        switch (btn_trans.name)
        {
            case "main_items_btn":
            case "main_quests_btn":
            case "main_alliance_btn":
            case "main_mail_btn":
            case "main_more_btn":
                AudioData.m_music = Enum_Music.Click_Menu;
                break;

            case "main_scene_btn":
            case "world_map_btn":
            case "server_map_btn":
            case "kindom_server_btn":
            case "server_btn":
                AudioData.m_music = Enum_Music.Click_Map;
                // Map buttons are the only case here that asks for restart, though
                // HandleClickAudio forces restart on every result anyway.
                AudioData.m_restart = true;
                break;
            case "vip_btn":

                AudioData.m_music = Enum_Music.Click_VIP;
                break;

            case "gems_info_root":
            case "iap_promote_box":
                AudioData.m_music = Enum_Music.Click_Gems;
                break;
            case "free_type":
                // free_type gets the Free sound only during the guide; outside it the result stays
                // none.
                if (GuideModel.IsGuideing())
                {
                    AudioData.m_music = Enum_Music.Free;
                }
                break;
        }

        return AudioData;
    }

    //主建筑点击处理
    public static AudioData HandleBuildingDetailUiwindowClickName(Transform btn_trans)
    {
        AudioData AudioData = new AudioData();
        // Outside the guide, this window never overrides the caller's sound.
        if (!GuideModel.IsGuideing())
        {
            return AudioData;
        }
        switch (btn_trans.name)
        {
            case "upgrade_btn":
                // The button's own label text must equal localized label 79 (or label 80 for
                // instant_btn) for Cut_Tree to play; any other text gives none.
                if (GetBtnLabelText(btn_trans).Equals(DocmData.GetLabel(79)))
                {
                    AudioData.m_music = Enum_Music.Cut_Tree;
                }
                break;
            case "instant_btn":
                if (GetBtnLabelText(btn_trans).Equals(DocmData.GetLabel(80)))
                {
                    AudioData.m_music = Enum_Music.Cut_Tree;
                }
                break;
        }

        return AudioData;
    }

    public static string GetBtnLabelText(Transform btn_trans)
    {
        // Returns the text of the UILabel that Util.GetOneWidget returns for the button, or an
        // empty string when there is none, so the Equals calls above never run on null.
        string label_text = string.Empty;
        UILabel label = Util.GetOneWidget<UILabel>(btn_trans);
        if (label != null)
        {
            label_text = label.text;
        }
        return label_text;
    }
}
