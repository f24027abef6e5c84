/*
 * Reads the player's resource state for display and for cost checks. Production, capacity and
 * upkeep come from the production block of the base user JSON, where a resource's entry holds
 * production at index 1, capacity at 2 and upkeep at 3. GetTotalResourceById instead projects the
 * stored amount from the city-list snapshot forward to the current game time. The list and detail
 * builders combine these with names, icons, any active item boost and linked item lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class ResourceModel
{
    public ResourceModel()
    {
    }
    public static ResourceListBrief GetResourceListBrief()
    {
        ResourceListBrief resource_list = new ResourceListBrief();
        resource_list.m_resource_list = new List<ResourceItemBrief>();
        JSONObject base_data = UserData.GetBaseJson();
        List<DocmBaseData.Resource> name_list = DocmData.GetResourceList();
        if (JSONObject.IsValid(base_data))
        {
            JSONObject resource = base_data["resource"];
            JSONObject production = base_data["production"];
            for (int i = 0, count = resource.list_count; i < count; i++)
            {
                JSONObject res = resource[i];
                // Resources are identified by position in the resource array, and their production
                // entry is keyed by that same index as a string.
                JSONObject data = production[i.ToString()];
                ResourceItemBrief info = new ResourceItemBrief();
                info.m_id = i;
                // A missing name leaves m_name unset.
                if (name_list.Count > i)
                {
                    info.m_name = name_list[i].name;
                }
                info.m_icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, info.m_id);
                info.m_production = data[1].l;
                info.m_own = GetTotalResourceById(info.m_id);
                info.m_upkeep = data[3].l;
                info.m_is_upkeep = info.m_id == 1;
                info.m_capacity = data[2].l;
                ActionDetail temp = GetResourceAction(info.m_id);
                // A boost counts only when the action is valid and its end is still ahead of the
                // game time.
                if (temp.m_action_id != ActionDetail.INVALID_ACTION_ID
                    && temp.m_time_end > TimerManager.GameTime())
                {
                    info.m_in_bonus = true;
                }
                else
                {
                    info.m_in_bonus = false;
                }
                if (info.m_in_bonus)
                {
                    info.m_bonus_begin_time = temp.m_time_begin;
                    info.m_bonus_end_time = temp.m_time_end;
                }
                //是否可用，开启
                info.m_is_unlock = IsResourceUnlock(info.m_id);
                resource_list.m_resource_list.Add(info);
               
            }
            // Puts food (id 0) last and orders the rest by id, so 0,1,2,3,4 becomes 1,2,3,4,0.
            resource_list.m_resource_list.Sort(delegate(ResourceItemBrief x, ResourceItemBrief y)
            {
                if (x.m_id == y.m_id)
                {
                    return 0;
                }
                if (x.m_id == 0)
                {
                    return 1;
                }
                else if (y.m_id == 0)
                {
                    return -1;
                }
                else
                {
                    return x.m_id.CompareTo(y.m_id);
                }
            });
        }
        return resource_list;
    }
    private static ActionDetail GetResourceAction(int resource_id)
    {
        ActionDetail action = new ActionDetail();
        action.m_action_id = ActionDetail.INVALID_ACTION_ID;

        // Resource ids 0 to 4 look up the item action of buffs 1 to 5; other ids keep the invalid
        // default action.
        switch (resource_id)
        {
            case 0: //食物工厂
                action = ActionModel.GetItemActionByBuffId(1);
                break;
            case 1: //电 城市发电站
                action= ActionModel.GetItemActionByBuffId(2);
                break;
            case 2: //水 供水站
                action = ActionModel.GetItemActionByBuffId(3);
                break;
            case 3: //铁 采矿场
                action = ActionModel.GetItemActionByBuffId(4);
                break;
            case 4: //硅
                action = ActionModel.GetItemActionByBuffId(5);
                break;
            default:
                break;
        }

        return action;
    }
    //根据资源id返回玩家对应本地的资源数值
    public static long GetTotalResourceById(int resource_id)
    {
        long num = 0;
        DataTable city_list_data = DataManager.GetTable("svr_city_list");
        if (city_list_data != null && resource_id >= 0)
        {
            
            //服务器上用户动态数据 @see api.ds.xml
            JSONObject troops_data = city_list_data.m_data;
            long city_logic_time = troops_data[0]["base"][3].l;//服务器时间
            // Elapsed time since the snapshot is floored to a multiple of 10, e.g. 127 becomes
            // 120, and clamped at 0 if the snapshot is ahead.
            float d_time = (int)((TimerManager.GameTime() - city_logic_time) / 10) * 10.0f;
           
            d_time = d_time <= 0 ? 0 : d_time;
            //当前资源数量
            if (troops_data[0].HasField("resource") && troops_data[0]["resource"].list_count > resource_id)
            {
                num += troops_data[0]["resource"][resource_id].l;
            }
            //相对于该资源的产出率
            JSONObject production_data = troops_data[0]["production"];
            // Rates are per 3600 units of game time, so a rate of 3600 over 120 elapsed yields
            // 120, truncated.
            long produce_num = (long)(production_data[resource_id][1].n * d_time/3600.0d);
            long upkeep_num = (long)(production_data[resource_id][3].n * d_time/3600.0d);
            long max_num = production_data[resource_id][2].l;
            // If the net result would reach capacity, the stored amount is capped at capacity,
            // unless it already exceeds it.
            if ((num + produce_num - upkeep_num) < max_num)
            {
                num += (produce_num - upkeep_num);
            }
            else if (num < max_num)
            {
                num = max_num;
            }
            
        }
        
        // A negative total, as when upkeep exceeds stock, is reported as 0; a missing table also
        // gives 0.
        if (num < 0)
        {
            num = 0;
        }

        return num;
    }
    //资源不足，比较数量
    //资源的id resource_id 和 资源的数量resource_num
    public static bool ResourceNeedById(int resource_id, long resource_num)
    {
        long total = GetTotalResourceById(resource_id);
        // An equal amount counts as enough, e.g. 500 owned against 500 needed is true.
        if (total >= resource_num)
        {
            return true;
        }
        return false;
    }
    public static ResourceTypeDetail GetResourceTypeDetail(int resource_id)
    {
        ResourceTypeDetail detail = new ResourceTypeDetail();
        detail.m_item_list = new List<Item>();
        JSONObject base_data = UserData.GetBaseJson();
        List<DocmBaseData.Resource> name_list = DocmData.GetResourceList();
        if (JSONObject.IsValid(base_data))
        {
            detail.m_brief.m_id = resource_id;
            if (name_list.Count > detail.m_brief.m_id)
            {
                detail.m_brief.m_name = name_list[detail.m_brief.m_id].name;
            }
            detail.m_brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, detail.m_brief.m_id);
            detail.m_brief.m_production = GetTotalProduction(detail.m_brief.m_id);
            detail.m_brief.m_own = GetTotalResourceById(detail.m_brief.m_id);
            detail.m_brief.m_upkeep = GetTotalUpkeep(detail.m_brief.m_id);
            detail.m_brief.m_is_upkeep = detail.m_brief.m_id == 1;
            detail.m_brief.m_capacity = GetTotalCapacity(detail.m_brief.m_id);
            ActionDetail temp = GetResourceAction(resource_id);
            if (temp.m_action_id != ActionDetail.INVALID_ACTION_ID
                && temp.m_time_end > TimerManager.GameTime())
            {
                detail.m_brief.m_in_bonus = true;
            }
            else
            {
                detail.m_brief.m_in_bonus = false;
            }
            if (detail.m_brief.m_in_bonus)
            {
                detail.m_brief.m_bonus_begin_time = temp.m_time_begin;
                detail.m_brief.m_bonus_end_time = temp.m_time_end;
            }
            detail.m_brief.m_is_unlock = IsResourceUnlock(detail.m_brief.m_id);

            // Function types 10009 to 10013 select the item list for resources 0 to 4; other ids
            // leave m_item_list empty.
            int func_type = -1;
            int brief_func_type = -1;
            switch (resource_id)
            {
                case 0: //食物
                    func_type = 10009;
                    break;
                case 1: //电 城市发电站
                    func_type = 10010;
                    break;
                case 2: //水 供水站
                    func_type = 10011;
                    break;
                case 3: //铁 采矿场
                    func_type = 10012;
                    break;
                case 4: //硅
                    func_type = 10013;
                    break;
                default:
                    break;
            }
            if (func_type >= 0)
            {
                detail.m_item_list = ItemModel.GetItemsByFunction(func_type, true, false, false);
            }
        }
        return detail;
    }
    //对应资源的总产量
    public static long GetTotalProduction(int resource_id)
    {
        long num = 0;
        JSONObject base_data = UserData.GetBaseJson();
        if (JSONObject.IsValid(base_data))
        {
            // Index 1 of the resource's production entry; invalid base data gives 0.
            num += base_data["production"][resource_id.ToString()][1].l;
        }
        return num;
    }
    //对应资源总容量
    public static long GetTotalCapacity(int resource_id)
    {
        long num = 0;
        JSONObject base_data = UserData.GetBaseJson();
        if (JSONObject.IsValid(base_data))
        {
            // Index 2 of the resource's production entry; invalid base data gives 0.
            num += base_data["production"][resource_id.ToString()][2].l;
        }
        return num;
    }
    public static long GetTotalUpkeep(int resource_id)
    {
        long num = 0;
        JSONObject base_data = UserData.GetBaseJson();
        if (JSONObject.IsValid(base_data))
        {
            // Index 3 of the resource's production entry; invalid base data gives 0.
            num += base_data["production"][resource_id.ToString()][3].l;
        }
        return num;
    }
    public static bool IsResourceUnlock(int resource_id)
    {
        // Returns true for every id.
        return true;
    }
    public static List<int> GetUnlockResouceIdList()
    {
        List<int> uids = new List<int>();
        for (int i = 0; i <= 4; i++)
        {
            if (IsResourceUnlock(i))
            {
                uids.Add(i);
            }
        }
        // Orders by descending ResourceType weight, so ids 0 to 4 come out as 1,2,3,4,0.
        uids.Sort(delegate(int x, int y)
        {
            return ResourceType(y).CompareTo(ResourceType(x));
        });
        return uids;
    }
    public static int ResourceType(int resource_id)
    {
        // Weights run from 100 down to 60 for ids 1,2,3,4,0; any other id weighs 0.
        int intype = 0;
        switch (resource_id)
        {
            case 1: //电
                intype += 100;
                break;
            case 2: //水
                intype += 90;
                break;
            case 3: //铁
                intype += 80;
                break;
            case 4: //硅
                intype += 70;
                break;
            case 0: //食物
                intype += 60;
                break;
        }
        return intype;
    }
}
