/*
 * Turns the altar's dead-troop data and its active revive actions into queue, troop and cost
 * lists. Waiting queues come from per-day JSON in UserData; expired ones are dropped and the
 * current day is placed first. Reviving queues come from ALTAR_REVIVING actions. GetTroopDetail
 * merges troop config, revive config and buff totals into per-unit requirements, and
 * GetAllRequirement scales those by dead counts and sums them across troops; the return-cost
 * helpers build on that sum. The class keeps no fields, so each call reads UserData, GameData and
 * the actions again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/**
 * 复活塔的业务数据
 */

public class ReviveModel {

    public ReviveModel()
    {
    }

    static public List<ReviveQueue> GetWaitingReviveQueueList() {
        List<ReviveQueue> result = new List<ReviveQueue>();
        // Each key of this object is a day id, and its value holds "expire_time" and a
        // "dead_troop" map.
        JSONObject revive_data = UserData.GetWaitingReviveTroopItemsJson();
        int cur_day_id = UserData.GetCurWaitingQueueDayId();
        if(revive_data != null) {
            for (int i = 0; i < revive_data.keys.Count; i++) {
                ReviveQueue revive_queue = new ReviveQueue();
                long day_id = 0;
                // Keys that do not parse as a number are skipped and never make a queue.
                if (!Int64.TryParse(revive_data.keys[i], out day_id)) continue;
                JSONObject wait_queue = revive_data[day_id.ToString()];
                revive_queue.m_expire_time = wait_queue["expire_time"].l;
                // A queue whose expire time is already behind the game clock is left out.
                if (TimerManager.GameTime() > revive_queue.m_expire_time) continue;
                revive_queue.m_day_id = day_id;
                revive_queue.m_create_date = Util.SecToMonthDay(revive_queue.m_day_id);
                revive_queue.m_troop_list = ParseReviveTroopBriefList(wait_queue["dead_troop"]);
                revive_queue.m_waiting_num = GetTroopDeadNum(revive_queue.m_troop_list);
                // The current day gets wait order 0, so the ascending sort below puts it ahead of
                // any day with a positive id. Other days keep their day id as their order, so they
                // follow from oldest to newest.
                if(day_id == cur_day_id) {
                    revive_queue.m_wait_order = 0;
                }
                else {
                    revive_queue.m_wait_order = day_id;
                }
                result.Add(revive_queue);
            }
        }
        result.Sort((x,y)=>{return x.m_wait_order.CompareTo(y.m_wait_order);});
        return result;
    }

    /// <summary>
    /// Rebuilds the whole filtered list and searches it. If the id is not found, or that day has
    /// expired, the result is a freshly constructed ReviveQueue.
    /// </summary>
    static public ReviveQueue GetWaitingReviveQueueById(long day_id) {
        ReviveQueue result = new ReviveQueue();
        List<ReviveQueue> revive_queue_list = GetWaitingReviveQueueList();
        for(int i=0;i<revive_queue_list.Count;++i) {
            if(revive_queue_list[i].m_day_id == day_id) {
                result = revive_queue_list[i];
                break;
            }
        }
        return result;
    }

    static public List<TroopBrief> GetWaitingReviveTroopBriefListByDayId(long day_id) {
        List<TroopBrief> result = new List<TroopBrief>();
        JSONObject troop_list = UserData.GetOneDeadTroopListByDayId(day_id);
        if(JSONObject.IsValid(troop_list)) {
            result = ParseReviveTroopBriefList(troop_list);
        }
        return result;
    }

    static public List<TroopDetail> GetWaitingReviveTroopDetailListByDayId(long day_id) {
        List<TroopDetail> result = new List<TroopDetail>();
        JSONObject troop_list = UserData.GetOneDeadTroopListByDayId(day_id);
        if (JSONObject.IsValid(troop_list)) {
            result = ParseReviveTroopDetailList(troop_list);
        }
        return result;
    }

    /// <summary>
    /// A day is expired only once its stored expire time is strictly before the current game time.
    /// </summary>
    static public bool IsReviveTroopExpire(long day_id) {
        return UserData.GetReviveTroopExpireTimeByDay(day_id) < TimerManager.GameTime();
    }

