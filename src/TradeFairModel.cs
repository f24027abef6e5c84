/*
 * Turns the market data cached in UserData as JSON into Goods objects, reads the player's own
 * trade counters and timestamps, checks the entry requirement, builds series filter lists and
 * builds MdNetParam objects for the market server calls. GetGoodsList rebuilds the whole list from
 * JSON on every call, and GetGoodsById scans that fresh list. ParseGoods reads each trade entry as
 * a positional array. It then maps the server reward type to a matter type and a category through
 * the conversion tables at the end. The Request methods only fill and return a parameter object
 * and do not send it.
 */
using System;
using System.Collections.Generic;
using static GameBaseData;
using static DocmBaseData;

public class TradeFairModel
{
    //商品列表
    static public List<Goods> GetGoodsList(int own_type)
    {
        List<Goods> goods_list = new List<Goods>();
        // Starts as a new object so that an own_type matching neither branch still reaches the
        // validity check below with a non-null value.
        JSONObject public_goods = new JSONObject();
        //公开
        if (own_type == (int)TradeDefine.eGoodsOwnType.DG_UserGoodsType_Public)
        {
            public_goods = UserData.GetPublicGoods();
        }
        //个人的
        else if (own_type == (int)TradeDefine.eGoodsOwnType.DG_UserGoodsType_Own)
        {
            public_goods = UserData.GetMyGoods();
        }
        // Both the response and its "trade_list" must pass IsValid, otherwise the method returns
        // an empty list.
        if (JSONObject.IsValid(public_goods) && JSONObject.IsValid(public_goods["trade_list"]))
        {
            JSONObject trade_list = public_goods["trade_list"];
            for(int i = 0; i<trade_list.list_count; i++)
            {
                // An entry that fails IsValid still produces a Goods with m_status -1 and is
                // added, so the list keeps one item per trade_list entry.
                Goods io_tmp_goods = ParseGoods(trade_list[i]);
                goods_list.Add(io_tmp_goods);
            }
        }
        return goods_list;
    }
    //根据商品ID 找到商品
    static public Goods GetGoodsById(long trade_id, int own_type)
    {
        // If no entry matches, this placeholder with m_status -1 is returned, which is how a miss
        // is signalled.
        Goods goods = new Goods();
        goods.m_status = -1;    //设置成无效值
        List<Goods> goods_list = GetGoodsList(own_type);
        // The loop does not stop at the first match, so if a trade id appears twice the later
        // entry wins.
        for(int i=0; i<goods_list.Count; i++)
        {
            if(goods_list[i].m_trade_id == trade_id)
            {
                goods = goods_list[i];
            }
        }
        return goods;
    }
    //解析商品信息
    static Goods ParseGoods(JSONObject user_data)
    {
        var goods = new Goods();
        goods.m_status = -1;    //设置成无效值
        if (JSONObject.IsValid(user_data))
        {
            // Fields are read by position: 0 to 9 hold the trade and listing data, 10 to 14 the
            // buyer and 15 to 19 the owner; indices 13 and 18 are not read.
            goods.m_trade_id = user_data[0].l;
            goods.m_reward_type = user_data[1].n1;
            goods.m_reward_id = user_data[2].n1;
            goods.m_num = user_data[3].n1;
            goods.m_status = user_data[4].n1;
            goods.m_currency_type = user_data[5].n1;
            goods.m_unit_price = user_data[6].l;
            goods.m_expired_time = user_data[7].l;
            goods.m_market_type = user_data[8].n1;
            goods.m_market_sid = user_data[9].n1;
            //购买者信息
            goods.m_buyer_uid = user_data[10].n1;
            goods.m_buyer_name = user_data[11].str;
            goods.m_buyer_ksid = user_data[12].n1;
            goods.m_buyer_al_nick = user_data[14].str;
            //所有者信息
            goods.m_owner_uid = user_data[15].n1;
            goods.m_owner_name = user_data[16].str;
            goods.m_owner_ksid = user_data[17].n1;
            goods.m_owner_al_nick = user_data[19].str;
            //根据奖励的类型，判断商品是什么类型，即时间的里的m_reward_type和m_matter_type对应关系不一样
            goods.m_matter = MatterModel.GetMatterById(RewardTypeToMatterType(goods.m_reward_type), goods.m_reward_id);
            // The matter's count is replaced with the listed quantity, so it reflects this listing
            // rather than the base item.
            goods.m_matter.m_num = goods.m_num;
            // Multiplied as long because m_unit_price is long; for example 3 items at 150 each
            // give 450.
            goods.m_total_price = goods.m_num * goods.m_unit_price;
            // Unknown reward types give category -1.
            goods.m_goods_category = RewardTypeToCategoryType(goods.m_reward_type);
        }
        return goods;
    }
    //总的公开的商品
    static public int GetTotalPublicGoodsNum()
    {
        int total_num = 0;
        JSONObject public_goods = UserData.GetPublicGoods();
        if(JSONObject.IsValid(public_goods) && JSONObject.IsValid(public_goods["total_num"]))
        {
            // Read from its own "total_num" field rather than counted from trade_list, and 0 when
            // the field is absent.
            total_num = public_goods["total_num"].n1;
        }
        return total_num;
    }
    //我在集市里状态
    static public int GetMyTradeNum()
    {
        int my_num = 0;
        JSONObject my_trade_info = UserData.GetMyTradeStatus();
        if(JSONObject.IsValid(my_trade_info) && JSONObject.IsValid(my_trade_info["trade_num"]))
        {
            // Falls back to 0 when the status or its "trade_num" field is missing.
            my_num = my_trade_info["trade_num"].n1;
        }
        return my_num;
    }
    static public bool IsMyTradeUpdated()
    {
        long last_update_time = 0;
        long last_visit_time = 0;
        JSONObject my_trade_info = UserData.GetMyTradeStatus();
        // Both timestamps must be valid; if either is missing both stay 0 and the result is false.
        if (JSONObject.IsValid(my_trade_info) && JSONObject.IsValid(my_trade_info["last_update_time"]) && JSONObject.IsValid(my_trade_info["last_visit_time"]))
        {
            last_update_time = my_trade_info["last_update_time"].l;
            last_visit_time = my_trade_info["last_visit_time"].l;
        }
        // Strictly greater: update 1000 and visit 900 give true, while equal times give false.
        return last_update_time > last_visit_time;
    }
    //可以进入集市判断
    static public bool CanEnterTradeFair()
    {
        bool can_enter = false;
        TradingPit trading_pit = new GameBaseData.TradingPit();
        // When the trading pit row cannot be read, entry is refused and an error is logged.
        if (GameData.TryGetTradingPit(ref trading_pit))
        {
            // Only the m_meeted flag of the parsed requirement decides entry; the second argument
            // is passed as 0f.
            Requirement req_data = DataUtil.ParseRequire(trading_pit.req, 0f);
            can_enter = req_data.m_meeted;
        }
        else
        {
            UnityEngine.Debug.LogError("game_trading_pit loading error");
        }
        return can_enter;
    }
    static public List<FilterItem> GetSeriesFilterItemList(int goods_category)
    {
        List<FilterItem> filter_item_list = new List<FilterItem>();
        // A null dictionary skips straight to sorting, so the result then holds only the "other"
        // item.
        Dictionary<int, EquipData.ScrollTheme> scroll_theme_dict = EquipData.GetScrollThemeDict();
        if(scroll_theme_dict != null)
        {
            //遍历字典
            foreach (var pair in scroll_theme_dict)
            {
                bool add = false;
                //装备
                if (goods_category == (int)TradeDefine.eGoodsCategoryType.DG_GoodsCategory_Equip)
                {
                    // Themes with a4 equal to 2 go to the crystal filter and all others to the
                    // equipment filter; any other category adds no themes.
                    if (pair.Value.a4 != 2)
                    {
                        add = true;
                    }
                }
                else if (goods_category == (int)TradeDefine.eGoodsCategoryType.DG_GoodsCategory_Crystal)
                {
                    if (pair.Value.a4 == 2)
                    {
                        add = true;
                    }
                }
                if (add == true)
                {
                    FilterItem tmp_filter_item = new FilterItem();
                    tmp_filter_item.m_id = pair.Key;
                    EquipmentSubSeries series = new EquipmentSubSeries();
                    // The dictionary key is used as the sub-series id, and a missing series gets a
                    // readable placeholder name instead of failing.
                    if (DocmData.TryEquipmentSubSeriesById(tmp_filter_item.m_id, ref series))
                    {
                        tmp_filter_item.m_name = series.name;
                    }
                    else
                    {
                        tmp_filter_item.m_name = "Series name : " + tmp_filter_item.m_id + " not exist";
                    }
                    // a2 becomes the sort key, and every item starts selected.
                    tmp_filter_item.m_order = pair.Value.a2;
                    tmp_filter_item.m_selected = true;
                    filter_item_list.Add(tmp_filter_item);
                }
            }
        }
        //根据order来排个序，order越小。排序越靠前
        filter_item_list.Sort((FilterItem x, FilterItem y) => { return x.m_order.CompareTo(y.m_order); });
        //将其他放置在最后
        FilterItem other_item = new FilterItem();
        // Appended after sorting so it always stays last, with id -1 marking it apart from real
        // series ids.
        other_item.m_id = -1;
        other_item.m_name = DocmData.GetLabel(25080);    //其他
        other_item.m_selected = true;
        filter_item_list.Add(other_item);
        return filter_item_list;
    }
    #region 增加的套路增加需要增加的地方
    //市场上架数据请求
    static public MdNetParam RequestGoodsPutOn(int market_type, int reward_type, int reward_id, int num, int currency_type, long unit_price)
    {
        // Arguments go out as key0 to key5 by position, so the server reads them by order and
        // swapping two calls would swap their meaning.
        MdNetParam param = new MdNetParam(Const.s_server_url, "market_put_on_goods", 0, false, false, false, false, false);
        param.AddParam("key0", market_type); //市场集市
        param.AddParam("key1", reward_type);   //type
        param.AddParam("key2", reward_id);   //id
        param.AddParam("key3", num);   //number
        param.AddParam("key4", currency_type);   //currency_type
        param.AddParam("key5", unit_price);  //unit_price
        return param;
    }
    //市场下架数据请求
    static public MdNetParam RequestGoodsPutOff(long trade_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "market_put_off_goods", 0, false, false, false, false, false);
        // The trade id is the only argument, sent as key0.
        param.AddParam("key0", trade_id);
        return param;
    }
    //收回超时商品
    static public MdNetParam RequestGoodsRecycle(long trade_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "market_reclaim_overdue_goods", 0, false, false, false, false, false);
        // Same shape as the put-off request, differing only in the server method name.
        param.AddParam("key0", trade_id);
        return param;
    }
    //市场收获请求
    static public MdNetParam RequestGoodsProfitGain(long trade_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "market_reclaim_gain", 0, false, false, false, false, false);
        // Also carries only the trade id as key0.
        param.AddParam("key0", trade_id);
        return param;
    }
    //市场购买的请求
    static public MdNetParam RequestGoodsBuy(int market_type, int goods_category, int filter_type, int filter_key, long trade_id, int page = 1)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "market_buy", 0, false, false, false, false, false);
        param.AddParam("key0", market_type); //int	市场类型，目前只能传2(2表示集市交易)
        param.AddParam("key1", goods_category);  //int	暂时传0(0:默认,1:装备,2:精晶,3:宠物,4:声优)
        param.AddParam("key2", filter_type); //int	0:表示品牌,1:表示系列
        param.AddParam("key3", filter_key);   //int	与key2 对应对应参数
        param.AddParam("key4", trade_id);   //long	交易的ID
        // A page of 0 or below is raised to 1, and each page asks for 100 entries.
        param.m_cur_page = page > 0 ? page : 1;
        param.m_per_page = 100;
        return param;
    }
    //市场公开物品查询
    static public MdNetParam RequestPublicGoodsList(int market_type, int goods_category, int filter_type, int filter_key, int page = 1)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "market_query_goods", 0, false, false, false, false, false);
        param.AddParam("key0", market_type); //int	市场类型，目前只能传2(2表示集市交易)
        param.AddParam("key1", goods_category);  //int	暂时传0(0:默认,1:装备,2:精晶,3:宠物,4:声优)
        param.AddParam("key2", filter_type); //int	0:表示品牌,1:表示系列
        param.AddParam("key3", filter_key);   //int	与key2 对应对应参数
        // Same paging rule as the buy request: pages below 1 become 1, with 100 entries per page.
        param.m_cur_page = page > 0 ? page : 1;
        param.m_per_page = 100;
        return param;
    }
    //市场查询个人物品请求
    static public MdNetParam RequestMyGoodsList()
    {
        // Takes no arguments, so the server identifies the player's own goods without any listed
        // keys.
        MdNetParam param = new MdNetParam(Const.s_server_url, "get_self_market_info", 0, false, false, false, false, false);
        return param;
    }
    #endregion
    #region 转换表
    //游戏中的 matter_type 语服务器上的type 类型转换
    static int RewardTypeToMatterType(int reward_type)
    {
        // Maps reward codes 25, 32, 33 and 24 to matter types 0 to 3 in that order; any other code
        // gives -1.
        int matter_type = -1;
        if (reward_type == 25)
        {
            matter_type = 0;
        }
        else if (reward_type == 32)
        {
            matter_type = 1;
        }
        else if (reward_type == 33)
        {
            matter_type = 2;
        }
        else if (reward_type == 24)
        {
            matter_type = 3;
        }
        return matter_type;
    }
    //服务器类型转换成分类类型
    static int RewardTypeToCategoryType(int reward_type)
    {
        // Uses the same four reward codes as RewardTypeToMatterType, giving the equipment,
        // crystal, pet and Miyus categories; any other code gives -1.
        int category_type = -1;
        if (reward_type == 25)
        {
            category_type = (int)TradeDefine.eGoodsCategoryType.DG_GoodsCategory_Equip;
        }
        else if (reward_type == 32)
        {
            category_type = (int)TradeDefine.eGoodsCategoryType.DG_GoodsCategory_Crystal;
        }
        else if (reward_type == 33)
        {
            category_type = (int)TradeDefine.eGoodsCategoryType.DG_GoodsCategory_Pet;
        }
        else if (reward_type == 24)
        {
            category_type = (int)TradeDefine.eGoodsCategoryType.DG_GoodsCategory_Miyus;
        }
        return category_type;
    }
    //游戏tpye type转换reward_type
    static public int MatterTypeToRewardType(int matter_type)
    {
        // Unlike the other tables, an unknown matter type gives 100 instead of -1.
        int reward_type = 100;
        if (matter_type == (int)MatterData.TYPE.EQUIP)
        {
            reward_type = (int)DataType.REWARD_EQUIP;
        }
        else if (matter_type == (int)MatterData.TYPE.CRYSTAL)
        {
            reward_type = (int)DataType.REWARD_CRYSTAL;
        }
        else if (matter_type == (int)MatterData.TYPE.ARTICLE)
        {
            reward_type = (int)DataType.REWARD_ARTICLE;
        }
        else if (matter_type == (int)MatterData.TYPE.MIYU)
        {
            reward_type = (int)DataType.REWARD_MIYU;
        }
        return reward_type;
    }
    //用户类型转换服务器类型
    static public int CategoryTypeToMatterType(int category_type)
    {
        // Category numbers 1 to 4 map to equipment, crystal, article and MIYU in order; 0 and
        // every other value give -1.
        int matter_type = -1;
        if (category_type == 1)
        {
            matter_type = (int)MatterData.TYPE.EQUIP;
        }
        else if (category_type == 2)
        {
            matter_type = (int)MatterData.TYPE.CRYSTAL;
        }
        else if (category_type == 3)
        {
            matter_type = (int)MatterData.TYPE.ARTICLE;
        }
        else if (category_type == 4)
        {
            matter_type = (int)MatterData.TYPE.MIYU;
        }
        return matter_type;
    }
    #endregion
}
