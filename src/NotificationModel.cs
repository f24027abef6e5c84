/*
 * Turns the user's push-notification flags from UserData.GetNewPushNotiFlagJson into
 * NotificationBrief records. Name, description and sound come from the NotificationType docs. The
 * flags JSON is a list indexed by notification type, so a type is used directly as an index. Two
 * fixed six-entry arrays map a type to a sound name and to a default sound name.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationBrief
{
    public int m_type;
    public string m_name;
    public string m_desc;
    /// <summary>
    /// The flag value stored at the type's index, cast to int.
    /// </summary>
    public int m_status;
    public string m_sound_name;
    public string m_def_sound_name;
}

public class NotificationModel
{
    /// <summary>
    /// Indexed by type starting from 0; GetNotiSoundName falls back to the first entry for any type
    /// outside 0 to 5.
    /// </summary>
    public static string[] NOTIFICATION_MUSCI = { "noti_time_queue", "noti_war", "noti_alliance", "noti_social" ,
                                                    "noti_gift" , "noti_buff"};

    public static string[] NOTIFICATION_DEF_MUSCI = { "noti_def", "noti_def", "noti_def", "noti_def" ,
                                                        "noti_def", "noti_def"};

    public static List<NotificationBrief> GetNotificationBriefList()
    {
        List<NotificationBrief> list = new List<NotificationBrief>();

        JSONObject json = UserData.GetNewPushNotiFlagJson();
        if (!JSONObject.IsValid(json))
        {
            Debug.LogError("the notification json is invalid");
            return list;
        }

        Dictionary<int, DocmBaseData.NotificationType> dictionary = DocmData.GetNotificationTypeDict();

        // Index 0 is skipped by starting at 1, and type 7 is skipped below. With list_count 9, the
        // result holds types 1 to 6 and 8. An invalid JSON gives an empty list, not null.
        for (int i = 1; i < json.list_count; i++)
        {
            NotificationBrief brief = new NotificationBrief();
            brief.m_type = i;

            if (brief.m_type == 7)
                continue;

            brief.m_status = (int)json[i].l;
            // A type without a doc entry is still added, with empty name, description and sound,
            // and an error is logged.
            if (dictionary!=null&&dictionary.ContainsKey(brief.m_type))
            {
                brief.m_name = dictionary[brief.m_type].name;
                brief.m_desc = dictionary[brief.m_type].desc;
                brief.m_sound_name = dictionary[brief.m_type].android_music;
            }
            else
            {
                brief.m_name = string.Empty;
                brief.m_desc = string.Empty;
                brief.m_sound_name = string.Empty;
                Debug.LogError("noti_doc_json is invalid or type error=" + brief.m_type);
            }
            list.Add(brief);
        }

        return list;
    }

    /// <summary>
    /// Returns 0 for an invalid JSON or an index outside the list, which cannot be told apart from
    /// a stored 0.
    /// </summary>
    public static int GetNotiStateByType(int type)
    {
        int result = 0;
        JSONObject json = UserData.GetNewPushNotiFlagJson();
        if (!JSONObject.IsValid(json))
        {
            Debug.LogError("the notification json is invalid");
            return result;
        }

        int index = type;
        if (index >= 0 && json.list_count > index)
        {
            result = (int)json[index].l;
        }
        else
        {
            Debug.LogError("the type=" + type + "is error");
        }

        return result;
    }

    /// <summary>
    /// Unlike the list method, this returns null on invalid JSON or an out-of-range type. It also
    /// does not skip types 0 or 7.
    /// </summary>
    public static NotificationBrief GetNotiBriefByType(int type)
    {
        NotificationBrief new_brief = new NotificationBrief();

        JSONObject json = UserData.GetNewPushNotiFlagJson();
        if (!JSONObject.IsValid(json))
        {
            Debug.LogError("the notification json is invalid");
            return null;
        }

        int index = type;
        if (index >= 0 && json.list_count > index)
        {
            Dictionary<int, DocmBaseData.NotificationType> dictionary = DocmData.GetNotificationTypeDict();

            new_brief.m_type = type;
            new_brief.m_status = (int)json[index].l;
            if (dictionary != null && dictionary.ContainsKey(new_brief.m_type))
            {
                new_brief.m_name = dictionary[new_brief.m_type].name;
                new_brief.m_desc = dictionary[new_brief.m_type].desc;
                new_brief.m_sound_name = dictionary[new_brief.m_type].android_music;
            }
            else
            {
                new_brief.m_name = string.Empty;
                new_brief.m_desc = string.Empty;
                new_brief.m_sound_name = string.Empty;
                Debug.LogError("noti_doc_json is invalid or type error=" + new_brief.m_type);
            }
        }
        else
        {
            Debug.LogError("the type=" + type + "is error");
            return null;
        }


        return new_brief;
    }

    /// <summary>
    /// For type 2 it returns "noti_alliance". For a negative type or one of 6 or more, it logs an
    /// error and returns the first entry, "noti_time_queue".
    /// </summary>
    private static string GetNotiSoundName(int type)
    {
        string name_result = string.Empty;
        int index = type;
        if (index >= 0 && NOTIFICATION_MUSCI.Length > type)
        {
            name_result = NOTIFICATION_MUSCI[type];
        }
        else
        {
            Debug.LogError("the notification type is error, type=" + index);
            if (NOTIFICATION_MUSCI.Length > 0)
            {
                name_result = NOTIFICATION_MUSCI[0];
            }
        }

        return name_result;
    }

    /// <summary>
    /// Same lookup against NOTIFICATION_DEF_MUSCI. Its entries are all "noti_def", so every type,
    /// in range or not, yields that name.
    /// </summary>
    private static string GetNotiDefSoundName(int type)
    {
        string name_result = string.Empty;
        int index = type;
        if (index >= 0 && NOTIFICATION_DEF_MUSCI.Length > type)
        {
            name_result = NOTIFICATION_DEF_MUSCI[type];
        }
        else
        {
            Debug.LogError("the notification type is error, type=" + index);
            if (NOTIFICATION_DEF_MUSCI.Length > 0)
            {
                name_result = NOTIFICATION_DEF_MUSCI[0];
            }
        }

        return name_result;
    }
}
