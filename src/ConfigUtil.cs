using System.IO;
using UnityEngine;

/// <summary>
/// The program's settings, one value per ConfigType, stored under the member's name.
/// The defaults ship in Resources/Config/settings.json (sound, music, language, the socket host
/// and port the client connects to ...); what the player changes (ModifyField) is kept in
/// config.json under Application.persistentDataPath, which is read over the defaults at start.
/// A field that neither holds reads as false, 0 or an empty string.
/// </summary>
public class ConfigUtil
{
    private const string DEFAULT_CONFIG = "Config/settings";
    private const string USER_CONFIG_FILE = "config.json";

    /// <summary>
    /// The fields that keep values of the signed-in player's session (the attack counts of the
    /// dragon trial); ResetUserConfig clears them at each login.
    /// </summary>
    private static readonly ConfigType[] s_user_session_fields = { ConfigType.DRAGON_TRIAL_ATTACK, ConfigType.DRAGON_VIOLENT_TRIAL_ATTACK };

    private static JSONObject s_default_config;
    private static JSONObject s_user_config;

    /// <summary>
    /// Whether the player's settings file is there (the game has run and saved a setting before).
    /// </summary>
    public static bool HasConfigFile()
    {
        return File.Exists(UserConfigPath());
    }

    public static bool HasField(ConfigType type)
    {
        JSONObject value = GetField(type);
        return JSONObject.IsValid(value);
    }

    /// <summary>
    /// The value of the field: the player's, else the shipped default; null when neither has it.
    /// </summary>
    public static JSONObject GetField(ConfigType type)
    {
        Load();
        string key = type.ToString();
        if (s_user_config.HasField(key))
        {
            return s_user_config[key];
        }
        if (s_default_config.HasField(key))
        {
            return s_default_config[key];
        }
        return null;
    }

    public static bool GetBoolField(ConfigType type)
    {
        JSONObject value = GetField(type);
        if (!JSONObject.IsValid(value))
        {
            return false;
        }
        if (value.type == JSONObject.Type.BOOL)
        {
            return value.b;
        }
        return value.AsLong() != 0;
    }

    public static int GetIntField(ConfigType type)
    {
        JSONObject value = GetField(type);
        return JSONObject.IsValid(value) ? value.AsInt() : 0;
    }

    public static string GetStringField(ConfigType type)
    {
        JSONObject value = GetField(type);
        if (!JSONObject.IsValid(value))
        {
            return string.Empty;
        }
        return value.type == JSONObject.Type.STRING ? value.str : value.ToString();
    }

    /// <summary>
    /// Sets the player's value of the field and saves the player's settings file.
    /// </summary>
    public static void ModifyField(ConfigType type, JSONObject value)
    {
        Load();
        s_user_config.SetField(type.ToString(), value);
        Save();
    }

    /// <summary>
    /// Clears the values kept for the session of the player who signed in before.
    /// </summary>
    public static void ResetUserConfig()
    {
        Load();
        JSONObject kept = new JSONObject(JSONObject.Type.OBJECT);
        bool changed = false;
        for (int i = 0; i < s_user_config.keys_count; i++)
        {
            string key = s_user_config.keys_at(i);
            if (IsSessionField(key))
            {
                changed = true;
                continue;
            }
            kept.AddField(key, s_user_config.list_at(i));
        }
        if (!changed)
        {
            return;
        }
        s_user_config = kept;
        Save();
    }

    /// <summary>
    /// Reads the settings again from the files (after they changed outside the program).
    /// </summary>
    public static void Reload()
    {
        s_default_config = null;
        s_user_config = null;
        Load();
    }

    private static bool IsSessionField(string key)
    {
        for (int i = 0; i < s_user_session_fields.Length; i++)
        {
            if (s_user_session_fields[i].ToString() == key)
            {
                return true;
            }
        }
        return false;
    }

    private static void Load()
    {
        if (s_default_config == null)
        {
            TextAsset text = Resources.Load<TextAsset>(DEFAULT_CONFIG);
            s_default_config = text != null ? new JSONObject(text.text) : null;
            if (!JSONObject.IsObject(s_default_config))
            {
                Debug.LogError("[ConfigUtil] no settings in Resources/" + DEFAULT_CONFIG);
                s_default_config = new JSONObject(JSONObject.Type.OBJECT);
            }
        }
        if (s_user_config == null)
        {
            string content = CFileUtil.LoadFile(UserConfigPath());
            s_user_config = string.IsNullOrEmpty(content) ? null : new JSONObject(content);
            if (!JSONObject.IsObject(s_user_config))
            {
                s_user_config = new JSONObject(JSONObject.Type.OBJECT);
            }
        }
    }

    private static void Save()
    {
        CFileUtil.SaveFile(UserConfigPath(), s_user_config.ToString(true));
    }

    private static string UserConfigPath()
    {
        return Path.Combine(Application.persistentDataPath, USER_CONFIG_FILE);
    }
}
