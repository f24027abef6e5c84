/*
 * Builds display data for the lord, dragon and dragon monster skill trees from static game tables
 * and the player's saved points, and prepares upgrade requests for them. The brief builders
 * combine a skill's table row (top point, requirements, one buff entry per point) with the
 * player's current point to derive its status, next point and shown buff values. The list and
 * detail methods walk a show-position dictionary and call a brief builder for each position. The
 * request methods encode the invested skills as id:point pairs. Before returning the request, they
 * write the expected new point into the local server-mirror table under the request's sequence
 * number. Separate helpers sum spent points from the player's skill JSON and turn a combo level
 * into a fractional effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static GameBaseData;


/// <summary>
/// Every method is static and takes its inputs from the static tables (GameData, DocmData) and
/// player data (UserData) at call time, returning newly built objects.
/// </summary>
public class HeroSkillModel{
	/// <summary>
	/// HeroSkillBrief.m_status as the lord's skill tree reads it: STATUS_UNLOCK can be upgraded,
	/// STATUS_MAX is at its top point; anything else is locked.
	/// </summary>
	public enum SKILL_STATUS{
		/// <summary>
		/// Each member reuses the numeric value of a HeroSkillBrief.Status member, so a brief's int
		/// m_status compares equally against either enum after a cast.
		/// </summary>
		STATUS_UNLOCK = (int)HeroSkillBrief.Status.AVAILABLE,
		STATUS_MAX = (int)HeroSkillBrief.Status.LEARNED,
	}

	private static Callback<NetParam> s_success_callback;
	private static Callback<NetParam> s_extra_success_callback;
	private static Callback<NetParam> s_fail_callback;
	private static Callback<NetParam> s_extra_fail_callback;

	#region 静态方式
	//get Skill detail
	public static HeroSkillBrief GetHeroSkillBrief(int id, int show_id, int remain_point = -1){
		HeroSkillBrief ret = new HeroSkillBrief();
		DocmBaseData.LordSkill skill_docm = new DocmBaseData.LordSkill();
		GameBaseData.Skill skill_data = new GameBaseData.Skill();
		int player_level = UserData.GetUserLevel();
        //检查是否含有此skill信息
		if(!GameData.TryGetLordSkillById(id, ref skill_data)){
			return ret;
		}
		ret.m_id = id;
		ret.m_cur_point = UserData.GetHeroSkillPoint(id);
		// The top point from a.a0 bounds both the status test and m_next_point below.
		ret.m_top_point = skill_data.a.a0;
		if(DocmData.TryLordSkillById(id, ref skill_docm)){
			ret.m_name = skill_docm.name;
			ret.m_desc = skill_docm.desc;
		}
		ret.m_icon_name = DataUtil.GetIconName((int)ResourceType.lord_skill_icon, ret.m_id);

		ret.m_show_id = show_id;
        //判断当前技能的状态
		if(ret.m_cur_point < ret.m_top_point){
			bool canlearn = DataUtil.IsRequireMeeted(skill_data.r, ret.m_cur_point);
			if(canlearn){
				ret.m_status = (int)HeroSkillBrief.Status.AVAILABLE;
			}else{
				ret.m_status = (int)HeroSkillBrief.Status.LOCKED;
			}
		}else{
			ret.m_status = (int)HeroSkillBrief.Status.LEARNED;
		}

		if(remain_point == -1){
			ret.m_remain_point = UserData.GetLordRemainPoint();
		}else{
			ret.m_remain_point = remain_point;
		}

		//计算下一个技能点的数值
		if(ret.m_cur_point < ret.m_top_point){
			ret.m_next_point = ret.m_cur_point + 1;
		}else{
			ret.m_next_point = ret.m_cur_point;
		}
		// b.b0 holds one BuffDict per point, with point n at index n-1. Only the first entry of
		// each dictionary is read: its list[3] is the display type, and its list[1] is the raw
		// value that GetBuffRewardRealVal turns into the shown value.
		List<BuffDict> buff_dict_list = skill_data.b.b0;
		ret.m_cur_point_buff_value = 0;
		int display_type = 0;
		int buff_id = 0;
		// At point 0 there is no current entry, so the current buff value stays 0.
		if(ret.m_cur_point > 0){
			BuffDict buff_dict = buff_dict_list[ret.m_cur_point - 1];
			if(buff_dict.dict != null && buff_dict.dict.Count > 0){
				KeyValuePair<int, Buff> buff_kv = buff_dict.dict.ElementAt(0);
                buff_id = buff_kv.Key;
				display_type = buff_kv.Value.list[3];
				ret.m_cur_point_buff_value = DataUtil.GetBuffRewardRealVal(display_type, buff_dict.dict[buff_id].list[1]);
			}
		}
		//不是满级
		if(ret.m_next_point <= buff_dict_list.Count){
			BuffDict buff_dict = buff_dict_list[ret.m_next_point - 1];
			if(buff_dict.dict != null && buff_dict.dict.Count > 0){
				KeyValuePair<int, Buff> buff_kv = buff_dict.dict.ElementAt(0);
                buff_id = buff_kv.Key;
				display_type = buff_kv.Value.list[3];
                ret.m_next_point_buff_value = DataUtil.GetBuffRewardRealVal(display_type, buff_dict.dict[buff_id].list[1]);
			}
		}
        // buff_id and display_type come from the next-point entry when one was read, otherwise
        // from the current-point entry, otherwise they stay 0.
        ret.m_buff_id = buff_id;
		ret.m_display_type = display_type;
        ret.m_buff_name = BuffInfoModel.GetBuffName(ret.m_buff_id);
		return ret;
	}

	/// <summary>
	/// Same steps as GetHeroSkillBrief but for the dragon tree: the row comes from
	/// TryGetDragonSkillById and the current point from GetDragonSkillPoint. It uses the dragon
	/// skill icon type and, when remain_point is -1, the remaining points from
	/// GetDragonRemainPoint.
	/// </summary>
	public static HeroSkillBrief GetDragonSkillBrief(int id, int show_id, int remain_point = -1){
		HeroSkillBrief ret = new HeroSkillBrief();
		DocmBaseData.DragonSkill skill_docm = new DocmBaseData.DragonSkill();
		GameBaseData.Skill skill_data = new GameBaseData.Skill();
        //检查是否含有此skill信息
		if(!GameData.TryGetDragonSkillById(id, ref skill_data)){
			return ret;
		}
		int dragon_level = DragonModel.GetSelfDragonBrief().m_level;

		ret.m_id = id;
		ret.m_cur_point = UserData.GetDragonSkillPoint(id);
		ret.m_top_point = skill_data.a.a0;
		if(DocmData.TryDragonSkillById(id, ref skill_docm)){
			ret.m_name = skill_docm.name;
			ret.m_desc = skill_docm.desc;
		}
		ret.m_icon_name = DataUtil.GetIconName((int)ResourceType.dragon_skill_icon, ret.m_id);

		ret.m_show_id = show_id;
        //判断当前技能的状态
		if(ret.m_cur_point < ret.m_top_point){
			bool canlearn = DataUtil.IsRequireMeeted(skill_data.r, ret.m_cur_point);
			if(canlearn){
				ret.m_status = (int)HeroSkillBrief.Status.AVAILABLE;
			}else{
				ret.m_status = (int)HeroSkillBrief.Status.LOCKED;
			}
		}else{
			ret.m_status = (int)HeroSkillBrief.Status.LEARNED;
		}

		if(remain_point == -1){
			ret.m_remain_point = UserData.GetDragonRemainPoint();
		}else{
			ret.m_remain_point = remain_point;
		}

		//计算下一个技能点的数值
		if(ret.m_cur_point < ret.m_top_point){
			ret.m_next_point = ret.m_cur_point + 1;
		}else{
			ret.m_next_point = ret.m_cur_point;
		}
		List<BuffDict> buff_dict_list = skill_data.b.b0;
		ret.m_cur_point_buff_value = 0;
		int display_type = 0;
		int buff_id = 0;
		if(ret.m_cur_point > 0){
			BuffDict buff_dict = buff_dict_list[ret.m_cur_point - 1];
			if(buff_dict.dict != null && buff_dict.dict.Count > 0){
				KeyValuePair<int, Buff> buff_kv = buff_dict.dict.ElementAt(0);
                buff_id = buff_kv.Key;
				display_type = buff_kv.Value.list[3];
				ret.m_cur_point_buff_value = DataUtil.GetBuffRewardRealVal(display_type, buff_dict.dict[buff_id].list[1]);
			}
		}
		//不是满级
		if(ret.m_next_point <= buff_dict_list.Count){
			BuffDict buff_dict = buff_dict_list[ret.m_next_point - 1];
			if(buff_dict.dict != null && buff_dict.dict.Count > 0){
				KeyValuePair<int, Buff> buff_kv = buff_dict.dict.ElementAt(0);
                buff_id = buff_kv.Key;
				display_type = buff_kv.Value.list[3];
                ret.m_next_point_buff_value = DataUtil.GetBuffRewardRealVal(display_type, buff_dict.dict[buff_id].list[1]);
			}
		}
        ret.m_buff_id = buff_id;
		ret.m_display_type = display_type;
        ret.m_buff_name = BuffInfoModel.GetBuffName(ret.m_buff_id);
		return ret;
	}

	/// <summary>
	/// Same steps as GetHeroSkillBrief for the dragon monster tree, using the monster skill table,
	/// GetMonsterSkillPoint, the monster icon type and GetMonsterRemainPoint.
	/// </summary>
	public static HeroSkillBrief GetMonsterSkillBrief(int id, int show_id, int remain_point = -1){
		HeroSkillBrief ret = new HeroSkillBrief();
		DocmBaseData.DragonMonsterSkill skill_docm = new DocmBaseData.DragonMonsterSkill();
		GameBaseData.Skill skill_data = new GameBaseData.Skill();
        //检查是否含有此skill信息
		if(!GameData.TryGetDragonSkillMonsterById(id, ref skill_data)){
			return ret;
		}
		int dragon_level = DragonModel.GetSelfDragonBrief().m_level;

		ret.m_id = id;
		ret.m_cur_point = UserData.GetMonsterSkillPoint(id);
		ret.m_top_point = skill_data.a.a0;
		if(DocmData.TryDragonMonsterSkillById(id, ref skill_docm)){
			ret.m_name = skill_docm.name;
			ret.m_desc = skill_docm.desc;
		}
		ret.m_icon_name = DataUtil.GetIconName((int)ResourceType.dragon_skill_monster_icon, ret.m_id);

		ret.m_show_id = show_id;
        //判断当前技能的状态
		if(ret.m_cur_point < ret.m_top_point){
			bool canlearn = DataUtil.IsRequireMeeted(skill_data.r, ret.m_cur_point);
			if(canlearn){
				ret.m_status = (int)HeroSkillBrief.Status.AVAILABLE;
			}else{
				ret.m_status = (int)HeroSkillBrief.Status.LOCKED;
			}
		}else{
			ret.m_status = (int)HeroSkillBrief.Status.LEARNED;
		}

		if(remain_point == -1){
			ret.m_remain_point = UserData.GetMonsterRemainPoint();
		}else{
			ret.m_remain_point = remain_point;
		}

		//计算下一个技能点的数值
		if(ret.m_cur_point < ret.m_top_point){
			ret.m_next_point = ret.m_cur_point + 1;
		}else{
			ret.m_next_point = ret.m_cur_point;
		}
		List<BuffDict> buff_dict_list = skill_data.b.b0;
		ret.m_cur_point_buff_value = 0;
		int display_type = 0;
		int buff_id = 0;
		if(ret.m_cur_point > 0){
			BuffDict buff_dict = buff_dict_list[ret.m_cur_point - 1];
			if(buff_dict.dict != null && buff_dict.dict.Count > 0){
				KeyValuePair<int, Buff> buff_kv = buff_dict.dict.ElementAt(0);
                buff_id = buff_kv.Key;
				display_type = buff_kv.Value.list[3];
				ret.m_cur_point_buff_value = DataUtil.GetBuffRewardRealVal(display_type, buff_dict.dict[buff_id].list[1]);
			}
		}
		//不是满级
		if(ret.m_next_point <= buff_dict_list.Count){
			BuffDict buff_dict = buff_dict_list[ret.m_next_point - 1];
			if(buff_dict.dict != null && buff_dict.dict.Count > 0){
				KeyValuePair<int, Buff> buff_kv = buff_dict.dict.ElementAt(0);
                buff_id = buff_kv.Key;
				display_type = buff_kv.Value.list[3];
                ret.m_next_point_buff_value = DataUtil.GetBuffRewardRealVal(display_type, buff_dict.dict[buff_id].list[1]);
			}
		}
		ret.m_display_type = display_type;
        ret.m_buff_id = buff_id;
        ret.m_buff_name = BuffInfoModel.GetBuffName(ret.m_buff_id);
		return ret;
	}

	/// <summary>
	/// Dispatches on type: LORD and DRAGON_MONSTER_SKILL go to their own builders, and every other
	/// type value is built as a dragon skill.
	/// </summary>
	public static HeroSkillBrief GetSkillBrief(int id, int show_id, int type, int remain_point = -1){
		if(type == (int)SkillType.LORD){
			return GetHeroSkillBrief(id, show_id, remain_point);
		}else if(type == (int)SkillType.DRAGON_MONSTER_SKILL){
			return GetMonsterSkillBrief(id, show_id, remain_point);
		}else{
			return GetDragonSkillBrief(id, show_id, remain_point);
		}
	}

	/// <summary>
	/// Returns the shown buff value of a skill at a given point level, looked up in the table
	/// chosen by skill_type. It returns 0 when the skill id is not found or when level is 0 or
	/// below.
	/// </summary>
	public static float GetHeroBuffValue(int id, int level, int skill_type = (int)SkillType.LORD){
		float ret = 0;
		Skill skill_data = new Skill();
		if(skill_type == (int)SkillType.LORD){
			if(!GameData.TryGetLordSkillById(id, ref skill_data)){
				return ret;
			}
		}else if(skill_type == (int)SkillType.DRAGON_MONSTER_SKILL){
			if(!GameData.TryGetDragonSkillMonsterById(id, ref skill_data)){
				return ret;
			}
		}else if(skill_type == (int)SkillType.DRAGON){
			if(!GameData.TryGetDragonSkillById(id, ref skill_data)){
				return ret;
			}
		}

		List<BuffDict> buff_dict_list = skill_data.b.b0;
		BuffDict buff_dict = new BuffDict();
		int display_type = 0;
		int buff_id = 0;
		if(level > 0 && level <= buff_dict_list.Count){
			buff_dict = buff_dict_list[level - 1];
			if(buff_dict.dict != null && buff_dict.dict.Count > 0){
				KeyValuePair<int, Buff> buff_kv = buff_dict.dict.ElementAt(0);
                buff_id = buff_kv.Key;
				display_type = buff_kv.Value.list[3];
				ret = DataUtil.GetBuffRewardRealVal(display_type, buff_dict.dict[buff_id].list[1]);
			}
		}else if(level > buff_dict_list.Count){
			level = buff_dict_list.Count;
			buff_dict = buff_dict_list[level - 1];
			if(buff_dict.dict != null && buff_dict.dict.Count > 0){
				KeyValuePair<int, Buff> buff_kv = buff_dict.dict.ElementAt(0);
                buff_id = buff_kv.Key;
				display_type = buff_kv.Value.list[3];
				ret = DataUtil.GetBuffRewardRealVal(display_type, buff_dict.dict[buff_id].list[1]);
			}
		}
		return ret;
	}
	#endregion

	#region 对象方式
	/// <summary>
	/// Compares two brief lists taken before and after a change, index by index, so both must
	/// follow the same show order. It collects each skill that moved out of LOCKED, plus the skill
	/// whose id is skill_id whatever its status. It returns null, not an empty list, for a null
	/// input, a size mismatch or no matches.
	/// </summary>
	public static List<HeroSkillBrief> GetUnlockSkillList(List<HeroSkillBrief> last_hero_skill_list, 
                                                        List<HeroSkillBrief> cur_hero_skill_list, 
                                                        int skill_id){
		if(cur_hero_skill_list == null || last_hero_skill_list == null){
			return null;
		}
		if(cur_hero_skill_list.Count != last_hero_skill_list.Count){
			Debuger.LogError("hero_skill_list.Count != m_last_hero_skill_list.Count");
			return null;
		}
		List<HeroSkillBrief> temp_list = new List<HeroSkillBrief>();
		for(int i=0; i<cur_hero_skill_list.Count; i++){
			// E.g. a position that was LOCKED and is now AVAILABLE is added; a position that
			// stayed AVAILABLE is added only if its id is skill_id.
			if((last_hero_skill_list[i].m_status == (int)HeroSkillBrief.Status.LOCKED && cur_hero_skill_list[i].m_status != (int)HeroSkillBrief.Status.LOCKED)
				|| skill_id == cur_hero_skill_list[i].m_id){
				temp_list.Add(cur_hero_skill_list[i]);
			}
		}
		if(temp_list.Count == 0){
			return null;
		}
		return temp_list;
	}

	//get brief data list
	public static List<HeroSkillBrief> GetHeroSkillBriefList(){
		List<HeroSkillBrief> temp_list = new List<HeroSkillBrief>();
        Dictionary<int, ShowSkill> skill_dict = GameData.GetLordShowSkillDict();
		int size = skill_dict == null? 0 : skill_dict.Count;
		int skill_id = 0;
		for(int i = 0; i < size; i++){
			if(skill_dict.ContainsKey(i)){
				skill_id = skill_dict[i].a;
			}
			HeroSkillBrief info = GetHeroSkillBrief(skill_id, i);
			temp_list.Add(info);
		}
		return temp_list;
	}

	/// <summary>
	/// Unlike the lord list, positions missing from the dictionary are skipped. The result can
	/// therefore hold fewer entries than Count, and a brief's list index need not equal its
	/// m_show_id.
	/// </summary>
	public static List<HeroSkillBrief> GetDragonSkillBriefList(){
		List<HeroSkillBrief> temp_list = new List<HeroSkillBrief>();
        Dictionary<int, ShowSkill> skill_dict = GameData.GetDragonShowSkillDict();
		int size = skill_dict == null ? 0 : skill_dict.Count;
		int skill_id = 0;
		for(int i = 0; i < size; i++){
			if(skill_dict.ContainsKey(i)){
				skill_id = skill_dict[i].a;
			}else{
				continue;
			}
			HeroSkillBrief info = GetDragonSkillBrief(skill_id, i);
			temp_list.Add(info);
		}
		return temp_list;
	}

	/// <summary>
	/// Same walk over the monster show dictionary, also skipping missing positions.
	/// </summary>
	public static List<HeroSkillBrief> GetMonsterSkillBriefList(){
		List<HeroSkillBrief> temp_list = new List<HeroSkillBrief>();
        Dictionary<int, ShowSkill> skill_dict = GameData.GetDragonShowSkillMonsterDict();
		int size = skill_dict == null ? 0 : skill_dict.Count;
		int skill_id = 0;
		for(int i = 0; i < size; i++){
			if(skill_dict.ContainsKey(i)){
				skill_id = skill_dict[i].a;
			}else{
				continue;
			}
			HeroSkillBrief info = GetMonsterSkillBrief(skill_id, i);
			temp_list.Add(info);
		}
		return temp_list;
	}

	/// <summary>
	/// Returns the lord list for LORD and the monster list for every other type value.
	/// </summary>
	public static List<HeroSkillBrief> GetSkillBriefList(int type){
		if(type == (int)SkillType.LORD){
			return GetHeroSkillBriefList();
		}else{
			return GetMonsterSkillBriefList();
		}
	}

	/// <summary>
	/// Builds the detail for the lord skill at show_pos: its brief, the requirements parsed at the
	/// current point, and the buff list from ParseBuffRewardMinus between the current and next
	/// point. A missing position or skill returns a detail with only its default fields.
	/// </summary>
	public static HeroSkillDetail GetHeroSkillDetail(int show_pos){
		HeroSkillDetail ret = new HeroSkillDetail();
        Dictionary<int, ShowSkill> skill_dict = GameData.GetLordShowSkillDict();
		if(!skill_dict.ContainsKey(show_pos)){
			return ret;
		}
		int skill_id = skill_dict[show_pos].a;
		Skill skill_data = new Skill();
		if(!GameData.TryGetLordSkillById(skill_id, ref skill_data) ||
			!skill_dict.ContainsKey(show_pos)){
			return ret;
		}
		ret.m_brief = GetHeroSkillBrief(skill_id, show_pos);
		ret.m_requirement = DataUtil.ParseRequireList(skill_data.r, ret.m_brief.m_cur_point);
		ret.m_buff_list = DataUtil.ParseBuffRewardMinus(skill_data.b.b0, ret.m_brief.m_cur_point, ret.m_brief.m_next_point);
		return ret;
	}

	/// <summary>
	/// Same as the lord detail for the dragon tree, but show_pos is read without a ContainsKey
	/// check, so it must be a key or the dictionary indexer throws KeyNotFoundException.
	/// </summary>
	public static HeroSkillDetail GetDragonSkillDetail(int show_pos){
		HeroSkillDetail ret = new HeroSkillDetail();
        Dictionary<int, ShowSkill> skill_dict = GameData.GetDragonShowSkillDict();
		int skill_id = skill_dict[show_pos].a;
		Skill skill_data = new Skill();
		if(!GameData.TryGetDragonSkillById(skill_id, ref skill_data)){
			return ret;
		}
		ret.m_brief = GetDragonSkillBrief(skill_id, show_pos);
		ret.m_requirement = DataUtil.ParseRequireList(skill_data.r, ret.m_brief.m_cur_point);
		ret.m_buff_list = DataUtil.ParseBuffRewardMinus(skill_data.b.b0, ret.m_brief.m_cur_point, ret.m_brief.m_next_point);
		return ret;
	}

	/// <summary>
	/// Same as the dragon detail over the monster tables; show_pos must likewise be a key of the
	/// monster show dictionary.
	/// </summary>
	public static HeroSkillDetail GetMonsterSkillDetail(int show_pos){
		HeroSkillDetail ret = new HeroSkillDetail();
        Dictionary<int, ShowSkill> skill_dict = GameData.GetDragonShowSkillMonsterDict();
		int skill_id = skill_dict[show_pos].a;
		Skill skill_data = new Skill();
		if(!GameData.TryGetDragonSkillMonsterById(skill_id, ref skill_data)){
			return ret;
		}
		ret.m_brief = GetMonsterSkillBrief(skill_id, show_pos);
		ret.m_requirement = DataUtil.ParseRequireList(skill_data.r, ret.m_brief.m_cur_point);
		ret.m_buff_list = DataUtil.ParseBuffRewardMinus(skill_data.b.b0, ret.m_brief.m_cur_point, ret.m_brief.m_next_point);
		return ret;
	}

	/// <summary>
	/// Returns a detail, not a list: LORD gives the lord detail and any other type the monster
	/// detail.
	/// </summary>
	public static HeroSkillDetail GetSkillBriefList(int show_pos, int type){
		if(type == (int)SkillType.LORD){
			return GetHeroSkillDetail(show_pos);
		}else{
			return GetMonsterSkillDetail(show_pos);
		}
	}

	/// <summary>
	/// Sums the point value stored under every key of the lord skill JSON; e.g. {"101":2,"103":1}
	/// gives 3. A null JSON gives 0 because the loop condition tests it before each step.
	/// </summary>
	public static int GetHeroConsumedSkillPoint(){
		JSONObject hero_skill = UserData.GetHeroSkillJson();
		string key = string.Empty;
		int consumed_all = 0;
		for(int i = 0; hero_skill != null && i < hero_skill.keys_count; i++){
			key = hero_skill.keys[i];
			consumed_all += (int)hero_skill[key].l;
		}
		return consumed_all;
	}

	/// <summary>
	/// Same sum over the dragon skill JSON.
	/// </summary>
	public static int GetDragonConsumedSkillPoint(){
		JSONObject dragon_skill = UserData.GetDragonSkillJson();
		string key = string.Empty;
		int consumed_all = 0;
		for(int i = 0; dragon_skill != null && i < dragon_skill.keys_count; i++){
			key = dragon_skill.keys[i];
			consumed_all += (int)dragon_skill[key].l;
		}
		return consumed_all;
	}

	/// <summary>
	/// Same sum over the monster skill JSON.
	/// </summary>
	public static int GetMonsterConsumedSkillPoint(){
		JSONObject monster_skill = UserData.GetMonsterSkillJson();
		string key = string.Empty;
		int consumed_all = 0;
		for(int i = 0; monster_skill != null && i < monster_skill.keys_count; i++){
			key = monster_skill.keys[i];
			consumed_all += (int)monster_skill[key].l;
		}
		return consumed_all;
	}

	//-----------------netcallback--------------------
	public static MdNetParam RequestSkillUpgrade(int skill_id, int add_val, int cur_val, List<HeroSkillBrief> last_skill_list){
		StringBuilder value = new StringBuilder();
		MdNetParam param = new MdNetParam(Const.s_server_url, "lord_skill_upgrade_new", 0);
		for(int i = 0; i < last_skill_list.Count; i++){
			if(last_skill_list[i].m_cur_point == 0 && last_skill_list[i].m_id != skill_id){
				continue;
			}
			value.Append(last_skill_list[i].m_id.ToString());
			value.Append(":");
			if(last_skill_list[i].m_id == skill_id){
				value.Append((last_skill_list[i].m_cur_point + add_val).ToString());
			}else{
				value.Append(last_skill_list[i].m_cur_point.ToString());
			}
			if(i != last_skill_list.Count - 1){
				value.Append(",");
			}
		}
		param.AddParam("key0", value.ToString());
		// The local svr_lord_skill table is fetched under this request's sequence number and
		// skill_id is set there to cur_val + add_val. Because cur_val is a separate argument, the
		// local value matches the one in key0 only when cur_val equals that skill's m_cur_point.
		// The fail callback and the clean-up list are attached only when the table exists.
		DataTable dt = DataManager.GetLocalTable("svr_lord_skill", true, 0, param.m_seq_num);
		if(dt != null && dt.m_data != null){
			List<string> clean_keys_list = new List<string>();
			clean_keys_list.Add("svr_lord_skill");
			JSONObject lord_skill = dt.m_data;
			lord_skill.SetField(skill_id.ToString(), new JSONObject(cur_val + add_val));
			DataManager.SetLocalTable("svr_lord_skill", lord_skill, param.m_seq_num);
			param.m_fail_callback = LordSkillAddFail;
			param.SetCleanLocalTableCallBack(clean_keys_list);
		}
		return param;
	}
	//技能升级失败本地数据回退
	public static void LordSkillAddFail(NetParam param){
		MsgManager.Broadcast(MsgHelper.Action("data", "action_svr_lord_skill_update_fail"), null);
	}

	/// <summary>
	/// Same encoding as the lord request for the dragon tree, sent as dragon_skill_upgrade_new.
	/// </summary>
	public static MdNetParam RequestDragonSkillUpgrade(int skill_id, int add_val, int cur_val, List<HeroSkillBrief> last_skill_list){
		MdNetParam param = new MdNetParam(Const.s_server_url, "dragon_skill_upgrade_new", 0);
		StringBuilder value = new StringBuilder();
		for(int i = 0; i < last_skill_list.Count; i++){
			if(last_skill_list[i].m_cur_point == 0 && last_skill_list[i].m_id != skill_id){
				continue;
			}
			value.Append(last_skill_list[i].m_id.ToString());
			value.Append(":");

			if(last_skill_list[i].m_id == skill_id){
				value.Append((last_skill_list[i].m_cur_point + add_val).ToString());
			}else{
				value.Append(last_skill_list[i].m_cur_point.ToString());
			}
			if(i != last_skill_list.Count - 1){
				value.Append(",");
			}
		}
		param.AddParam("key0", value.ToString());
		// Writes the expected point into the local svr_dragon_skill table under the request's
		// sequence number. The dragon fail callback and clean-up list are attached only when that
		// table exists.
		DataTable dt = DataManager.GetLocalTable("svr_dragon_skill", true, 0, param.m_seq_num);
		if(dt != null && dt.m_data != null){
			List<string> clean_keys_list = new List<string>();
			clean_keys_list.Add("svr_dragon_skill");
			JSONObject lord_skill = dt.m_data;
			lord_skill.SetField(skill_id.ToString(), new JSONObject(cur_val + add_val));
			DataManager.SetLocalTable("svr_dragon_skill", lord_skill, param.m_seq_num);
			param.m_fail_callback = DragonSkillAddFail;
			param.SetCleanLocalTableCallBack(clean_keys_list);
		}
		return param;
	}
	//龙技能升级失败本地数据回退
	public static void DragonSkillAddFail(NetParam param){
		MsgManager.Broadcast(MsgHelper.Action("data", "action_svr_dragon_skill_update_fail"), null);
	}

	/// <summary>
	/// Same encoding for the dragon monster tree, sent as dragon_monster_skill_upgrade_new.
	/// </summary>
	public static MdNetParam RequestMonsterSkillUpgrade(int skill_id, int add_val, int cur_val, List<HeroSkillBrief> last_skill_list){
		MdNetParam param = new MdNetParam(Const.s_server_url, "dragon_monster_skill_upgrade_new", 0);
		StringBuilder value = new StringBuilder();
		for(int i = 0; i < last_skill_list.Count; i++){
			if(last_skill_list[i].m_cur_point == 0 && last_skill_list[i].m_id != skill_id){
				continue;
			}
			value.Append(last_skill_list[i].m_id.ToString());
			value.Append(":");

			if(last_skill_list[i].m_id == skill_id){
				value.Append((last_skill_list[i].m_cur_point + add_val).ToString());
			}else{
				value.Append(last_skill_list[i].m_cur_point.ToString());
			}
			if(i != last_skill_list.Count - 1){
				value.Append(",");
			}
		}
		param.AddParam("key0", value.ToString());
		// Updates svr_dragon_monster_skill in the same way. The monster fail callback and clean-up
		// list are attached only when that table exists.
		DataTable dt = DataManager.GetLocalTable("svr_dragon_monster_skill", true, 0, param.m_seq_num);
		if(dt != null && dt.m_data != null){
			List<string> clean_keys_list = new List<string>();
			clean_keys_list.Add("svr_dragon_monster_skill");
			JSONObject lord_skill = dt.m_data;
			lord_skill.SetField(skill_id.ToString(), new JSONObject(cur_val + add_val));
			DataManager.SetLocalTable("svr_dragon_monster_skill", lord_skill, param.m_seq_num);
			param.m_fail_callback = DragonMonsterSkillAddFail;
			param.SetCleanLocalTableCallBack(clean_keys_list);
		}
		return param;
	}

	//远古龙技能升级失败本地数据回退
	public static void DragonMonsterSkillAddFail(NetParam param){
		MsgManager.Broadcast(MsgHelper.Action("data", "action_svr_dragon_monster_skill_update_fail"), null);
	}
	//------------------Dragon Skill Combo-------------------
	public static float GetHeroComboEffect(int combo_level){
		int effect = 0;
        List<DragonCombo> combo_list = GameData.GetDragonComboList();
		if(combo_list != null && combo_list.Count > 0){
			if(combo_level <= combo_list.Count){
				effect = combo_list[combo_level-1].list[1];
			}else{
				effect = combo_list[combo_list.Count - 1].list[1];
			}
		}
		return effect * 0.01f;
	}

	/// <summary>
	/// Same mapping over the alliance combo list; here only a null list gives 0.
	/// </summary>
	public static float GetDragonAllyComboEffect(int combo_level){
		int effect = 0;
        List<DragonCombo> combo_list = GameData.GetDragonAllianceComboList();
		if(combo_list != null){
			if(combo_level <= combo_list.Count){
				effect = combo_list[combo_level-1].list[1];
			}else{
				effect = combo_list[combo_list.Count - 1].list[1];
			}
		}
		return effect * 0.01f;
	}
	/// <summary>
	/// Same mapping over the alliance boss combo list; only a null list gives 0.
	/// </summary>
	public static float GetDragonDarkBossAllyComboEffect(int combo_level){
		int effect = 0;
        List<DragonCombo> combo_list = GameData.GetDragonAllianceBossComboList();
		if(combo_list != null){
			if(combo_level <= combo_list.Count){
				effect = combo_list[combo_level-1].list[1];
			}else{
				effect = combo_list[combo_list.Count - 1].list[1];
			}
		}
		return effect * 0.01f;
	}

	/// <summary>
	/// Builds a request that sets a skill inside a dragon plan. key0 is the plan id, key1 is
	/// kill_type, and key2 is the same id:point string the other upgrade requests send.
	/// </summary>
	public static MdNetParam RequestPlanSkillUpgrade(int plan_id, int kill_type, int skill_id, int add_val, int cur_val,
													List<HeroSkillBrief> last_skill_list){
		MdNetParam param = new MdNetParam(Const.s_server_url, "set_dragon_plan_skill", 0);
		param.AddParam("key0", plan_id);
		param.AddParam("key1", kill_type);
		StringBuilder value = new StringBuilder();
		for(int i = 0; i < last_skill_list.Count; i++){
			if(last_skill_list[i].m_cur_point == 0 && last_skill_list[i].m_id != skill_id){
				continue;
			}
			value.Append(last_skill_list[i].m_id.ToString());
			value.Append(":");

			if(last_skill_list[i].m_id == skill_id){
				value.Append((last_skill_list[i].m_cur_point + add_val).ToString());
			}else{
				value.Append(last_skill_list[i].m_cur_point.ToString());
			}
			if(i != last_skill_list.Count - 1){
				value.Append(",");
			}
		}
		param.AddParam("key2", value.ToString());
		DataTable dt = DataManager.GetLocalTable("svr_dragon_plan", true, 0, param.m_seq_num);
		if(dt != null && dt.m_data != null){
			List<string> clean_keys_list = new List<string>();
			clean_keys_list.Add("svr_dragon_plan");
			JSONObject dragon_plan = dt.m_data;
			// A plan with no local record yet gets an empty one with dragon_skill, equip,
			// monster_skill and name fields, so the lookup below finds an object to write into.
			if(dragon_plan[plan_id.ToString()] == null){
				dragon_plan.AddField(plan_id.ToString(), new JSONObject("{\"dragon_skill\":{},\"equip\":{},\"monster_skill\":{},\"name\":\"\"}"));
			}
			// A kill_type of 0 writes into the plan's dragon_skill, and any other value writes
			// into monster_skill.
			JSONObject dragon_skill = (kill_type == 0)? dragon_plan[plan_id.ToString()]["dragon_skill"] : dragon_plan[plan_id.ToString()]["monster_skill"];
			dragon_skill.SetField(skill_id.ToString(), new JSONObject(cur_val + add_val));
			DataManager.SetLocalTable("svr_dragon_plan", dragon_plan, param.m_seq_num);
			// The monster fail callback is used for either kill_type, so a failed plan change
			// broadcasts the monster skill update-fail action.
			param.m_fail_callback = DragonMonsterSkillAddFail;
			param.SetCleanLocalTableCallBack(clean_keys_list);
		}
		return param;
	}
#endregion
}
