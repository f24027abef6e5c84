// SettingModel.cs
// Feature: setting module logic content

using System.Collections;
using System.Collections.Generic;
public class SettingModel
{
    /// <summary>
    /// Instances carry no state; every member is static and works through ConfigUtil and
    /// MsgManager.
    /// </summary>
    public SettingModel()
    {
    }

    /// <summary>
    /// 背景音乐开关.
    /// </summary>
    public static void SwitchMusic(bool turn_on)
    {
        // Persists the choice first and then broadcasts it with a "turn_on" entry, so listeners
        // that read the config during the broadcast already see the new value.
        ConfigUtil.ModifyField(ConfigType.MUSIC, new JSONObject(turn_on));
        Hashtable data = new Hashtable();
        data.Add("turn_on", turn_on);
        MsgManager.Broadcast(MsgHelper.Action("music", "action_background_switch_update"), data);
    }

    /// <summary>
    /// 王城征战动画开关.
    /// </summary>
    public static void SwitchKvkAnim(bool turn_on)
    {
        ConfigUtil.ModifyField(ConfigType.KVK_EVNT_ANIM_OPEN, new JSONObject(turn_on));
        // Unlike the other switches, this one also updates the cached UserData flag. The broadcast
        // carries "force_refresh" so listeners redraw immediately.
        UserData.ShowKvkEvent = turn_on;
        Hashtable data = new Hashtable();
        data.Add("turn_on", turn_on);
        data.Add("force_refresh", true);
        MsgManager.Broadcast(MsgHelper.Action("kvk", "action_kvk_anim_switch_update"), data);
    }

    /// <summary>
    /// 游戏音效开关.
    /// </summary>
    public static void SwitchSound(bool turn_on)
    {
        ConfigUtil.ModifyField(ConfigType.SOUND, new JSONObject(turn_on));
        Hashtable data = new Hashtable();
        data.Add("turn_on", turn_on);
        MsgManager.Broadcast(MsgHelper.Action("music", "action_sound_switch_update"), data);
    }

    /// <summary>
    /// 频道气泡开关.
    /// </summary>
    public static void SwitchBubble(bool turn_on)
    {
        ConfigUtil.ModifyField(ConfigType.MAIN_SCENE_BUBBLE, new JSONObject(turn_on));
        // No payload is sent; listeners of the city-list update are expected to reread the bubble
        // setting from config.
        MsgManager.Broadcast(MsgHelper.Action("data", "action_svr_city_list_update"), null);
    }

    /// <summary>
    /// 每日任务开关.
    /// </summary>
    public static void SwitchTask(bool turn_on)
    {
        ConfigUtil.ModifyField(ConfigType.MAIN_SCENE_TASK, new JSONObject(turn_on));
        // Several switches (task, rally war, attack icon, broadcast, translate) send the same
        // login-update message. Any listener of it therefore refreshes on all of them, and they
        // cannot tell which switch changed.
        MsgManager.Broadcast(MsgHelper.Action("data", "action_svr_login_update"), null);
    }

    /// <summary>
    /// 军演开关.
    /// </summary>
    public static void SwitchRallyWar(bool turn_on)
    {
        ConfigUtil.ModifyField(ConfigType.MAIN_SCENE_RALLY_WAR, new JSONObject(turn_on));
        MsgManager.Broadcast(MsgHelper.Action("data", "action_svr_login_update"), null);
    }

    /// <summary>
    /// 遭遇战开关.
    /// </summary>
    public static void SwitchAttackAnim(bool turn_on)
    {
        ConfigUtil.ModifyField(ConfigType.ATTACK_ANIMATION, new JSONObject(turn_on));
        // This switch and SwitchRallyWarAni send the same attack-warning message.
        MsgManager.Broadcast(MsgHelper.Action("system", "action_attack_warning_update"), null);
    }

    /// <summary>
    /// 遭遇战图标开关.
    /// </summary>
    public static void SwitchAttack(bool turn_on)
    {
        ConfigUtil.ModifyField(ConfigType.MAIN_SCENE_ATTACK, new JSONObject(turn_on));
        MsgManager.Broadcast(MsgHelper.Action("data", "action_svr_login_update"), null);
    }

    /// <summary>
    /// 击飞动画开关.
    /// </summary>
    public static void SwitchRallyWarAni(bool turn_on)
    {
        ConfigUtil.ModifyField(ConfigType.RALLY_WAR_ANIMATION, new JSONObject(turn_on));
        MsgManager.Broadcast(MsgHelper.Action("system", "action_attack_warning_update"), null);
    }

    /// <summary>
    /// 地图最大化开关
    /// </summary>
    public static void SwitchMapMax(bool turn_on)
    {
        ConfigUtil.ModifyField(ConfigType.MAX_MAP, new JSONObject(turn_on));
        MsgManager.Broadcast(MsgHelper.Action("system", "action_update_max_status"), null);
    }

