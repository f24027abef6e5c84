using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's music and sounds by name (the Enum_Music names): each clip is loaded from
/// Resources ("audio/" + name) and played on an AudioSource of the music object under the manager
/// object. The names given to InitBackgoundMusic are background music, switched by the music
/// setting; every other name is a sound, switched by the sound setting. Volumes can be faded in
/// and out, and a prominent sound can play over the lowered background music.
/// </summary>
public class MusicManager : MonoBehaviour
{
    private const string AUDIO_PATH = "audio/";

    private static List<string> s_background_list = new List<string>();
    private static bool s_music_on = true;
    private static bool s_sound_on = true;
    private static Dictionary<string, List<AudioSource>> s_playing_dic = new Dictionary<string, List<AudioSource>>();
    private static Dictionary<string, float> s_volume_dic = new Dictionary<string, float>();
    /// <summary>
    /// The source each name plays on, kept for the next time the name plays.
    /// </summary>
    private static Dictionary<string, AudioSource> s_source_dic = new Dictionary<string, AudioSource>();
    private static MusicManager s_instance;

    private static MusicManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("music");
                go.transform.SetParent(Manager.GetManagerObj().transform, false);
                s_instance = go.AddComponent<MusicManager>();
                s_playing_dic.Clear();
                s_source_dic.Clear();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Names which are background music (the others are sounds).
    /// </summary>
    public static void InitBackgoundMusic(List<string> music_list)
    {
        s_background_list = new List<string>(music_list);
    }

    public static void InitMusicSwitch(bool music_on, bool sound_on)
    {
        s_music_on = music_on;
        s_sound_on = sound_on;
    }

    /// <summary>
    /// Music off stops the background music that plays; music on lets it be played again.
    /// </summary>
    public static void SetBackgoundSwitch(bool turn_on)
    {
        s_music_on = turn_on;
        if (!turn_on)
        {
            foreach (string name in new List<string>(s_playing_dic.Keys))
            {
                if (IsBackground(name))
                {
                    Stop(name);
                }
            }
        }
    }

    public static void SetSoundSwitch(bool turn_on)
    {
        s_sound_on = turn_on;
        if (!turn_on)
        {
            foreach (string name in new List<string>(s_playing_dic.Keys))
            {
                if (!IsBackground(name))
                {
                    Stop(name);
                }
            }
        }
    }

    /// <summary>
    /// Plays the clip. With restart false a clip that plays already goes on as it is. False when
    /// its switch is off or there is no such clip.
    /// </summary>
    public static bool Play(string name, bool restart = false, float volume = 1f, bool loop = false)
    {
        if (string.IsNullOrEmpty(name) || name == Enum_Music.none.ToString())
        {
            return false;
        }
        name = AudioModel.MapAudioClip(name);
        if (IsBackground(name) ? !s_music_on : !s_sound_on)
        {
            return false;
        }
        if (!restart && IsPlaying(name))
        {
            return true;
        }
        AudioClip clip = Resources.Load<AudioClip>(AUDIO_PATH + name);
        if (clip == null)
        {
            return false;
        }

        AudioSource source = GetSource(name);
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
        s_volume_dic[name] = volume;
        s_playing_dic[name] = new List<AudioSource> { source };
        return true;
    }

