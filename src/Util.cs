using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// General helpers of the client: numbers and times as the windows show them, parameters packed
/// into object names, coordinates, finding objects and components, and facts about the device.
/// An object name carries parameters as "value_d_" prefixes: AddParam(3) + AddParam(7) + "item" is
/// "3_d_7_d_item", and GetParamList gives back ["3", "7"].
/// </summary>
public static class Util
{
    public const string PARAM_SPLIT = "_d_";

    #region params
    public static string AddParam(this int param)
    {
        return param.ToString() + PARAM_SPLIT;
    }

    public static string AddParam(long param)
    {
        return param.ToString() + PARAM_SPLIT;
    }

    public static string AddParam(string param)
    {
        return param + PARAM_SPLIT;
    }

    /// <summary>
    /// The parameters packed into the name, first first; none for a name without any.
    /// </summary>
    public static List<string> GetParamList(string name)
    {
        List<string> list = new List<string>();
        if (string.IsNullOrEmpty(name))
        {
            return list;
        }
        string[] parts = name.Split(new string[] { PARAM_SPLIT }, StringSplitOptions.None);
        // The last part is the object's own name.
        for (int i = 0; i < parts.Length - 1; i++)
        {
            list.Add(parts[i]);
        }
        return list;
    }

    /// <summary>
    /// The first parameter of the name as a number; 0 when there is none.
    /// </summary>
    public static long GetLongParam(string name)
    {
        List<string> list = GetParamList(name);
        long value = 0;
        if (list.Count > 0)
        {
            long.TryParse(list[0], out value);
        }
        return value;
    }
    #endregion

