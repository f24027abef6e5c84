/*
 * Reads the dragon trial state from the UserData trial JSON: the monster in normal or rage mode,
 * shard balance, lucky bags, timed gift and open window. It turns this state into view objects and
 * builds network requests for trial actions without sending them. Each getter rereads the JSON and
 * falls back to defaults, 0 or -1 when it or a field is missing. Init attaches a DragonTrialHelper
 * to the manager object and starts its sync coroutine, which relies on GetDragonTrialStatus,
 * GetDragonTrialMonsterInfo and CurrentAttackTimes to decide when to call RequestAttackMonster.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonTrialModel
{
   	/// <summary>
   	/// Assigned only by Init; StartCheckDataSync dereferences it, so Init must run first.
   	/// </summary>
   	private static DragonTrialHelper m_dragon_trial_helper;

	public static void Init() 
	{
		m_dragon_trial_helper = Manager.GetManagerObj().AddComponent<DragonTrialHelper>();
		StartCheckDataSync();
	}

    public static void StartCheckDataSync()
	{
		// The coroutine is started by its method name as a string, so renaming CheckLocalDataSync
		// breaks this call without a compile error.
		m_dragon_trial_helper.StartCoroutine("CheckLocalDataSync");
	}
  
    /// <summary>
    /// Without a trial_gift field the result reports no gift, and with invalid trial JSON a new
    /// RegularGiftData's defaults are returned; has_gift equal to 1 means a gift is waiting.
    /// </summary>
    public static RegularGiftData GetRegularGiftData()
    {
        RegularGiftData rg_data = new RegularGiftData();

        JSONObject jsonTrial = UserData.GetDragonTrial();
        if (JSONObject.IsValid(jsonTrial))
        {
            if (jsonTrial.HasField("trial_gift"))
            {
                JSONObject temp = jsonTrial["trial_gift"];
                rg_data.m_vanish_time = temp["end_time"].l;
                rg_data.m_reward = DataUtil.ParseReward(temp["reward"]);
                rg_data.m_have_regular_gift = (temp["has_gift"].n1) == 1 ? true : false;
                rg_data.m_icon_name =  DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 123);
            }
            else
            {
                rg_data.m_have_regular_gift = false;
            }
        }

        return rg_data;
    }

    /// <summary>
    /// Shard balance from dragon_shard, or 0 when that field or the trial JSON is missing.
    /// </summary>
    public static long GetDragonShardOwnNum()
    {
        JSONObject jsonTrial = UserData.GetDragonTrial();
        if (JSONObject.IsValid(jsonTrial))
        {
            if (jsonTrial.HasField("dragon_shard"))
            {
                return jsonTrial["dragon_shard"].l;
            }
        }
        return 0;
    }

    /// <summary>
    /// Parses lucky_bag.normal.reward in order; empty when there is no lucky_bag field.
    /// </summary>
    public static List<Reward> GetSmallLuckyBagRewardList()
    {
        List<Reward> ret_reward_list = new List<Reward>();
        JSONObject jsonTrial = UserData.GetDragonTrial();
        if (JSONObject.IsValid(jsonTrial) && jsonTrial.HasField("lucky_bag"))
        {
            JSONObject jsonNormal = jsonTrial["lucky_bag"]["normal"]["reward"];
            for (int i = 0;i<jsonNormal.list_count;i++)
            {
                Reward data = DataUtil.ParseReward(jsonNormal[i]);
                ret_reward_list.Add(data);
            }
        }
        return ret_reward_list;
    }

    /// <summary>
    /// m_can_collect_times is one past the index of the first reward of type 53: with types [1, 1,
    /// 53, 1] it is 3; if none matches it keeps its default. m_bag_num is the rage reward count,
    /// and m_collected_dic starts empty.
    /// </summary>
    public static BigLuckyBagNeedData GetBigLuckyBagNeedData()
    {
        BigLuckyBagNeedData data = new BigLuckyBagNeedData();
        data.m_collected_dic = new Dictionary<int, Reward>();
        data.m_cur_times = GetLuckyBagOpentime();

        data.m_all_reward_list = GetLuckyBagAllReward();
        for (int i = 0; i < data.m_all_reward_list.Count; i++)
        {
            if (data.m_all_reward_list[i].m_type == 53)
            {
                data.m_can_collect_times = i + 1;
                break;
            }
        }

        data.m_bag_num = data.m_all_reward_list.Count;
        data.m_end = false;
        return data;

    }

    /// <summary>
    /// Rage bag rewards in server order, from lucky_bag.rage.reward.
    /// </summary>
    public static List<Reward> GetLuckyBagAllReward()
    {
        List<Reward> ret_reward_list = new List<Reward>();
        JSONObject jsonTrial = UserData.GetDragonTrial();
        if (JSONObject.IsValid(jsonTrial) && jsonTrial.HasField("lucky_bag"))
        {
            JSONObject jsonNormal = jsonTrial["lucky_bag"]["rage"];

            for (int i = 0, cnt = jsonNormal["reward"].list_count; i < cnt; i++)
            {
                ret_reward_list.Add(DataUtil.ParseReward(jsonNormal["reward"][i]));
            }
        }
        return ret_reward_list;
    }

    /// <summary>
    /// Rage bag open count from lucky_bag.rage.time; 0 without lucky_bag.
    /// </summary>
    public static int GetLuckyBagOpentime()
    {
        JSONObject jsonTrial = UserData.GetDragonTrial();
        if (JSONObject.IsValid(jsonTrial) && jsonTrial.HasField("lucky_bag"))
        {
            return jsonTrial["lucky_bag"]["rage"]["time"].n1;
        }
        return 0;
    }

    public static List<Item> GetDragonShardAddItem()
    {
        List<Item> icons =  ItemModel.GetItemsByFunction(10057, true, true, false);
        return icons;
    }

    /// <summary>
    /// Fixed at 25 here rather than read from the trial JSON or game data.
    /// </summary>
    public static int GetBigLuckyBagTotalNum()
    {
        return 25;
    }

    /// <summary>
    /// Returns monster.rage_mode, which the helper reads as 0 for normal and 1 for rage, or -1 when
    /// there is no monster field.
    /// </summary>
    public static int GetDragonTrialStatus()
    {
        JSONObject jsonTrial = UserData.GetDragonTrial();
        if (JSONObject.IsValid(jsonTrial) && jsonTrial.HasField("monster"))
        {
            JSONObject jsonMonster = jsonTrial["monster"];
            return jsonMonster["rage_mode"].n1;
        }

        return -1;
    }

    /// <summary>
    /// Builds bundle keys for the current skin's fly and attack clips, four monster clips and the
    /// two attack effects. Slashes become % and .assetbundle is appended, so type 3 and id 20000
    /// give prefab%scene%WorldMap%Animation%3-20000-1-a1.assetbundle; letter case is kept as
    /// written.
    /// </summary>
    public static List<string> GetMonsterAnimNameList(DragonTrialMonster m_monster)
    {
        int dragon_skin_id = DragonSkinModel.GetCurrDragonSkinId();
        List<string> nameList = new List<string>();
        string fly_res_name = DragonSkinModel.GetDragonTrialFlyResName(dragon_skin_id);
        string attack_res_name = DragonSkinModel.GetDragonTrialAttackResName(dragon_skin_id);
        string monster_path = "animation/";
        string normal_atk_eff_res_name = DragonSkinModel.GetDragonTrialNormalAtkEffResName(dragon_skin_id);
        string heavy_atk_eff_res_name = DragonSkinModel.GetDragonTrialHeavyAtkEffResName(dragon_skin_id);

        string monster_prefab_path = "prefab/scene/WorldMap/Animation/";
        nameList.Add(monster_prefab_path + fly_res_name);
        nameList.Add(monster_prefab_path + m_monster.m_monster_type + "-" + m_monster.m_monster_id + "-1-appear-a1");
        nameList.Add(monster_prefab_path + m_monster.m_monster_type + "-" + m_monster.m_monster_id + "-1-a1");
        nameList.Add(monster_prefab_path + m_monster.m_monster_type + "-" + m_monster.m_monster_id + "-1-dead-a1");
        nameList.Add(monster_prefab_path + m_monster.m_monster_type + "-" + m_monster.m_monster_id + "-1-hit-a1");
        
        nameList.Add(monster_prefab_path + attack_res_name);
        
        nameList.Add(monster_path + normal_atk_eff_res_name);
        nameList.Add(monster_path + heavy_atk_eff_res_name);

        for (int i = 0; i < nameList.Count; i++)
        {
            nameList[i] = nameList[i].Replace("/", "%") + ".assetbundle";
        }

        return nameList;
    }

    /// <summary>
    /// Without monster data a default DragonTrialMonster is returned. Otherwise type and id are
    /// fixed at 3 and 20000, rage_mode 0 reads the normal block and any other value the rage block.
    /// The total attack count is that block's reward count, and the lucky bag is ready once the
    /// current count reaches it: 5 attacks against 5 rewards sets m_has_lucky_bag.
    /// </summary>
    public static DragonTrialMonster GetDragonTrialMonsterInfo()
    {
        DragonTrialMonster dragonTrialMonster = new DragonTrialMonster();
        JSONObject jsonTrial = UserData.GetDragonTrial();
        if (JSONObject.IsValid(jsonTrial) && jsonTrial.HasField("monster"))
        {
            JSONObject jsonMonster = jsonTrial["monster"];
            dragonTrialMonster.m_monster_type = 3;
            dragonTrialMonster.m_monster_id = 20000;

            if (jsonMonster["rage_mode"].n1 == 0)
            {
                dragonTrialMonster.m_cur_attack_times = jsonMonster["normal"]["atk_time"].n1;
                List<Reward> tempRewardList = new List<Reward>();
                for (int i = 0; i < jsonMonster["normal"]["reward"].list_count; i++)
                {
                    tempRewardList.Add(DataUtil.ParseReward(jsonMonster["normal"]["reward"][i]));
                }
                dragonTrialMonster.m_total_reward_list = tempRewardList;
                dragonTrialMonster.m_total_attack_times = tempRewardList.Count;
            }
            else
            {
                dragonTrialMonster.m_cur_attack_times = jsonMonster["rage"]["atk_time"].n1;
                List<Reward> tempRewardList = new List<Reward>();
                for (int i = 0; i < jsonMonster["rage"]["reward"].list_count; i++)
                {
                    tempRewardList.Add(DataUtil.ParseReward(jsonMonster["rage"]["reward"][i]));
                }
                dragonTrialMonster.m_total_reward_list = tempRewardList;
                dragonTrialMonster.m_total_attack_times = tempRewardList.Count;
            }

            if(dragonTrialMonster.m_cur_attack_times >= dragonTrialMonster.m_total_attack_times)
            {
                dragonTrialMonster.m_has_lucky_bag = true;
            }
            else
            {
                dragonTrialMonster.m_has_lucky_bag = false;
            }
        }

        return dragonTrialMonster;
    }

    /// <summary>
    /// Monster-dependent fields are filled only when a monster field exists, while the open-window
    /// fields are read whenever the trial JSON is valid. open_flag 2 sets m_is_dragon_trial_open,
    /// and the raw flag is kept in m_dragon_trial_status.
    /// </summary>
    public static DragonTrialBaseInfo GetDragonTrialBaseInfo()
    {
        DragonTrialBaseInfo trial_data = new DragonTrialBaseInfo();

        JSONObject jsonTrial = UserData.GetDragonTrial();
        if (JSONObject.IsValid(jsonTrial))
        {
            if (jsonTrial.HasField("monster"))
            {
                JSONObject jsonMonster = jsonTrial["monster"];
                trial_data.m_cur_status = jsonMonster["rage_mode"].n1;
                trial_data.m_dragonshard_own = GetDragonShardOwnNum();
                trial_data.m_attack_cost = GetAttackCostByStatus(trial_data.m_cur_status);
                trial_data.m_next_free_time = -1;

                // Free attacks equal the owned count of item 836, the same count
                // CurrentAttackTimes adds to affordable attacks.
                trial_data.m_can_free_attack_times = ItemModel.GetItemOwn(836);


                if (trial_data.m_can_free_attack_times > 0)
                {
                    trial_data.m_can_free_attack = true;
                }
                else
                {
                    trial_data.m_can_free_attack = false;
                }

                if (trial_data.m_cur_status == 0)
                {
                    trial_data.m_lucky_bag_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 121);
                }
                else
                {
                    trial_data.m_lucky_bag_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 122);
                }

                // rage_open equal to 1 marks rage mode as available.
                trial_data.m_has_rage_mode = jsonMonster["rage_open"].n1 == 1 ? true : false;
            }

            trial_data.m_is_dragon_trial_open = (jsonTrial["open"]["open_flag"].n1) == 2 ? true : false;
            trial_data.m_dragon_trial_status = jsonTrial["open"]["open_flag"].n1;
            trial_data.m_dragon_trial_open_time = jsonTrial["open"]["btime"].l;
            trial_data.m_dragon_trial_end_time = jsonTrial["open"]["etime"].l;
            trial_data.m_player_has_dragon = DragonModel.IsSelfDragonUnlock();
        }
        return trial_data;
    }

    /// <summary>
    /// Picks the next boundary of the trial window: btime while open_flag is 1, etime while it is
    /// 2, and -1 for any other flag, invalid JSON, or a player whose dragon is locked.
    /// </summary>
    public static long GetNearestUpdateTime()
    {
        JSONObject jsonTrial = UserData.GetDragonTrial();
        long m_trial_open_time = -1; 
        if (JSONObject.IsValid(jsonTrial) && DragonModel.IsSelfDragonUnlock())
        {
            int open_flag = jsonTrial["open"]["open_flag"].n1;
            if (open_flag == 1)
            {
                m_trial_open_time = jsonTrial["open"]["btime"].l;
            }
            else if (open_flag == 2)
            {
                m_trial_open_time = jsonTrial["open"]["etime"].l;
            }
        }

        return m_trial_open_time;
    }

    /// <summary>
    /// Status 0 uses basic factor 132; every other status, including -1, uses factor 133.
    /// </summary>
    public static int GetAttackCostByStatus(int status)
    {
        if (status == 0)
        {
            return GameData.GetBasicFactor(132);
        }
        else
        {
            return GameData.GetBasicFactor(133);
        }
    }

    /// <summary>
    /// Clamps a wanted cumulative attack count to what the player can pay for. If the server count
    /// already reaches it, the server count is returned. Otherwise affordable attacks are shards
    /// divided by cost (integer division) plus owned item 836. Example: wanted 10, server 4, 30
    /// shards, cost 10, 1 item gives 4 affordable against a gap of 6, so 8 is returned; with 60
    /// shards, 7 exceeds 6 and 10 is returned.
    /// </summary>
    public static int CurrentAttackTimes(int attack_times)
    {
        DragonTrialMonster monster = GetDragonTrialMonsterInfo();
        int item_can_atk_times = ItemModel.GetItemOwn(836);
        if (monster.m_cur_attack_times >= attack_times)
        {
            return monster.m_cur_attack_times;
        }

        DragonTrialBaseInfo baseInfo = GetDragonTrialBaseInfo();
        int dragonshard_own = (int)baseInfo.m_dragonshard_own;
        int res_atk_time = dragonshard_own / (int)baseInfo.m_attack_cost + item_can_atk_times;
		return res_atk_time > attack_times - monster.m_cur_attack_times? attack_times: res_atk_time + monster.m_cur_attack_times;
    }

	/// <summary>
	/// Returns false only when the trial JSON is valid and has init equal to 0; a missing JSON or
	/// init field counts as initialised, so the helper's wait ends at once.
	/// </summary>
	public static bool CheckDragonTrialHasInit()
	{
		var jsonTrial = UserData.GetDragonTrial();
		if (JSONObject.IsValid(jsonTrial) && jsonTrial.HasField("init") && 
			(jsonTrial["init"].n1) == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each request builder here only creates the MdNetParam; the helper, for one, sends its attack
	/// request through NetProtocol.AsyncRequest.
	/// </summary>
	public static MdNetParam RequestDragonTrialInit()
    {
        var param = new MdNetParam(Const.s_server_url, "trial_init");
        return param;
    }

    public static MdNetParam RequestCollectRegularsGift()
    {
        var param = new MdNetParam(Const.s_server_url, "trial_gift_collect");
        return param;
    }

    public static MdNetParam RequestOpenSmallLuckyBag()
    {
        var param = new MdNetParam(Const.s_server_url, "trial_lucky_bag_normal");
        return param;
    }

    public static MdNetParam RequestOpenBigLuckyBag(int open_times)
    {
        var param = new MdNetParam(Const.s_server_url, "trial_lucky_bag_rage", 33);
        param.AddParam("key0", open_times);
        return param;
    }

    /// <summary>
    /// key0 is the mode from GetDragonTrialStatus and key1 the cumulative attack count to reach,
    /// which the helper computes with CurrentAttackTimes.
    /// </summary>
    public static MdNetParam RequestAttackMonster(int status, int cur_times)
    {
        var param = new MdNetParam(Const.s_server_url, "trial_attack", 32);
        param.AddParam("key0", status);
        param.AddParam("key1", cur_times);
        return param;
    }

    /// <summary>
    /// Both mode-switch requests send the caller's current attack count as key0.
    /// </summary>
    public static MdNetParam RequestViolentMode(int cur_times)
    {
        var param = new MdNetParam(Const.s_server_url, "trial_rage_mode");
        param.AddParam("key0", cur_times);
        return param;
    }

    public static MdNetParam RequestNormalMode(int cur_times)
    {
        var param = new MdNetParam(Const.s_server_url, "trial_normal_mode");
        param.AddParam("key0", cur_times);
        return param;
    }
}