    public static void Stop(string name)
    {
        List<AudioSource> list;
        if (name == null || !s_playing_dic.TryGetValue(name, out list))
        {
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].Stop();
            }
        }
        s_playing_dic.Remove(name);
    }

    public static bool IsPlaying(string name)
    {
        List<AudioSource> list;
        if (name == null || !s_playing_dic.TryGetValue(name, out list))
        {
            return false;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].isPlaying)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsLoop(string name)
    {
        List<AudioSource> list;
        return name != null && s_playing_dic.TryGetValue(name, out list) && list.Count > 0 && list[0] != null && list[0].loop;
    }

    public static void SetLoop(string name, bool loop)
    {
        List<AudioSource> list;
        if (name == null || !s_playing_dic.TryGetValue(name, out list))
        {
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].loop = loop;
            }
        }
    }

    public static void SetMusicVolume(string name, float volume)
    {
        List<AudioSource> list;
        if (name == null || !s_playing_dic.TryGetValue(name, out list))
        {
            return;
        }
        s_volume_dic[name] = volume;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].volume = volume;
            }
        }
    }

    /// <summary>
    /// The sources of every clip that was started and not stopped, by name.
    /// </summary>
    public static Dictionary<string, List<AudioSource>> GetPlayingDic()
    {
        foreach (string name in new List<string>(s_playing_dic.Keys))
        {
            if (!IsPlaying(name))
            {
                s_playing_dic.Remove(name);
            }
        }
        return s_playing_dic;
    }

    /// <summary>
    /// Fades the clip in: after delay seconds it starts at start_volume and rises to full volume
    /// over time seconds.
    /// </summary>
    public static void DynamicAddMusicVolume(string name, float start_volume, float time, float delay)
    {
        if (!IsPlaying(name))
        {
            return;
        }
        SetMusicVolume(name, start_volume);
        Instance.StartCoroutine(Instance.FadeVolume(name, start_volume, 1f, time, delay, null));
    }

    /// <summary>
    /// Fades the clip out: after delay seconds its volume falls to target_volume over time seconds;
    /// at 0 it stops, and next_music (when not empty) starts.
    /// </summary>
    public static void DynamicReduceMusicVolume(string name, float target_volume, float time, float delay, string next_music)
    {
        if (!IsPlaying(name))
        {
            return;
        }
        float from;
        if (!s_volume_dic.TryGetValue(name, out from))
        {
            from = 1f;
        }
        Instance.StartCoroutine(Instance.FadeVolume(name, from, target_volume, time, delay, next_music));
    }

    /// <summary>
    /// Plays a sound over the background music, which is lowered to background_volume while the
    /// sound plays and faded back over fade_time seconds afterwards.
    /// </summary>
    public static void StartPlayProminentMusic(string name, float background_volume, float fade_time)
    {
        if (!Play(name, true, 1f, false))
        {
            return;
        }
        Instance.StartCoroutine(Instance.Prominent(name, background_volume, fade_time));
    }

    private IEnumerator Prominent(string name, float background_volume, float fade_time)
    {
        List<string> lowered = new List<string>();
        foreach (string music in new List<string>(s_playing_dic.Keys))
        {
            if (IsBackground(music) && IsPlaying(music))
            {
                lowered.Add(music);
                SetMusicVolume(music, background_volume);
            }
        }
        while (IsPlaying(name))
        {
            yield return null;
        }
        for (int i = 0; i < lowered.Count; i++)
        {
            StartCoroutine(FadeVolume(lowered[i], background_volume, 1f, fade_time, 0f, null));
        }
    }

    private IEnumerator FadeVolume(string name, float from, float to, float time, float delay, string next_music)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        float start = Time.time;
        while (Time.time - start < time)
        {
            if (!IsPlaying(name))
            {
                yield break;
            }
            SetMusicVolume(name, Mathf.Lerp(from, to, (Time.time - start) / time));
            yield return null;
        }
        SetMusicVolume(name, to);
        if (to <= 0f)
        {
            Stop(name);
            if (!string.IsNullOrEmpty(next_music))
            {
                Play(next_music, true, 1f, IsBackground(next_music));
            }
        }
    }

    private static bool IsBackground(string name)
    {
        return s_background_list.Contains(name);
    }

    private static AudioSource GetSource(string name)
    {
        AudioSource source;
        if (s_source_dic.TryGetValue(name, out source) && source != null)
        {
            return source;
        }
        source = Instance.gameObject.AddComponent<AudioSource>();
        s_source_dic[name] = source;
        return source;
    }
}
