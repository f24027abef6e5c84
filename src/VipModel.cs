/*
 * Answers VIP questions from the VIP config (GameData.TryGetVip) and the local player's detail. In
 * the config, brief[i] is level i+1; a[0] is its point threshold, a[1] its stage, a[2] its unlock
 * item, and b holds its buff dicts. Most helpers load the config again on each call and return a
 * fallback when it is missing: 0, 1, Int32.MaxValue or null depending on the method.
 * GetVipBriefList turns the config into display rows, putting buffs new at each level first. The
 * point, level and stage helpers combine thresholds and stages, and UnlockVipStage only builds a
 * request.
 */
using System;
using System.Collections.Generic;

public class VipModel
{
    public static bool IsSelfVipActive()
    {
        return IsVipActive(PlayerModel.GetSelfPlayerDetail());
    }

    public static bool HasReachCrystalPresetVipLevel()
    {
        return HasReachVipLevel(BUFF_TYPE.CRYSTAL_PLAN_COUNT);
    }

    public static bool HasCrystalPresetBuff()
    {
        return BuffModel.GetTotalBuff((int)BUFF_TYPE.CRYSTAL_PLAN_COUNT) > 0;
    }

    /// <summary>
    /// GetVIPLevelByBuffId returns Int32.MaxValue when no level grants the buff or the config is
    /// missing, so this returns false in those cases.
    /// </summary>
    public static bool HasReachVipLevel(BUFF_TYPE buff_id)
    {
        return GetVIPLevelByBuffId((int)buff_id) <= GetSelfVIPLevel();
    }

    /// <summary>
    /// Active only while the end time is strictly later than the game time.
    /// </summary>
    public static bool IsVipActive(PlayerDetail pd)
    {
        return pd.m_vip_end_time > TimerManager.GameTime();
    }

    /// <summary>
    /// Returns null, not an empty list, when the config is missing.
    /// </summary>
    public static List<VipBrief> GetVipBriefList()
    {
        List<VipBrief> briefs = new List<VipBrief>();

        GameBaseData.Vip vip_base = new GameBaseData.Vip();
        bool get_base_ret = GameData.TryGetVip(ref vip_base);
        if (!get_base_ret)
        {
            return null;
        }

        int self_cur_level = PlayerModel.GetSelfPlayerDetail().m_vip_level;
        List<int> last_lvl_ids = new List<int>();
        for (int i = 0, total_level = vip_base.brief.Count; i < total_level; i++)
        {
            GameBaseData.Vip.VipDetail vip_info = vip_base.brief[i];

            VipBrief brief = new VipBrief();
            brief.m_level = i + 1;
            // Below the top level the row shows the next level's threshold; the top level shows
            // its own. Example: thresholds [0,100,300] give need values 100, 300 and 300 for
            // levels 1, 2 and 3.
            if (brief.m_level == total_level)
            {
                brief.m_need_point = vip_info.a[0];
            }
            else
            {
                brief.m_need_point = vip_base.brief[i + 1].a[0];
            }

            List<BuffReward> buff_reward_list = new List<BuffReward>();
            for (int j = 0; j < vip_info.b.Count; j++)
            {
                GameBaseData.BuffDict buff_dict = vip_info.b[j];
                buff_reward_list.AddRange(DataUtil.ParseBuffRewardList(buff_dict));
            }

            List<BuffReward> last_lvl_list = new List<BuffReward>();
            List<int> cur_lvl_ids = new List<int>();
            // Walks backwards so RemoveAt keeps the remaining indices valid. cur_lvl_ids collects
            // every id of this level before any removal. Buffs whose id was absent from the
            // previous level are moved to last_lvl_list. Level 1 (i == 0) moves nothing.
            for (int k = buff_reward_list.Count - 1; k >= 0; k--)
            {
                cur_lvl_ids.Add(buff_reward_list[k].m_id);
                if (i > 0)
                {
                    if (!last_lvl_ids.Contains(buff_reward_list[k].m_id))
                    {
                        last_lvl_list.Add(buff_reward_list[k]);
                        buff_reward_list.RemoveAt(k);
                    }
                }
            }
            last_lvl_ids = cur_lvl_ids;

            // New buffs come first and are counted in m_top_buff_num, followed by the carried-over
            // buffs in config order. Example: level 1 has ids {1,2} and level 2 has {1,2,3}; level
            // 2 gets [3,1,2] with top count 1.
            brief.m_vip_bonus = last_lvl_list;
            brief.m_top_buff_num = last_lvl_list.Count;

            brief.m_vip_bonus.AddRange(buff_reward_list);
            // 状态不计算过期
            if (self_cur_level < brief.m_level)
            {
                brief.m_status = 0;
            }
            else if (self_cur_level == brief.m_level)
            {
                brief.m_status = 1;
            }
            else
            {
                brief.m_status = 2;
            }

            brief.m_stage = vip_info.a[1];
            brief.m_unlock_item = vip_info.a[2];
            briefs.Add(brief);
        }
        return briefs;
    }
    public static int GetSelfVIPLevel()
    {
        return PlayerModel.GetSelfPlayerDetail().m_vip_level;
    }