    /// <summary>
    /// Keys are troop ids and each value is that troop's dead count. Keys that are not integers are
    /// skipped.
    /// </summary>
    static public List<TroopBrief> ParseReviveTroopBriefList(JSONObject dead_troop_list) {
        List<TroopBrief> result = new List<TroopBrief>();
        int troop_num = dead_troop_list.keys.Count;
        Dictionary<int, GameBaseData.ReviveTroop> revive_troop_num_list = GameData.GetReviveTroopNumList();
        for (int i = 0; i < troop_num; i++) {
            int troop_id = 0;
            if(!Int32.TryParse(dead_troop_list.keys[i], out troop_id)) continue;
            TroopBrief troop_brief = TrainModel.GetTroopBrief(troop_id);
            troop_brief.m_dead_num = dead_troop_list[dead_troop_list.keys[i]].n1;
            troop_brief.m_display_order = troop_brief.m_display_order;
            // When the troop has a revive config, the display order is taken from that config's a1
            // field.
            if (revive_troop_num_list.ContainsKey(troop_id)) {
                troop_brief.m_display_order = revive_troop_num_list[troop_id].a1;
            }
            result.Add(troop_brief);
        }
        // Sorts by tier*100 - category*10 - ethnicity, highest first. For example, tier 3,
        // category 1, ethnicity 2 gives 288, which comes before tier 2, category 0, ethnicity 0 at
        // 200.
        result.Sort((x, y) => { return ((y.m_tier * 100 - y.m_category * 10 - y.m_ethnicity).CompareTo(x.m_tier * 100 - x.m_category * 10 - x.m_ethnicity)); });
        return result;
    }

    static public List<TroopDetail> ParseReviveTroopDetailList(JSONObject dead_troop_list) {
        List<TroopDetail> result = new List<TroopDetail>();
        int troop_num = dead_troop_list.keys.Count;
        for (int i = 0; i < troop_num; i++) {
            int troop_id = 0;
            if (!Int32.TryParse(dead_troop_list.keys[i], out troop_id)) continue;
            TroopDetail troop_detail = GetTroopDetail(troop_id);
            troop_detail.m_dead_num = dead_troop_list[dead_troop_list.keys[i]].n1;
            // Only details whose id is not negative are kept.
            if (troop_detail.m_id >= 0) {
                result.Add(troop_detail);
            }
        }
        return result;
    }

    /// <summary>
    /// Builds one troop's per-unit revive cost. Ids that are not below the troop list's count
    /// return a default TroopDetail with no requirements.
    /// </summary>
    static public TroopDetail GetTroopDetail(int troop_id) {
        TroopDetail result = new TroopDetail();
        List<GameBaseData.Troop> troop_data_list = GameData.GetTroopList();
        if (troop_data_list.Count > troop_id) {
            result = TrainModel.ParseTroopDetail(troop_data_list[troop_id]);
            GameBaseData.ReviveTroop revive_troop_config = new GameBaseData.ReviveTroop();
            if (GameData.TryGetReviveTroopNumById(troop_id,ref revive_troop_config)) {
                // Adds up the buff totals listed in revive_rss; they are passed on below after
                // dividing by 10000.
                float param0 = 0f;
                List<int> revive_rss = revive_troop_config.ab.revive_rss;
                if (revive_rss != null) {
                    for (int i = 0; i < revive_rss.Count; ++i) {
                        param0 += BuffModel.GetTotalBuff(revive_rss[i]);
                    }
                }
                // Adds up the buff totals listed in revive_gem in the same way, also divided by
                // 10000 when passed on.
                float param4 = 0f;
                List<int> revive_gems = revive_troop_config.ab.revive_gem;
                if (revive_gems != null) {
                    for (int i = 0; i < revive_gems.Count; ++i) {
                        param4 += BuffModel.GetTotalBuff(revive_gems[i]);
                    }
                }
                CheckRequirement check_r = DataUtil.ParseRequireList(revive_troop_config.r, 0, param0 / 10000, 0, param4 / 10000);
                // A gem base of 1 is used when a3 is 0. GetAllRequirement divides by this value,
                // so it must not be zero.
                result.m_gem_basic = 1;
                if(revive_troop_config.a3 != 0) {
                    result.m_gem_basic = revive_troop_config.a3;
                }
                result.m_requirement = check_r.m_require_list;
                result.m_requirement_status = check_r.m_check_result;
            }
        }
        return result;
    }