    /// <summary>
    /// 广播开关.
    /// </summary>
    public static void SwitchBroadcast(bool turn_on)
    {
        ConfigUtil.ModifyField(ConfigType.MAIN_SCENE_BROADCAST, new JSONObject(turn_on));
        MsgManager.Broadcast(MsgHelper.Action("data", "action_svr_login_update"), null);
    }

    /// <summary>
    /// 翻译开关.
    /// </summary>
    public static void SwitchTranslate(bool turn_on)
    {
        ConfigUtil.ModifyField(ConfigType.TRANSLATE, new JSONObject(turn_on));
        MsgManager.Broadcast(MsgHelper.Action("data", "action_svr_login_update"), null);
    }

    /// <summary>
    /// 语言设置.
    /// </summary>
    public static void SwitchLanguage(int id)
    {
        // Only persists the language id; nothing is broadcast, so listeners pick up the change the
        // next time they read the config.
        ConfigUtil.ModifyField(ConfigType.LANGUAGE, new JSONObject(id));
    }

    /// <summary>
    /// 城池强化50个祝福卷轴开关.
    /// </summary>
    public static void SwitchForgeScroll(bool turn_on)
    {
        // Stores a bool in the config field, even though the field name refers to a number, and
        // broadcasts nothing.
        ConfigUtil.ModifyField(ConfigType.FORGE_SCROLL_NUM, new JSONObject(turn_on));
    }

	/// <summary>
	/// Gets the player language list.
	/// </summary>
	/// <returns>The player language list.</returns>
	public static List<PlayerLanguageItem> GetPlayerLanguageList()
	{
        // Lists only languages with status 1, in the dictionary's enumeration order, with the icon
        // name taken from the language id.
        List<PlayerLanguageItem> list_player_language = new List<PlayerLanguageItem>();
		PlayerLanguageItem tmp_player_language = new PlayerLanguageItem();
        Dictionary<int, DocmBaseData.Language> language_dict = DocmData.GetLanguageDict();
		foreach (KeyValuePair<int, DocmBaseData.Language> item in language_dict)
		{
            tmp_player_language.m_id = item.Key;
            tmp_player_language.m_status = item.Value.status;
            tmp_player_language.m_name = item.Value.desc;
            tmp_player_language.m_icon_name = DataUtil.GetIconName(ICON_TYPE.LANGUAGE, tmp_player_language.m_id);
            if (1 == tmp_player_language.m_status)
            {
                list_player_language.Add(tmp_player_language);
            }
		}
		return list_player_language;
	}

	/// <summary>
	/// Gets the player language by identifier.
	/// </summary>
	/// <returns>The player language by identifier.</returns>
	/// <param name="id">Identifier.</param>
	public static PlayerLanguageItem GetPlayerLanguageById(int id)
	{
		// Falls back to id 0 when no language with the requested id has status 1. The name is then
		// read for whichever id was chosen, if the table has it.
		PlayerLanguageItem language = new PlayerLanguageItem();
		language.m_id = 0;
        Dictionary<int, DocmBaseData.Language> language_dict = DocmData.GetLanguageDict();
		foreach(KeyValuePair<int, DocmBaseData.Language> item in language_dict)
		{
			int tmp_id = item.Key;
			int tmp_status = item.Value.status;
            if (tmp_id == id && 1 == tmp_status)
            {
                language.m_id = tmp_id;
                language.m_status = tmp_status;
                break;
            }
		}
		// This is checked separately because the fallback id 0 may be missing from the table, in
		// which case the name stays unset.
		if (language_dict.ContainsKey(language.m_id))
		{
			language.m_name = language_dict[language.m_id].desc;
		}
        language.m_icon_name = DataUtil.GetIconName(ICON_TYPE.LANGUAGE, language.m_id);
		return language;
	}
    
    /// <summary>
    /// 请求本地语言包.
    /// </summary>
    public static MdNetParam RequestLang(int language)
    {
        // Builds a "getdata" request on the static URL with key0 "doc"; the request is not sent
        // here.
        MdNetParam md = new MdNetParam(Const.s_static_url, "getdata", ApiPriority.P16_SET_LANG, false, true, false, false, false);
        md.AddParam("key0", "doc");
        return md;
    }
    
    /// <summary>
    /// 上报性别.
    /// </summary>
    public static MdNetParam RequestGender(int gender)
    {
        MdNetParam md = new MdNetParam(Const.s_server_url, "set_sex", ApiPriority.P0_NORMAL, false, true, false, false, false);
        // Sends the gender value unchanged as key0 of "set_sex".
        md.AddParam("key0", gender);
        return md;
    }
}
