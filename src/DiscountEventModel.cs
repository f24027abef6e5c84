/*
 * Turns the discount event JSON held in UserData into DiscountEventDetail, DiscountEventPeriod and
 * DiscountItem objects, and builds the MdNetParam requests that list the items and buy one. Each
 * item in "item_info_list" is a positional array. ParseDiscountItem decodes that array and fills
 * in the owned count and display text. When the JSON is not valid, each getter returns a newly
 * constructed object or 0 without filling it, so callers get default values rather than null.
 */
using UnityEngine;
using System.Collections.Generic;

// 値下げ
public class DiscountEventModel
{
	public DiscountEventModel()
	{

	}

    public static DiscountEventDetail GetDiscountEventDetail()
    {
        DiscountEventDetail event_dt = new DiscountEventDetail();
        JSONObject json = UserData.GetDiscountItemsInfo();
        // Begin and end times are set only when the info JSON is valid. If "item_info_list" is not
        // valid, the item list is set but stays empty.
        if(JSONObject.IsValid(json))
        {
            event_dt.m_begin_time = json["begin_time"].l;
            event_dt.m_end_time = json["end_time"].l;

            List<DiscountItem> item_list = new List<DiscountItem>();
            if (JSONObject.IsValid(json["item_info_list"]))
            {
                for (int i=0; i<json["item_info_list"].list_count; ++i)
                {
                    // The loop index is passed as the item's index, and GetDiscountItemByIdx and
                    // the buy request use that same index.
                    DiscountItem item_dt = ParseDiscountItem(json["item_info_list"][i], i);
                    item_list.Add(item_dt);
                }
            }
            event_dt.m_item_list = item_list;
        }
        return event_dt;
    }

    public static DiscountEventPeriod GetDiscountEventPeriod()
    {
        DiscountEventPeriod event_dt = new DiscountEventPeriod();
        JSONObject json = UserData.GetDiscountEventActivity();
        if (JSONObject.IsValid(json))
        {
            // 開催期間
            if(1 < json.list_count)
            {
                event_dt.m_begin_time = json[0].l;
                event_dt.m_end_time = json[1].l;
            }
        }
        return event_dt;
    }
	
    public static List<DiscountItem> GetDiscountItemList()
    {
        List<DiscountItem> item_list = new List<DiscountItem>();
        return item_list;
    }

    private static DiscountItem ParseDiscountItem(JSONObject json, int idx)
    {
        DiscountItem discount_dt = new DiscountItem();
        if (JSONObject.IsValid(json))
        {
            discount_dt.m_idx = idx;
            // The slots hold, in order: reward type, id, amount, original price, sale price,
            // purchase limit and the amount already bought.
            discount_dt.m_type = json[0].n1;
            discount_dt.m_id = json[1].n1;
            discount_dt.m_num = json[2].n1;
            discount_dt.m_origin_price = json[3].l;
            discount_dt.m_sale_price = json[4].l;
            discount_dt.m_limit_buy_num = json[5].l;
            discount_dt.m_already_bought_num = json[6].l;
            discount_dt.m_remain_num = discount_dt.m_limit_buy_num - discount_dt.m_already_bought_num;
            // The remaining count is clamped at 0. For example, limit 3 with 1 bought gives 2. A
            // limit of -1 marks an item with no limit; -1 minus the amount bought is negative, so
            // such items also get 0 here.
            discount_dt.m_remain_num = discount_dt.m_remain_num > 0 ? discount_dt.m_remain_num : 0;
            discount_dt.m_has_limit = discount_dt.m_limit_buy_num == -1 ? false : true;

            // An owned count is looked up only for reward type 0. Other types get -1 and an error
            // log, but still get a name, description and icon from ParseReward below.
            if(discount_dt.m_type == 0)
            {
                discount_dt.m_self_own = ItemModel.GetItemOwn(discount_dt.m_id);
            }
            else
            {
                discount_dt.m_self_own = -1;
                UnityEngine.Debug.LogError("REWARD_TYPE is not ITEM!! CANNOT GET ITEM OWN");
            }
            Reward reward = DataUtil.ParseReward(discount_dt.m_type, discount_dt.m_id, discount_dt.m_num);
            discount_dt.m_name = reward.m_name;
            discount_dt.m_desc = reward.m_desc;
            discount_dt.m_icon_name = reward.m_icon_name;
        }

        return discount_dt;
    }

    public static DiscountItem GetDiscountItemByIdx(int idx)
    {
        DiscountItem item_dt = new DiscountItem();

        JSONObject json = UserData.GetDiscountItemsInfo();
        // An index at or past the list's end returns a newly constructed DiscountItem instead of a
        // parsed one.
        if (JSONObject.IsValid(json) && JSONObject.IsValid(json["item_info_list"]) && json["item_info_list"].list_count > idx)
        {
            item_dt = ParseDiscountItem(json["item_info_list"][idx], idx);
        }
        return item_dt;
    }

    // イベント終了時間
    public static long GetDiscountEventEndTime()
    {
        long end_time = 0;
        JSONObject json = UserData.GetDiscountItemsInfo();
        if (JSONObject.IsValid(json))
        {
            end_time = json["end_time"].l;
        }
        return end_time;
    }

    public static MdNetParam RequestDiscountEvent()
    {
        // This only builds the request parameters. The command "get_discount_item_list" carries no
        // extra keys.
        MdNetParam net_param = new MdNetParam(Const.s_server_url, "get_discount_item_list", 
            0, false, false, false);
        return net_param;
    }
    
    public static MdNetParam RequestBuyDiscountItem(int item_idx, long buy_num, long total_cost)
    {
        MdNetParam net_param = new MdNetParam(Const.s_server_url, "discount_item_buy",
            0, false, false, false);
        // The parameters go under keys key0, key1 and key2 in this order: item index, amount to
        // buy and total cost.
        net_param.AddParam("key0", item_idx);
        net_param.AddParam("key1", buy_num);
        net_param.AddParam("key2", total_cost);
        return net_param;
    }
}