    /// <summary>
    /// Builds one queue per ALTAR_REVIVING action, ordered by begin time with the earliest first.
    /// Each action's param must be an ActionParamAltarRevive for the cast to succeed.
    /// </summary>
    static public List<ReviveQueue> GetRevivingQueueList() {
        List<ReviveQueue> result = new List<ReviveQueue>();
        List<ActionDetail> reviving_det_list = ActionModel.GetActionDetailList((int)CrossServerActionType.ALTAR_REVIVING);
        reviving_det_list.Sort((x,y)=>x.m_time_begin.CompareTo(y.m_time_begin));
        if(reviving_det_list.Count > 0) {
            for(int i=0;i<reviving_det_list.Count;++i) {
                ReviveQueue reviving_queue = new ReviveQueue();
                ActionParamAltarRevive param = (ActionParamAltarRevive)reviving_det_list[i].m_param;
                reviving_queue.m_action_id = reviving_det_list[i].m_action_id;
                reviving_queue.m_day_id = param.m_day_id;
                reviving_queue.m_create_date = Util.SecToMonthDay(reviving_queue.m_day_id);
                reviving_queue.m_expire_time = param.m_expire_time;
                reviving_queue.m_troop_list = param.m_dead_troop_list;
                reviving_queue.m_reviving_num = param.m_num;
                result.Add(reviving_queue);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns a freshly constructed ReviveQueue when no reviving action has this id.
    /// </summary>
    static public ReviveQueue GetRevivingQueueById(long action_id) {
        ReviveQueue result = new ReviveQueue();
        List<ReviveQueue> reviving_queue_list = GetRevivingQueueList();
        for (int i = 0; i < reviving_queue_list.Count; ++i) {
            if (reviving_queue_list[i].m_action_id == action_id) {
                result = reviving_queue_list[i];
                break;
            }
        }
        return result;
    }

    static public int GetRevivingQueueCount() {
        List<ActionDetail> reviving_det_list = ActionModel.GetActionDetailList((int)CrossServerActionType.ALTAR_REVIVING);
        return reviving_det_list.Count;
    }

    /// <summary>
    /// The limit is the total of the ALTAR_REVIVE_QUEUE_LIMIT buff. If that total is 0, this always
    /// reports the limit as reached.
    /// </summary>
    static public bool HasReachReviveQueueNumLimit() {
        int cur_reviving_queue_num = GetRevivingQueueCount();
        int max_queue_num = BuffModel.GetTotalBuff((int)BUFF_TYPE.ALTAR_REVIVE_QUEUE_LIMIT);
        return cur_reviving_queue_num >= max_queue_num;
    }

    static public int GetTroopDeadNum(List<TroopBrief> troop_list) {
        int result = 0;
        for(int i=0;i<troop_list.Count;++i) {
            result += troop_list[i].m_dead_num;
        }
        return result;
    }

    /// <summary>
    /// Rebuilds each troop's detail at its current dead count and sums the requirements. Index 0 of
    /// that sum is skipped here; the resource part is turned into a string.
    /// </summary>
    static public string GetReturnResoureCost(List<TroopBrief> troop_brief_list) {
        List<TroopDetail> troop_detail_list = new List<TroopDetail>();
        for (int i = 0;i<troop_brief_list.Count;++i) {
            TroopDetail troop_detail = GetTroopDetail(troop_brief_list[i].m_id);
            troop_detail.m_dead_num = troop_brief_list[i].m_dead_num;
            troop_detail_list.Add(troop_detail);
        }
        List<Requirement> icon_list = GetAllRequirement(troop_detail_list);
        return GetReturnResourceFromCancelReviveTroop(icon_list);
    }

    /// <summary>
    /// Returns half of the first summed requirement, truncated to an int. The list must contain at
    /// least one troop, because an empty list yields no requirements and index 0 would fail.
    /// </summary>
    static public int GetReturnGemCost(List<TroopBrief> troop_brief_list) {
        List<TroopDetail> troop_detail_list = new List<TroopDetail>();
        for (int i = 0; i < troop_brief_list.Count; ++i) {
            TroopDetail troop_detail = GetTroopDetail(troop_brief_list[i].m_id);
            troop_detail.m_dead_num = troop_brief_list[i].m_dead_num;
            troop_detail_list.Add(troop_detail);
        }
        List<Requirement> icon_list = GetAllRequirement(troop_detail_list);
        return (int)(icon_list[0].m_require / 2);
    }

    /// <summary>
    /// Joins requirement entries 1 to 5 with colons. Only entry 1 is halved; entries 2 to 5 are
    /// written in full. The list needs at least six entries.
    /// </summary>
    static private string GetReturnResourceFromCancelReviveTroop(List<Requirement> requirement_list) {
        string result = string.Empty;
        for (int i = 1; i < 6; ++i) {
            if(i == 1) {
                result += requirement_list[i].m_require / 2;
            }
            else {
                result += ":" + requirement_list[i].m_require;
            }
        }
        return result;
    }

    /// <summary>
    /// Sums the cost of reviving every troop's dead units. Each troop's requirement list must match
    /// the first troop's in length and order, because the entries are paired by index. An empty
    /// troop list returns an empty result.
    /// </summary>
    static public List<Requirement> GetAllRequirement(List<TroopDetail> troop_list) {
        List<Requirement> result = new List<Requirement>();
        if (troop_list.Count <= 0) return result;
        result = new List<Requirement>();
        List<Requirement> need_troop_list = troop_list[0].m_requirement;
        int dead_num = troop_list[0].m_dead_num;
        int max_gem_num = troop_list[0].m_gem_basic;
        float gem_require = 0f;
        for (int i = 0; i < need_troop_list.Count; i++) {
            Requirement require_icon = need_troop_list[i];
            Requirement icon_info = new Requirement();
            if (require_icon.m_type == (int)REQUIRE_TYPE.TYPE_GEM) {
                // The gem cost is kept as a float and is not rounded per troop. For example,
                // require 50, reduce_gem 0, gem_basic 2 and 4 dead gives 50/2*4 = 100.
                gem_require = require_icon.m_require/((require_icon.m_reduce_gem + 1f) * max_gem_num) * dead_num;
            }
            else {
                // Resource costs are rounded up for each troop. For example, require 100,
                // reduce_resource 0.25 and 3 dead gives 100/1.25*3 = 240.
                icon_info.m_require = Util.CeilToLong(require_icon.m_require/(require_icon.m_reduce_resource + 1f) * dead_num);
            }
            icon_info.m_id = require_icon.m_id;
            icon_info.m_own = require_icon.m_own;
            icon_info.m_icon_name = require_icon.m_icon_name;
            icon_info.m_type = require_icon.m_type;
            result.Add(icon_info);
        }
        for (int i = 0; i < result.Count; i++) {
            Requirement icon_info = result[i];
            // Adds troops 1 onward to the entries built from troop 0, using the same formulas.
            for (int j = 1; j < troop_list.Count; j++) {
                TroopDetail roop_troop_detail = troop_list[j];
                Requirement require_icon = roop_troop_detail.m_requirement[i];
                if (icon_info.m_type == (int)REQUIRE_TYPE.TYPE_GEM) {
                    gem_require += require_icon.m_require/((require_icon.m_reduce_gem+ 1f) * roop_troop_detail.m_gem_basic) * roop_troop_detail.m_dead_num;
                }
                else {
                    icon_info.m_require += Util.CeilToLong(require_icon.m_require/(require_icon.m_reduce_resource + 1f) * roop_troop_detail.m_dead_num);
                }
            }
            result[i] = icon_info;
        }
        // Only after every troop has been added is the gem total rounded up and written into the
        // first gem entry.
        for (int i = 0; i < result.Count; i++) {
            Requirement icon_info = result[i];
            if (icon_info.m_type == (int)REQUIRE_TYPE.TYPE_GEM) {
                icon_info.m_require = Util.CeilToLong(gem_require);
                result[i] = icon_info;
                break;
            }
        }
        return result;
    }

    static public bool HasDiedTroop() {
        return (GetWaitingReviveQueueList().Count > 0);
    }

    static public bool HasRevivingTroop() {
        return GetRevivingQueueCount() > 0;
    }

    /// <summary>
    /// Builds an "altar_dead_item_revive" request. Its parameters are positional: key0 is the day,
    /// key1 the troop list, key2 the time cost, key3 the gem cost and key4 the resource cost.
    /// </summary>
    static public MdNetParam RequestReviveTroop(long day_id,string troop_list,long time_cost,int gem_cost,string res_cost) {
        MdNetParam net_param = new MdNetParam(Const.s_server_url, "altar_dead_item_revive");
        net_param.AddParam("key0", day_id);
        net_param.AddParam("key1", troop_list);
        net_param.AddParam("key2", time_cost);
        net_param.AddParam("key3", gem_cost);
        net_param.AddParam("key4", res_cost);
        return net_param;
    }

    static public MdNetParam RequestDismissAltarTroop(long day_id, string troop_list) {
        MdNetParam net_param = new MdNetParam(Const.s_server_url, "altar_dead_item_delete");
        net_param.AddParam("key0", day_id);
        net_param.AddParam("key1", troop_list);
        return net_param;
    }

    /// <summary>
    /// Builds a cancel request for a reviving action, carrying the resource string and gem amount
    /// to be returned.
    /// </summary>
    static public MdNetParam RequestCancelRevivingTroop(long action_id,string res_return,int gem_return) {
        MdNetParam net_param = new MdNetParam(Const.s_server_url, "altar_dead_item_revive_cancel");
        net_param.AddParam("key0", action_id);
        net_param.AddParam("key1", res_return);
        net_param.AddParam("key2", gem_return);
        return net_param;
    }
}