    #region numbers
    /// <summary>
    /// The number with thousands separators: 1234567 gives "1,234,567".
    /// </summary>
    public static string LongValueToCommaString(long value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The number a text with separators stands for: "1,234" gives 1234; 0 when it is no number.
    /// </summary>
    public static long CommaStringToLongValue(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return 0;
        }
        long value = 0;
        long.TryParse(str.Replace(",", string.Empty).Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
        return value;
    }

    /// <summary>
    /// The number shortened with K, M or B and up to decimal_num decimals (1500 gives "1.5K")
    /// once it reaches min_value; below that it is written in full with separators.
    /// </summary>
    public static string LongValueToString(long value, int decimal_num = 1, long min_value = 10000)
    {
        long abs_value = Math.Abs(value);
        if (abs_value < min_value || abs_value < 1000)
        {
            return LongValueToCommaString(value);
        }
        double shown;
        string unit;
        if (abs_value >= 1000000000L)
        {
            shown = value / 1000000000.0;
            unit = "B";
        }
        else if (abs_value >= 1000000L)
        {
            shown = value / 1000000.0;
            unit = "M";
        }
        else
        {
            shown = value / 1000.0;
            unit = "K";
        }
        // Decimals are cut, not rounded, so that 1999 never shows as 2K.
        double factor = Math.Pow(10, Math.Max(0, decimal_num));
        shown = Math.Truncate(shown * factor) / factor;
        string format = decimal_num > 0 ? "0." + new string('#', decimal_num) : "0";
        return shown.ToString(format, CultureInfo.InvariantCulture) + unit;
    }

    public static long Min(long a, long b)
    {
        return a < b ? a : b;
    }

    public static long Min(long[] values)
    {
        long min = values.Length > 0 ? values[0] : 0;
        for (int i = 1; i < values.Length; i++)
        {
            if (values[i] < min)
            {
                min = values[i];
            }
        }
        return min;
    }

    public static long Max(long a, long b)
    {
        return a > b ? a : b;
    }

    public static long ClampLongValue(long value, long min, long max)
    {
        if (value < min)
        {
            return min;
        }
        if (value > max)
        {
            return max;
        }
        return value;
    }

    public static long CeilToLong(double value)
    {
        return (long)Math.Ceiling(value);
    }

    public static long FloorToLong(double value)
    {
        return (long)Math.Floor(value);
    }

    public static List<long> ListIntToListLong(List<int> list)
    {
        List<long> result = new List<long>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                result.Add(list[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Reverses the list in place.
    /// </summary>
    public static void ReverseOrder<T>(ref List<T> list)
    {
        if (list != null)
        {
            list.Reverse();
        }
    }

    /// <summary>
    /// The digit groups of the text, in order: "icon_12_a3" gives ["12", "3"].
    /// </summary>
    public static void SkipAndGetNumStr(string str, ref List<string> num_list)
    {
        if (num_list == null)
        {
            num_list = new List<string>();
        }
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < str.Length; i++)
        {
            if (char.IsDigit(str[i]))
            {
                builder.Append(str[i]);
            }
            else if (builder.Length > 0)
            {
                num_list.Add(builder.ToString());
                builder.Length = 0;
            }
        }
        if (builder.Length > 0)
        {
            num_list.Add(builder.ToString());
        }
    }
    #endregion

    #region time
    /// <summary>
    /// A count of seconds as "HH:MM:SS", with the days in front when there are any: 93784 gives
    /// "1d 02:03:04".
    /// </summary>
    public static string SecToDHMS(long sec)
    {
        if (sec < 0)
        {
            sec = 0;
        }
        long days = sec / 86400;
        long rest = sec % 86400;
        string hms = string.Format("{0:D2}:{1:D2}:{2:D2}", rest / 3600, (rest % 3600) / 60, rest % 60);
        return days > 0 ? days + "d " + hms : hms;
    }

    /// <summary>
    /// A count of seconds as "HH:MM:SS", the hours going past 24.
    /// </summary>
    public static string SecToHMS(long sec)
    {
        if (sec < 0)
        {
            sec = 0;
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", sec / 3600, (sec % 3600) / 60, sec % 60);
    }

    /// <summary>
    /// A count of seconds as hours and minutes, "HH:MM".
    /// </summary>
    public static string SecToHourTime(long sec)
    {
        if (sec < 0)
        {
            sec = 0;
        }
        return string.Format("{0:D2}:{1:D2}", sec / 3600, (sec % 3600) / 60);
    }

    /// <summary>
    /// A count of seconds in words of its two largest units: "1d 2h", "3h 5m", "4m 10s", "9s".
    /// </summary>
    public static string SecToString(long sec)
    {
        if (sec < 0)
        {
            sec = 0;
        }
        long days = sec / 86400;
        long hours = (sec % 86400) / 3600;
        long minutes = (sec % 3600) / 60;
        long seconds = sec % 60;
        if (days > 0)
        {
            return hours > 0 ? days + "d " + hours + "h" : days + "d";
        }
        if (hours > 0)
        {
            return minutes > 0 ? hours + "h " + minutes + "m" : hours + "h";
        }
        if (minutes > 0)
        {
            return seconds > 0 ? minutes + "m " + seconds + "s" : minutes + "m";
        }
        return seconds + "s";
    }

    /// <summary>
    /// A unix time (seconds) as a local date and time.
    /// </summary>
    public static DateTime UnixTimeToDateTime(long unix_time)
    {
        return DateTimeOffset.FromUnixTimeSeconds(unix_time).LocalDateTime;
    }

    public static string SecToYMDHMS(long unix_time)
    {
        return UnixTimeToDateTime(unix_time).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    public static string GetMonthDayTime(long unix_time)
    {
        return UnixTimeToDateTime(unix_time).ToString("MM-dd HH:mm", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// As GetMonthDayTime, on the twelve-hour clock.
    /// </summary>
    public static string GetMonthDayTimeTelve(long unix_time)
    {
        return UnixTimeToDateTime(unix_time).ToString("MM-dd hh:mm tt", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The month and day of a day id, the number of days since 1970-01-01.
    /// </summary>
    public static string SecToMonthDay(long day_id)
    {
        return UnixTimeToDateTime(day_id * 86400L).ToString("MM-dd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// How long ago, in its largest unit: "5s", "3m", "2h", "4d".
    /// </summary>
    public static string TimeToFormat(long elapsed)
    {
        if (elapsed < 0)
        {
            elapsed = 0;
        }
        if (elapsed < 60)
        {
            return elapsed + "s";
        }
        if (elapsed < 3600)
        {
            return (elapsed / 60) + "m";
        }
        if (elapsed < 86400)
        {
            return (elapsed / 3600) + "h";
        }
        return (elapsed / 86400) + "d";
    }

    /// <summary>
    /// How long ago, in its two largest units, as SecToString.
    /// </summary>
    public static string TimeToFormatString(long elapsed)
    {
        return SecToString(elapsed);
    }
    #endregion

    #region coordinate
    public static int CoordToInt(Coord coord)
    {
        return CityModel.CoordToId(coord);
    }

    public static Coord IntToCoord(int pos)
    {
        return CityModel.IdToCoord(pos);
    }

    /// <summary>
    /// The numbers written in a text, NGUI colour codes left out.
    /// </summary>
    private static List<int> GetNumbers(string str)
    {
        List<int> numbers = new List<int>();
        if (string.IsNullOrEmpty(str))
        {
            return numbers;
        }
        StringBuilder plain = new StringBuilder();
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] == '[')
            {
                int close = str.IndexOf(']', i);
                if (close > i && (close - i == 2 || close - i == 7))
                {
                    i = close;
                    continue;
                }
            }
            plain.Append(str[i]);
        }
        List<string> num_strs = new List<string>();
        SkipAndGetNumStr(plain.ToString(), ref num_strs);
        for (int i = 0; i < num_strs.Count; i++)
        {
            int value;
            if (int.TryParse(num_strs[i], out value))
            {
                numbers.Add(value);
            }
        }
        return numbers;
    }

    /// <summary>
    /// The coordinate a text such as "X:123 Y:456" shows: its last two numbers.
    /// </summary>
    public static Coord StringToCrood(string str)
    {
        List<int> numbers = GetNumbers(str);
        Coord coord = new Coord();
        if (numbers.Count >= 2)
        {
            coord.m_x = numbers[numbers.Count - 2];
            coord.m_y = numbers[numbers.Count - 1];
        }
        return coord;
    }

    /// <summary>
    /// The kingdom and coordinate a text such as "K:12 X:123 Y:456" shows: its last three
    /// numbers. A text with only a coordinate leaves svr_id as it is.
    /// </summary>
    public static Coord StringToKindomCoords(string str, ref int svr_id)
    {
        List<int> numbers = GetNumbers(str);
        if (numbers.Count >= 3)
        {
            svr_id = numbers[numbers.Count - 3];
        }
        return StringToCrood(str);
    }
    #endregion

    #region input
    private const int MAX_NAME_LENGTH = 16;
    private const int NICK_NAME_LENGTH = 3;

    private static bool IsNameChar(char c)
    {
        return char.IsLetterOrDigit(c) || c == '_' || c == ' ' || c == '-' || c == '.';
    }

    /// <summary>
    /// Checks a name the player typed: not empty, at least min_len and at most 16 characters,
    /// letters, digits, spaces, "_", "-" and "." only.
    /// </summary>
    public static EnumErrType CheckInputName(string name, int min_len)
    {
        if (string.IsNullOrEmpty(name) || name.Trim().Length == 0)
        {
            return EnumErrType.name_empty_err;
        }
        if (name.Length < min_len)
        {
            return EnumErrType.name_short_err;
        }
        if (name.Length > MAX_NAME_LENGTH)
        {
            return EnumErrType.name_length_err;
        }
        for (int i = 0; i < name.Length; i++)
        {
            if (!IsNameChar(name[i]))
            {
                return EnumErrType.name_sp_char_err;
            }
        }
        return EnumErrType.none;
    }

    /// <summary>
    /// Checks an alliance tag: three letters or digits.
    /// </summary>
    public static EnumErrType CheckInputNickName(string nick_name)
    {
        if (string.IsNullOrEmpty(nick_name))
        {
            return EnumErrType.name_empty_err;
        }
        if (nick_name.Length != NICK_NAME_LENGTH)
        {
            return nick_name.Length < NICK_NAME_LENGTH ? EnumErrType.name_short_err : EnumErrType.name_length_err;
        }
        for (int i = 0; i < nick_name.Length; i++)
        {
            if (!char.IsLetterOrDigit(nick_name[i]))
            {
                return EnumErrType.name_sp_char_err;
            }
        }
        return EnumErrType.none;
    }
    #endregion

    #region objects
    public static void SetActive(GameObject go, bool is_active)
    {
        if (go != null && go.activeSelf != is_active)
        {
            go.SetActive(is_active);
        }
    }

    public static void SetActive(Transform trans, bool is_active)
    {
        if (trans != null)
        {
            SetActive(trans.gameObject, is_active);
        }
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static void SetActiveChildren(GameObject go, bool active)
    {
        if (go == null)
        {
            return;
        }
        Transform trans = go.transform;
        for (int i = 0; i < trans.childCount; i++)
        {
            SetActive(trans.GetChild(i), active);
        }
    }

    /// <summary>
    /// Puts the object and everything under it on the layer.
    /// </summary>
    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layer;
        Transform trans = go.transform;
        for (int i = 0; i < trans.childCount; i++)
        {
            SetLayer(trans.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// A copy of the prefab under parent, placed at its origin on parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform trans = go.transform;
            trans.parent = parent.transform;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;
            SetLayer(go, parent.layer);
        }
        return go;
    }

    /// <summary>
    /// The first object of that name under root, searched at every depth.
    /// </summary>
    public static Transform GetTrans(Transform root, string name)
    {
        if (root == null || string.IsNullOrEmpty(name))
        {
            return null;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
        }
        for (int i = 0; i < root.childCount; i++)
        {
            Transform found = GetTrans(root.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// The first active object of that name under root.
    /// </summary>
    public static Transform GetActiveTrans(Transform root, string name)
    {
        if (root == null)
        {
            return null;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (child.name == name)
            {
                return child;
            }
            Transform found = GetActiveTrans(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Every object of that name under root.
    /// </summary>
    public static List<Transform> GetAllTrans(Transform root, string name)
    {
        List<Transform> list = new List<Transform>();
        CollectTrans(root, delegate (Transform t) { return t.name == name; }, list);
        return list;
    }

    /// <summary>
    /// The first object under root of each of the names, by name.
    /// </summary>
    public static void GetAllTrans(Transform root, string[] names, ref Hashtable hash)
    {
        if (hash == null)
        {
            hash = new Hashtable();
        }
        for (int i = 0; i < names.Length; i++)
        {
            if (!hash.ContainsKey(names[i]))
            {
                Transform found = GetTrans(root, names[i]);
                if (found != null)
                {
                    hash.Add(names[i], found);
                }
            }
        }
    }

    /// <summary>
    /// Every object under root whose name contains part.
    /// </summary>
    public static void GetContainTrans(Transform root, string part, ref List<Transform> list)
    {
        if (list == null)
        {
            list = new List<Transform>();
        }
        CollectTrans(root, delegate (Transform t) { return t.name.Contains(part); }, list);
    }

    private static void CollectTrans(Transform root, Predicate<Transform> match, List<Transform> list)
    {
        if (root == null)
        {
            return;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (match(child))
            {
                list.Add(child);
            }
            CollectTrans(child, match, list);
        }
    }

    /// <summary>
    /// The component on the object or the first one under it, inactive ones included.
    /// </summary>
    public static T GetOneWidget<T>(Transform trans) where T : Component
    {
        if (trans == null)
        {
            return null;
        }
        T comp = trans.GetComponent<T>();
        return comp != null ? comp : trans.GetComponentInChildren<T>(true);
    }

    public static T GetOneWidget<T>(GameObject go) where T : Component
    {
        return go != null ? GetOneWidget<T>(go.transform) : null;
    }

    /// <summary>
    /// Adds to the list every such component on the object and under it.
    /// </summary>
    public static void GetAllWidget<T>(Transform trans, ref List<T> list) where T : Component
    {
        if (list == null)
        {
            list = new List<T>();
        }
        if (trans == null)
        {
            return;
        }
        list.AddRange(trans.GetComponentsInChildren<T>(true));
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return NGUITools.FindInParents<T>(go);
    }

    /// <summary>
    /// Such a component on a sibling of the object (or the object itself).
    /// </summary>
    public static T FindInBrother<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        Transform parent = go.transform.parent;
        if (parent == null)
        {
            return go.GetComponent<T>();
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            T comp = parent.GetChild(i).GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    /// <summary>
    /// The camera that draws the list the object is in: the one drawing the object's layer.
    /// </summary>
    public static Camera FindListCamera(Transform trans)
    {
        if (trans == null)
        {
            return null;
        }
        return NGUITools.FindCameraForLayer(trans.gameObject.layer);
    }

    /// <summary>
    /// Moves the window of the plugin up by offset (0 puts it back), as when the keyboard covers
    /// its input.
    /// </summary>
    public static void ChangeWindowPos(string plugin, float offset, bool animate = true)
    {
        Transform trans = WindowManager.GetPluginTrans(plugin);
        if (trans == null)
        {
            return;
        }
        Vector3 pos = new Vector3(trans.localPosition.x, offset, trans.localPosition.z);
        if (animate)
        {
            TweenPosition.Begin(trans.gameObject, 0.2f, pos);
        }
        else
        {
            trans.localPosition = pos;
        }
    }
    #endregion

    #region effects
    /// <summary>
    /// Particle sizes follow the scale of the object they sit under, as NGUI scales its windows.
    /// </summary>
    public static void AdaptParticles(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        float scale = trans.lossyScale.x;
        ParticleSystem[] particles = trans.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].startSize = particles[i].startSize * scale;
        }
    }

    /// <summary>
    /// Draws the renderers under the object that would draw from min_queue on at queue instead.
    /// </summary>
    public static void AdjustRenderQueue(Transform trans, int min_queue, int queue)
    {
        if (trans == null)
        {
            return;
        }
        Renderer[] renderers = trans.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material material = renderers[i].sharedMaterial;
            if (material != null && material.renderQueue >= min_queue)
            {
                material.renderQueue = queue;
            }
        }
    }

    /// <summary>
    /// Plays every animator under the object from the start of its current state again.
    /// </summary>
    public static void ReStartAnimtor(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        Animator[] animators = trans.GetComponentsInChildren<Animator>(true);
        for (int i = 0; i < animators.Length; i++)
        {
            AnimatorStateInfo state = animators[i].GetCurrentAnimatorStateInfo(0);
            animators[i].Play(state.fullPathHash, 0, 0f);
        }
    }

    /// <summary>
    /// Seconds the longest current animation under the object lasts.
    /// </summary>
    public static float GetAnimtorLength(Transform trans)
    {
        float length = 0f;
        if (trans == null)
        {
            return length;
        }
        Animator[] animators = trans.GetComponentsInChildren<Animator>(true);
        for (int i = 0; i < animators.Length; i++)
        {
            length = Mathf.Max(length, animators[i].GetCurrentAnimatorStateInfo(0).length);
        }
        return length;
    }
    #endregion

    #region device
    /// <summary>
    /// The folder the game keeps its files in, ending with "/".
    /// </summary>
    public static string GetPersistentDataPath()
    {
        string path = Application.persistentDataPath;
        return path.EndsWith("/") ? path : path + "/";
    }

    /// <summary>
    /// The folder the protocol tables are written to (DataManager.WRITE_PROTOCOL), ending with "/".
    /// </summary>
    public static string GetProtocolPath()
    {
        return GetPersistentDataPath() + "protocol/";
    }

    /// <summary>
    /// The platform as the server names it: android, ios or pc.
    /// </summary>
    public static string GetPlatform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "android";
            case RuntimePlatform.IPhonePlayer:
                return "ios";
        }
        return "pc";
    }

    public static string GetOS()
    {
        return SystemInfo.operatingSystem;
    }

    public static string GetDevice()
    {
        return SystemInfo.deviceModel;
    }

    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// The device id that stays the same across installs (OpenUDID); the device id here.
    /// </summary>
    public static string GetOpenDid()
    {
        return GetDeviceId();
    }

    /// <summary>
    /// The Android id; only an Android device has one.
    /// </summary>
    public static string GetAndroidId()
    {
        return Application.platform == RuntimePlatform.Android ? SystemInfo.deviceUniqueIdentifier : string.Empty;
    }

    /// <summary>
    /// The advertising id; only a phone with an advertising service has one.
    /// </summary>
    public static string GetAdvertiseId()
    {
        return Application.isMobilePlatform ? SystemInfo.deviceUniqueIdentifier : string.Empty;
    }

    /// <summary>
    /// The major iOS version, 0 on any other system.
    /// </summary>
    public static int GetiOSVersion()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            return 0;
        }
        List<string> numbers = new List<string>();
        SkipAndGetNumStr(SystemInfo.operatingSystem, ref numbers);
        int version = 0;
        if (numbers.Count > 0)
        {
            int.TryParse(numbers[0], out version);
        }
        return version;
    }

    /// <summary>
    /// A screen shaped like a tablet's (4:3 rather than a phone's 16:9).
    /// </summary>
    public static bool IsIpad()
    {
        float long_side = Mathf.Max(Screen.width, Screen.height);
        float short_side = Mathf.Max(1, Mathf.Min(Screen.width, Screen.height));
        return long_side / short_side < 1.5f;
    }
    #endregion
}
