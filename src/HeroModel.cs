/*
 * Static helpers for hero data: they build HeroBrief summaries from given values or the
 * "svr_player" table, work out skill-point gaps from LordExp rows, list icons and items, and pack
 * request parameters for server calls. The request builders only return an MdNetParam for the
 * caller to send. The two skill-reset builders also clear a cached local table while building.
 * ParseHeroSvrEquipment turns a server equipment JSON object into a HeroSvrEquipment.
 * SetHeroAnimation swaps the hero prefab under a parent, reading the child's name to tell whether
 * the right one is already shown.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 英雄模型(不要只理解为英雄下的界面等相关数据，还包括了全局通用需要访问的英雄数据)
/// </summary>
public class HeroModel
{
	//英雄显示时的游戏物体名比如[2000:hero_img],
	public static string m_hero_item_name = "hero_img";
	/// <summary>
	/// Folder prefix for hero prefabs; with the name above and an id of 2000, SetHeroAnimation
	/// loads "animation/hero/hero_img_2000".
	/// </summary>
	public static string m_hero_item_path = "animation/hero/";
	
	/// <summary>
	/// 转换为HeroBrief
	/// </summary>
	/// <returns>The hero brief.</returns>
	/// <param name="name">Name.</param>
	/// <param name="icon_id">Icon identifier.</param>
	/// <param name="level">Level.</param>
	public static HeroBrief GetHeroBrief(string name, int icon_id, int level)
	{
		// The same icon id yields both the head icon and the big image, through two different
		// ICON_TYPE values; m_id and m_icon_id are not set here.
		HeroBrief hb = new HeroBrief ();
		hb.m_name = name;
		hb.m_level = level;
		hb.m_icon_name = DataUtil.GetIconName (ICON_TYPE.HERO_HEAD, icon_id);
		hb.m_icon_big = DataUtil.GetIconName (ICON_TYPE.HEROE, icon_id);
		return hb;
	}

	public static HeroBrief GetSelfHeroBrief()
	{
		HeroBrief hb = new HeroBrief ();
		// Reads the player's own row from the cached "svr_player" table; JSON numbers are read as
		// long (.l) and narrowed to int.
		DataTable dt = DataManager.GetTable ("svr_player");
		JSONObject data = dt.m_data;
		hb.m_id = (int)data ["uid"].l;
		hb.m_name = data ["uname"].str;
		hb.m_icon_id = (int)data ["avatar"].l;
		hb.m_icon_name = DataUtil.GetIconName (ICON_TYPE.HERO_HEAD, hb.m_icon_id);
		hb.m_icon_big = DataUtil.GetIconName (ICON_TYPE.HEROE, hb.m_icon_id);
		hb.m_level = (int)data["level"].l;
		return hb;
	}

	/// <summary>
	/// 得到下一级需要的技能点数
	/// </summary>
	/// <returns>The next need skill point.</returns>
	/// <param name="level">Level.</param>
	public static int GetNextLevelSkillPoint(int level)
	{
		// int.MaxValue stands as an unreachable cost when either level has no LordExp row.
		int ret = int.MaxValue;
		GameBaseData.LordExp cur = new GameBaseData.LordExp ();
		GameBaseData.LordExp next = new GameBaseData.LordExp ();
		if (!GameData.TryGetLordExpById(level, ref cur) ||
		    !GameData.TryGetLordExpById(level + 1, ref next))
		    return ret;
		// The cost is the difference of the two rows' a1 values; e.g. a1 of 10 at level 3 and 14
		// at level 4 gives 4.
		int cur_point = cur.a1;
		int next_point = next.a1;
		return next_point - cur_point;
	}

	/// <summary>
	/// 从cur_level升级到tar_level需要的技能点数(tar_level要大于cur_level)
	/// </summary>
	/// <returns>The need skill points.</returns>
	/// <param name="cur_level">Current level.</param>
	/// <param name="tar_level">Target level.</param>
	public static int GetSkillPoints(int cur_level, int tar_level)
	{
		int ret = int.MaxValue;
		GameBaseData.LordExp cur = new GameBaseData.LordExp ();
		GameBaseData.LordExp tar = new GameBaseData.LordExp ();
		if (!GameData.TryGetLordExpById(cur_level, ref cur) ||
			!GameData.TryGetLordExpById(tar_level, ref tar))
			return ret;
		// Same difference over a wider span: a1 of 10 at level 3 and 25 at level 5 gives 15; if
		// tar_level is lower the result comes out negative.
		int cur_point = cur.a1;
		int tar_point = tar.a1;
		return tar_point - cur_point;
	}

	public static List<SelectIconItem> GetHeroIconList()
	{
		int min_id = 0;
		int max_id = 0;
		GameBaseData.BasicRange range = new GameBaseData.BasicRange ();
		// If the range row is missing, both bounds stay 0 and that range is passed on; range.list
		// must hold at least two entries.
		if (GameData.TryGetBasicRangeById ((int)BASIC_RANGE_TYPE.RANGE_HERO_ICON_ID, ref range)) {
			min_id = range.list [0];
			max_id = range.list [1];
		}
		return DataUtil.GetIconListByType(ICON_TYPE.HERO_HEAD, min_id, max_id);
	}

	public static List<Item> GetHeroExpItemList()
	{
		List<Item> list = ItemModel.GetItemsByFunction(ItemFunction.Exp, false, false, false);
		return list;
	}

	public static List<Item> GetDragonEnergyItemList(bool is_desc_order)
	{
		List<Item> list = ItemModel.GetItemsByFunction(ItemFunction.DragonEnergy, true, false, is_desc_order);
		return list;
	}

	public static MdNetParam RequestChangeHeroIcon(int new_icon_id, int type, int gem_cost, int item_id)
	{
		// Positional keys key0..key3 carry new icon, type, gem cost and item id in that order.
		MdNetParam md = new MdNetParam (Const.s_server_url, "hero_avatar_change");
		md.AddParam ("key0", new_icon_id);
		md.AddParam ("key1", type);
		md.AddParam ("key2", gem_cost);
		md.AddParam ("key3", item_id);
		return md;
	}

	public static MdNetParam RequestChangeHeroName(string new_hero_name, int type, int gem_cost, int item_id)
	{
		// Positional keys: key0 is the new name, key1 the gem cost, key2 the item id.
		MdNetParam md = new MdNetParam (Const.s_server_url, "dragon_name_change");
		md.AddParam ("key0", new_hero_name);
		md.AddParam ("key1", gem_cost);
		md.AddParam ("key2", item_id);
		return md;
	}
    public static MdNetParam RequestResetSkill(int type,int gem_cost,int item_id)
    {
        MdNetParam md = new MdNetParam(Const.s_server_url, "lord_skill_reset");
        md.AddParam("key0", type);
        md.AddParam("key1", gem_cost);
        md.AddParam("key2", item_id);
        // The local "svr_lord_skill" list is cleared when the request is built, not when the
        // server answers.
        DataManager.ClearLocalTableTotalList("svr_lord_skill");
        return md;
    }

    public static MdNetParam RequestResetMonsterSkill(int type, int gem_cost, int item_id)
    {
        MdNetParam md = new MdNetParam(Const.s_server_url, "monster_skill_reset");
        md.AddParam("key0", type);
        md.AddParam("key1", gem_cost);
        md.AddParam("key2", item_id);
        // Same early clear, for the "svr_dragon_monster_skill" list.
        DataManager.ClearLocalTableTotalList("svr_dragon_monster_skill");
        return md;
    }
    /// <summary>
    /// 将服务器装备数据结构转换为HeroSvrEquipment结构
    /// </summary>
    /// <param name="svr_equip"></param>
    /// <param name="svr_equip_id"></param>
    /// <returns></returns>
    public static HeroSvrEquipment ParseHeroSvrEquipment(JSONObject svr_equip,long svr_equip_id)
    {
        HeroSvrEquipment hse = new HeroSvrEquipment();
		// -1 marks data that failed JSONObject.IsValid; in that case the lists and m_ge are not
		// assigned here.
		hse.m_svr_equip_id = -1;

        if(JSONObject.IsValid(svr_equip))
        {
            hse.m_svr_equip_id = svr_equip_id;
            hse.m_id = (int)svr_equip["id"].l;
            hse.m_end_time = svr_equip["end_time"].l;
            hse.m_crystal_list = new List<Matter>();
            // "crystal" is an array of matter ids, each resolved to an EquipMatter in array order.
            for(int j = 0; j < svr_equip["crystal"].list_count; j++)
            {
                int matter_id = (int)svr_equip["crystal"][j].l;
                hse.m_crystal_list.Add(MatterModel.GetMatterById(MatterType.EquipMatter, matter_id));
            }
            
            hse.m_buff_list = new List<EquipBuffBrief>();
            JSONObject buff_obj = svr_equip["buff"];
            // Each "buff" entry is an array: element 0 is the buff id, element 1 the value,
            // element 2 the type; keys serve only to reach the entries, and m_time is fixed at 0.
            BetterList<string> keys = buff_obj.keys;
            for(int j = 0; j < buff_obj.keys_count; j++)
            {
                JSONObject item = buff_obj[keys[j]];
                EquipBuffBrief ebb = new EquipBuffBrief();
                ebb.m_id = (int)item[0].l;
                ebb.m_min_num = (int)item[1].l;
                ebb.m_max_num = (int)item[1].l;
                ebb.m_time = 0;
                ebb.m_type = (int)item[2].l;
				ebb.m_name = BuffInfoModel.GetBuffName(ebb.m_id);
				hse.m_buff_list.Add(ebb);
            }

			hse.m_mystery_buff_list = new List<EquipBuffBrief>();
			// The "mistery_buff" key is read with the same layout into the mystery list.
			buff_obj = svr_equip["mistery_buff"];
			keys = buff_obj.keys;
			for(int j = 0; j < buff_obj.keys_count; j++)
			{
				JSONObject item = buff_obj[keys[j]];
				EquipBuffBrief ebb = new EquipBuffBrief();
				ebb.m_id = (int)item[0].l;
				ebb.m_min_num = (int)item[1].l;
				ebb.m_max_num = (int)item[1].l;
				ebb.m_time = 0;
				ebb.m_type = (int)item[2].l;
				ebb.m_name = BuffInfoModel.GetBuffName(ebb.m_id);
				hse.m_mystery_buff_list.Add(ebb);
			}
			// The static equipment definition is looked up by the config id read above.
			hse.m_ge = EquipmentModel.GetGameEquipment(hse.m_id);
        }

        return hse;
    }

	/// <summary>
	/// 设置英雄动画
	/// </summary>
	/// <param name="id"></param>
	/// <param name="parent"></param>
	/// <returns></returns>
	public static void SetHeroAnimation(int id, Transform parent)
	{
		// The first parameter parsed from the first child's name is taken as the id of the prefab
		// already shown; with no child or no parameters it stays empty, which forces a load.
		string archive_param_icon_id = string.Empty;
		if(parent.childCount > 0) {
			Transform child = parent.GetChild (0);
			List<string> parent_child_param = Util.GetParamList(child.name); 	//子物体参数列表
			if(parent_child_param.Count > 0) {
				archive_param_icon_id = parent_child_param[0];
			}
		}
		// Matching id.ToString() skips reloading the same hero on repeated calls.
		if(archive_param_icon_id != id.ToString())
		{
			if(parent.childCount > 0)
			{
				Transform child = parent.GetChild(0);
				child.gameObject.SetActive(false);
				// Only the first child is removed, and DestroyImmediate takes it out of the child
				// list at once.
				GameObject.DestroyImmediate(child.gameObject);
			}
			// The new prefab is parented in the load callback, so until it runs the parent has no
			// hero child.
			ResourceManager.Load(m_hero_item_path + m_hero_item_name + "_" + id, delegate(UnityEngine.Object obj) {
				GameObject prefab = GameObject.Instantiate(obj) as GameObject;
				prefab.transform.parent = parent;
				// Util.AddParam(id) puts the id in the name so the check above can read it back
				// next time; the layer copy matches the parent, and "hero_icon_changed" is sent
				// once it is in place.
				prefab.transform.name = Util.AddParam(id) + m_hero_item_name;
				prefab.transform.localScale = Vector3.one;
				prefab.transform.localPosition = Vector3.zero;
				Util.SetLayer(prefab, parent.gameObject.layer);
				MsgHelper.Action("refresh", "hero_icon_changed");
			});
		}
	}
}
