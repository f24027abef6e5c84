/*
 * Assembles the data a speed-up panel shows for a running action: a SpeedUpBase with timing, gem
 * cost and speed-up type, plus the list of speed-up items to offer. GetSpeedUp first calls
 * GetSpeedUpBase and fills in the remaining time. It then picks items with GetMarchItem for the
 * action types in its march case list, or with GetNormalItem for all other types. The static
 * m_save_item_list carries item ids between calls: a refreshing call clears it and records the
 * normal items it shows, and a later non-refreshing call keeps those items listed even when their
 * stock or the remaining time would now hide them. Helpers read an item's speed-up reward and
 * convert speed-up time into loyalty points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpeedUpModel : MonoBehaviour
{
    /// <summary>
    /// Ids of the normal items shown by the last refreshing GetSpeedUp call. The list is emptied at
    /// the start of each refreshing call, so GetNormalItem's saved-id checks have no effect during
    /// that call.
    /// </summary>
    public static List<int> m_save_item_list; 
    public SpeedUpModel()
    {
    }

    public static SpeedUp GetSpeedUp(long action_id, int action_type = -1, long left_time = 0, bool refresh_item_list = true)
    {
        if (refresh_item_list)
        {
            m_save_item_list = new List<int>();
        }

        SpeedUp cur_speedUp = new SpeedUp();
        cur_speedUp.m_speedup_base = GetSpeedUpBase(action_id, action_type);

        // A left_time of 0 means the caller did not supply one, so it is recomputed as end time
        // minus current game time; for example, end 10500 and now 10000 give 500.
        if (left_time == 0)
        {
            left_time = cur_speedUp.m_speedup_base.m_end_time - TimerManager.GameTime();
        }

        cur_speedUp.m_speedup_base.m_raw_left_time = left_time;

        // Types in this list get GetMarchItem's item list and never record saved ids; every other
        // type goes through GetNormalItem.
        switch (cur_speedUp.m_speedup_base.m_action_type)
        {
            case 8:
            case 9:
            case 10:
            case 12:
            case 13:
            case 17:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 35:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 51:
            case 52:
            case 53:
            case 54:
            case 57:
            case 58:
            case 65:
            case 66:
            case 68:
            case 69:
            case 70:
            case 71:
            case 74:
            case 75:
            case 76:
            case 77:
            case 79:
            case 80:
            case 81:
            case 82:
            case 85:
            case 86:
            case 87:
            case 88:
            case 89:
                GetMarchItem(ref cur_speedUp);
                break;
            default:
                GetNormalItem(ref cur_speedUp, cur_speedUp.m_speedup_base.m_action_type);

                // Saving after GetNormalItem has run means the ids come from this call's filtered
                // list, including the free entry with id -1 when it was inserted.
                if (refresh_item_list)
                {
                    for (int i = 0; i < cur_speedUp.m_item_list.Count; ++i)
                    {
                        m_save_item_list.Add(cur_speedUp.m_item_list[i].m_id);
                    }
                }

                break;
        }

        return cur_speedUp;
    }

    /// <summary>
    /// Keeps items of function 10003 that are flagged to show or that the player owns, in the order
    /// ItemModel returns them.
    /// </summary>
    public static void GetMarchItem(ref SpeedUp cur_speedUp)
    {
        List<Item> item_list = ItemModel.GetItemsByFunction(new List<int>() { 10003 });
        cur_speedUp.m_item_list = new List<Item>();

        cur_speedUp.m_item_list = new List<Item>();
        for (int i = 0, count = item_list.Count; i < count; ++i)
        {
            Item item = item_list[i];
            if (item.m_is_show || item.m_own > 0)
            {
                cur_speedUp.m_item_list.Add(item);
            }
        }
    }

    /// <summary>
    /// 获取vip加速 任务加速 按钮需要的 加速item
    /// </summary>
    public static List<Item> GetVipQuestSpeedUpItem()
    {
        List<Item> item_list = ItemModel.GetItemsByFunction(new List<int>() { 10001, 10002});
        List<Item> target_list = new List<Item>();
        for (int i = 0; i < item_list.Count; ++i)
        {
            // Same visibility rule as GetMarchItem: the show flag or a positive stock.
            if (item_list[i].m_is_show || item_list[i].m_own > 0)
            {
                target_list.Add(item_list[i]);
            }
        }

        return target_list;
    }

    public static void GetNormalItem(ref SpeedUp cur_speedUp, int type)
    {
        // Functions 10001 and 10002 are offered for every normal action. The switch adds one more
        // function id for certain action types; other types get only the two.
        List<int> id_list = new List<int>(); //获取不同的道具

        id_list.Add(10001);
        id_list.Add(10002);

        switch (type)
        {
            case ActionDetail.ACTION_PRODUCE_DRAGON:
            case ActionDetail.ACTION_FORGE_ACCESSORY:
                id_list.Add(10047);
                break;
            case ActionDetail.ACTION_PRODUCE_ARMY:
                id_list.Add(10048);
                break; 
            case ActionDetail.ACTION_PRODUCE_MATERIAL:
                id_list.Add(10049);
                break;
            case ActionDetail.ACTION_BUILD:
            case ActionDetail.ACTION_DESTORY:
                id_list.Add(10062);
                break;
            case ActionDetail.ACTION_RESEARCH:
                id_list.Add(10062);
                break;
        }


        List<Item> item_list = ItemModel.GetItemsByFunction(id_list);

        //升级加速道具必须大于剩余时间对应的那个才显示
        cur_speedUp.m_item_list = new List<Item>();
        long left_time = cur_speedUp.m_speedup_base.m_raw_left_time;

        Item last_item = new Item(); //防止出现大于剩余时间的道具都没数量，还需要添加大于剩余时间且最小的那个
        int min_speedup = int.MaxValue;
        // Example with left_time 3000 and item rewards of 60, 3600 and 28800. The 60 item is
        // listed when shown or owned. The 3600 and 28800 items are listed only when owned or
        // saved, but the 3600 item, as the smallest shown item at or above left_time, is added
        // afterwards even with zero stock.
        for (int i = 0, count = item_list.Count; i < count; ++i)
        {
            Item item = item_list[i];
            // The time comes from the item's first reward of type 19; an item without such a
            // reward gets a default-constructed Reward.
            Reward reward = GetSpeedUpTimeFromItem(item, 19);

            if (reward.m_num < left_time)
            {
                // Items saved by an earlier refreshing call stay listed regardless of stock.
                if (m_save_item_list.Count > 0 && m_save_item_list.Contains(item.m_id))
                {
                    cur_speedUp.m_item_list.Add(item);
                }
                else if (item.m_is_show || item.m_own > 0)
                {
                    cur_speedUp.m_item_list.Add(item);
                }
            }
            else
            {
                if (m_save_item_list.Count > 0 && m_save_item_list.Contains(item.m_id))
                {
                    cur_speedUp.m_item_list.Add(item);
                }
                else if (item.m_own > 0)
                {
                    cur_speedUp.m_item_list.Add(item);
                }

                // Only items with m_is_show compete for the smallest-sufficient slot, so the
                // fallback below never adds an unshown item.
                if (min_speedup > reward.m_num && item.m_is_show)
                {
                    min_speedup = (int)reward.m_num;
                    last_item = item_list[i];
                }
            }

        }

        // If min_speedup is still int.MaxValue, no shown item reached left_time and nothing is
        // added. The Contains check prevents listing the chosen item twice when it is already
        // owned or saved.
        if (min_speedup != int.MaxValue && !cur_speedUp.m_item_list.Contains(last_item))
        {
            cur_speedUp.m_item_list.Add(last_item);
        }

        // Sorting happens before the free entry is inserted, so the free entry stays first.
        cur_speedUp.m_item_list.Sort((x, y) => x.m_display_order.CompareTo(y.m_display_order));

        if (ActionModel.ActionCanFreeSpeedUp(cur_speedUp.m_speedup_base.m_action_type))
        {
            // The -1 id, stock and category mark this as the free speed-up entry rather than an
            // inventory item.
            Item item = new Item();
            item.m_id = -1;
            item.m_own = -1;
            item.m_speedup_category = -1;
            item.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 92);
            item.m_name = DocmData.GetLabel(48007);
            item.m_desc = DocmData.GetLabel(48013);

            // 前端控制功能，行军加速类不显示免费加速
            cur_speedUp.m_item_list.Insert(0, item);
        }

    }

    /// <summary>
    /// If ActionModel does not know the action id, action_type chooses which rally, throne, capital
    /// or alliance-building lookup to try; with no matching type, the invalid detail is used as it
    /// is. Gem cost is computed only when CanSpeedUp allows the status; otherwise m_cost_gem and
    /// m_speedup_type keep their defaults.
    /// </summary>
    public static SpeedUpBase GetSpeedUpBase(long action_id, int action_type = -1)
    {
        ActionDetail action_temp = ActionModel.GetActionDetail(action_id);
        if (action_temp.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            if (action_type == ActionDetail.ACTION_RALLY_REINFORCE || action_type == ActionDetail.ACTION_RALLY_WAIT)
            {
                action_temp = RallyWarModel.GetRallyReinforceAction(action_id);
            }
            else if (action_type == 41 || action_type == 53)
            {
                action_temp = ManorModel.GetThroneReinforceAction(action_id, ENCAMP_TYPE.THRONE);
            }
            else if (action_type == 42 || action_type == 54)
            {
                action_temp = ManorModel.GetThroneAssignAction(action_id, ENCAMP_TYPE.THRONE);
            }
            else if (action_type == ActionDetail.ACTION_IRON_THRONE_REINFORCE)
            {
                action_temp = ManorModel.GetCapitalOrIronThroneReinforceAction(action_id);
            }
            else if (action_type == ActionDetail.ACTION_IRON_THRONE_ASSIGN)
            {
                action_temp = ManorModel.GetThroneAssignAction(action_id, ENCAMP_TYPE.IRON_THRONE);
            }
            else if (action_type == ActionDetail.ACTION_CAPITAL_REINFORCE)
            {
                action_temp = ManorModel.GetCapitalOrIronThroneReinforceAction(action_id);
            }
            else if (action_type == ActionDetail.ACTION_REINFORCE_ALLIANCE_BUILDING || action_type == ActionDetail.ACTION_REINFORCE_FORTRESS)
            {
                action_temp = AllianceBuildingModel.GetAllianceBuildingReinforceAction(action_id);
            }
            else if (action_type == ActionDetail.ACTION_ALLIANCE_BUILDING_ASSIGN || action_type == ActionDetail.ACTION_FORTRESS_ASSIGN)
            {
                action_temp = AllianceBuildingModel.GetAllianceBuildingAssignAction(action_id);
            }
            else if (action_type == ActionDetail.ACTION_CAPITAL_ASSIGN)
            {
                action_temp = ManorModel.GetThroneAssignAction(action_id, ENCAMP_TYPE.CAPITAL);
            }
            
        }

        SpeedUpBase speed_up_base = new SpeedUpBase();
        speed_up_base.m_action_id = action_temp.m_action_id;
        speed_up_base.m_own_gem = UserData.GetGems();
        speed_up_base.m_begin_time = action_temp.m_time_begin;
        speed_up_base.m_end_time = action_temp.m_time_end;
        speed_up_base.m_cost_time = action_temp.m_time_cost;
        speed_up_base.m_action_type = action_temp.m_action_type;
        speed_up_base.m_action_status = action_temp.m_action_status;
        speed_up_base.m_free_time = DataUtil.GetFreeInstantTime();

        if (CanSpeedUp(speed_up_base.m_action_status))
        {
            if (ActionModel.ActionCanFreeSpeedUp(action_temp.m_action_type))
            {
                // For actions with free speed-up, the free window is subtracted first. For
                // example, 200 s left and 300 s of free time give -100, so the type becomes FREE
                // and the cost is that of 1 second; 500 s left gives 200 s charged as GEM.
                long gem_time = speed_up_base.m_end_time - TimerManager.GameTime() - speed_up_base.m_free_time;
                
                if (gem_time <= 0)
                {
                    gem_time = 1;
                    speed_up_base.m_cost_gem = DataUtil.TimeToGem(gem_time);
                    speed_up_base.m_speedup_type = Const.SPEEDUP_TYPE.FREE;
                }
                else
                {
                    speed_up_base.m_cost_gem = DataUtil.TimeToGem(gem_time);
                    speed_up_base.m_speedup_type = Const.SPEEDUP_TYPE.GEM;
                }
            }
            else
            {
                // Other actions pay gems for the full remaining time.
                long gem_time = speed_up_base.m_end_time - TimerManager.GameTime();
                speed_up_base.m_cost_gem = DataUtil.TimeToGem(gem_time);
                speed_up_base.m_speedup_type = Const.SPEEDUP_TYPE.GEM;
            }

        }

        return speed_up_base;
    }

    /// <summary>
    /// Statuses in this list block speed-up; any status not listed allows it.
    /// </summary>
    public static bool CanSpeedUp(int action_march_status)
    {
        bool result = true;

        switch(action_march_status)
        {
            case 1:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 13:
            case 14:
            case 100:
                result = false;
                break;
        }

        return result;
    }

    public static bool CanInstantSpeedUp(int gem)
    {
        return true;
    }

    /// <summary>
    /// Returns the first reward whose type matches, scanning in list order, or a new Reward when
    /// none matches.
    /// </summary>
    public static Reward GetSpeedUpTimeFromItem(Item item, int reward_type)
    {
        for (int i = 0, count = item.m_reward_list.Count; i < count; ++i)
        {
            Reward reward_temp = item.m_reward_list[i];
            if (reward_temp.m_type == (int)reward_type)
            {
                return reward_temp;
            }
        }
        return new Reward();
    }

    /// <summary>
    /// Sorts ascending by m_speedup_category and, within one category, descending by
    /// m_display_order.
    /// </summary>
    public static void ReverseSpeedUpItemList(ref SpeedUp speed_up)
    {
        speed_up.m_item_list.Sort((x, y) =>
        {
            if(x.m_speedup_category == y.m_speedup_category)
            {
                return y.m_display_order.CompareTo(x.m_display_order);
            }
            else
            {
                return x.m_speedup_category.CompareTo(y.m_speedup_category);
            }
           
        });
    }

    /// <summary>
    /// Only the first reward is examined, so an item whose first reward is not type 19 earns 0
    /// points even if a later reward is type 19.
    /// </summary>
    public static long GetLoyaltyPointBySpeedupItem(Item item)
    {
        long point = 0;
        if (item.m_reward_list.Count > 0)
        {
            Reward reward = item.m_reward_list[0];
            if (reward.m_type == 19)
            {
                long time = reward.m_num;
                point = GetLoyaltyPointBySpeedupTime(time);
            }
        }

        return point;
    }

    public static long GetLoyaltyPointBySpeedupTime(long time)
    {
        long point = 0;
        // Integer division truncates before scaling: with a factor of 3600, 7200 s gives 2000
        // points and 5000 s gives 1000. A factor of 0 or below yields 0 instead of dividing by
        // zero.
        int unit_point = GameData.GetBasicFactor(195);
        if ( unit_point > 0 )
        {
            point = time / unit_point * 1000;
        }

        return point;
    }
}