    /// <summary>
    /// Counts thresholds from level 1 upward and stops at the first one not reached, so it assumes
    /// ascending thresholds. Example: thresholds [0,100,300] give 150 → 2, 300 → 3, and -1 → 0.
    /// </summary>
    public static int VipPointToLevel(int point)
    {
        int ret_level = 0;

        GameBaseData.Vip vip_base = new GameBaseData.Vip();
        bool get_base_ret = GameData.TryGetVip(ref vip_base);
        if (!get_base_ret)
        {
            return 0;
        }

        for (int i = 0, total_level = vip_base.brief.Count; i < total_level; i++)
        {
            if (point < vip_base.brief[i].a[0])
            {
                break;
            }
            ret_level++;
        }

        return ret_level;
    }

    public static int GetVipLevelByAddPoint(int add_point)
    {
        int cur_vip_point = GetCurVipPoint();
        int new_point = cur_vip_point + add_point;
        return VipPointToLevel(new_point);
    }
    public static int GetCurVipPoint()
    {
        return PlayerModel.GetSelfPlayerDetail().m_vip_point;
    }

    public static int GetCurVipStage()
    {
        return PlayerModel.GetSelfPlayerDetail().m_vip_stage;
    }

    /// <summary>
    /// Points still needed to reach the highest threshold within the player's current stage. It is
    /// zero or negative once that threshold is passed, and negative when no level has that stage,
    /// because GetStageMaxPoint then returns 0.
    /// </summary>
    public static int GetNextVipStageNeedPoint()
    {
        int cur_vip_stage = GetCurVipStage();
        return GetStageMaxPoint(cur_vip_stage) - GetCurVipPoint();
    }

    public static VipBrief GetVipBrief(int level)
    {
        // level is 1-based.
        VipBrief brief = GetVipBriefList()[level - 1];
        return brief;
    }

    public static int GetVipMaxLevel()
    {
        GameBaseData.Vip vip_base = new GameBaseData.Vip();
        bool get_base_ret = GameData.TryGetVip(ref vip_base);
        if (!get_base_ret)
        {
            return 0;
        }
        return vip_base.brief.Count;
    }

    public static int GetVipMaxStage()
    {
        GameBaseData.Vip vip_base = new GameBaseData.Vip();
        bool get_base_ret = GameData.TryGetVip(ref vip_base);
        if (!get_base_ret)
        {
            return 1;
        }
        // The stage of the last configured level.
        return vip_base.brief[vip_base.brief.Count - 1].a[1];
    }

    public static int GetCurStageMaxVipLevel()
    {
        int cur_stage = GetCurVipStage();
        int cur_stage_lvl = GetStageMaxLevel(cur_stage);
        return cur_stage_lvl;
    }

    public static int GetStageMaxLevel(int stage)
    {
        GameBaseData.Vip vip_base = new GameBaseData.Vip();
        bool get_base_ret = GameData.TryGetVip(ref vip_base);
        if (!get_base_ret)
        {
            return 1;
        }
        int max_lvl = 1;

        // Scans from the top level down, so the first match is the highest level in the stage; 1
        // is returned when none matches.
        for (int i = vip_base.brief.Count - 1; i >= 0; i--)
        {
            if (vip_base.brief[i].a[1] == stage)
            {
                max_lvl = i + 1;
                break;
            }
        }
        return max_lvl;
    }

    public static int GetStageMaxPoint(int stage)
    {
        GameBaseData.Vip vip_base = new GameBaseData.Vip();
        bool get_base_ret = GameData.TryGetVip(ref vip_base);
        if (!get_base_ret)
        {
            return 0;
        }
        int max_lvl = 0;

        // The threshold of the highest level in the stage, or 0 when no level has it.
        for (int i = vip_base.brief.Count - 1; i >= 0; i--)
        {
            GameBaseData.Vip.VipDetail _vl = vip_base.brief[i];
            if (_vl.a[1] == stage)
            {
                max_lvl = _vl.a[0];
                break;
            }
        }
        return max_lvl;
    }

    public static int GetStageMinLevel(int stage)
    {
        int min_level = 1;
        // Builds the whole brief list just to read stages. The first match is the lowest level of
        // the stage; the method returns 1 when the list is null or nothing matches.
        List<VipBrief> vip_list = GetVipBriefList();
        if (vip_list != null)
        {
            for (int i = 0; i < vip_list.Count; i++)
            {
                if (vip_list[i].m_stage == stage)
                {
                    min_level = vip_list[i].m_level;
                    break;
                }
            }
        }
        return min_level;
    }

    public static VipGain GetVipGain()
    {
        VipGain gain = new VipGain();
        JSONObject daily_logins_json = UserData.GetDailyLoginJson();
        // All fields stay at their defaults when the daily-login JSON is invalid, including
        // m_total_point.
        if(JSONObject.IsValid(daily_logins_json))
        {
            gain.m_login_days = (int)daily_logins_json["con_login_days"].l;
            gain.m_today_point = (int)daily_logins_json["today_vip_point"].l;
            gain.m_tomorrow_point = (int)daily_logins_json["tomorrow_vip_point"].l;
            gain.m_total_point = PlayerModel.GetSelfPlayerDetail().m_vip_point;
        }
        return gain;
    }

    public static bool HasReachVipForgeLevel()
    {
        return GetVIPLevelByBuffId(335) <= GetSelfVIPLevel();
    }

    /// <summary>
    /// Levels are scanned in ascending order, so this returns the lowest 1-based level whose buff
    /// dicts contain buff_id as a key.
    /// </summary>
    public static int GetVIPLevelByBuffId(int buff_id)
    {
        int ret_level = Int32.MaxValue;

        GameBaseData.Vip vip_base = new GameBaseData.Vip();
        bool get_base_ret = GameData.TryGetVip(ref vip_base);
        if (!get_base_ret)
        {
            return ret_level;
        }

        for (int i = 0; i < vip_base.brief.Count; i++)
        {
            List<GameBaseData.BuffDict> dicts = vip_base.brief[i].b;
            for (int j = 0; j < dicts.Count; j++)
            { 
                foreach (KeyValuePair<int, GameBaseData.Buff> pair in dicts[j].dict)
                {
                    if (pair.Key == buff_id)
                    {
                        return i + 1;
                    }
                }
            }
        }

        return ret_level;
    }

    /// <summary>
    /// Only builds the request parameters (item id as key0, gem cost as key1); it does not send the
    /// request.
    /// </summary>
    public static MdNetParam UnlockVipStage(int item_id, int gem_cost)
    {
        MdNetParam md = new MdNetParam(Const.s_server_url,
            "unlock_vip_stage",
            0,
            false,
            false,
            false,
            false,
            false);
        md.AddParam("key0", item_id);
        md.AddParam("key1", gem_cost);
        return md;
    }
}
