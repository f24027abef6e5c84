/*
 * Gathers the castle screen's data from other models and cached user JSON: owned troops and wall
 * defences, resource production bonuses, occupied wild tiles and the troops assigned to defence.
 * Most methods forward to TrainModel, CityWallModel, ResourceModel or UserData and then filter,
 * sort or rescale the result. GetDefendTroopList does the most work: it fills the defence capacity
 * reported by BuffModel tier by tier, highest tier first, and spreads the last tier's share across
 * that tier's troops. The class has no fields, so nothing is kept between calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class CastleModel
{
    /// <summary>
    /// Gets the toop list.
    /// </summary>
    /// <returns>The toop list.</returns>
    public static List<TroopBrief> GetToopList()
    {
        // The empty list built here is replaced by TrainModel's list, and it is that returned list
        // which is filtered in place.
        List<TroopBrief> _troops = new List<TroopBrief>();
        _troops = TrainModel.GetAliveTroopBriefList();
        // Walks backwards so RemoveAt does not shift entries not yet visited; troops with none
        // owned are dropped.
        for (int i = _troops.Count - 1; i >= 0; i--)
        {
            if (_troops[i].m_own == 0)
            {
                _troops.RemoveAt(i);
            }
        }
        return _troops;
    }
    /// <summary>
    /// Gets the fort list.
    /// </summary>
    /// <returns>The fort list.</returns>
    public static List<CityWallBrief> GetFortList()
    {
        List<CityWallBrief> _defences = new List<CityWallBrief>();
        _defences = CityWallModel.GetCityWallBriefList(-1);
        _defences.Sort(
            delegate (CityWallBrief x, CityWallBrief y)
            {
                // The sort key is tier*1000 minus display order, descending: higher tiers first
                // and, within a tier, lower display order first; e.g. (tier 3, order 2)=2998
                // precedes (3, 5)=2995 and (2, 1)=1999, which holds while display orders stay
                // below 1000.
                return (y.m_tier * 1000 - y.m_display_order).CompareTo(x.m_tier * 1000 - x.m_display_order);
            }
        );
        // Unowned defences are removed after sorting, again walking backwards.
        for (int i = _defences.Count - 1; i >= 0; i--)
        {
            if (_defences[i].m_own == 0)
            {
                _defences.RemoveAt(i);
            }
        }
        return _defences;
    }

    /// <summary>
    /// Gets the resource brief.
    /// </summary>
    /// <returns>The resource brief.</returns>
    public static ResourceListBrief GetResourceBrief()
    {
        ResourceListBrief _brief = new ResourceListBrief();

        _brief = ResourceModel.GetResourceListBrief();

        return _brief;
    }

    /// <summary>
    /// Gets the resource bonus detail by identifier.
    /// </summary>
    /// <returns>The resource bonus detail by identifier.</returns>
    /// <param name="resource_id">Resource identifier.</param>
    /// <param name="base_id">Base identifier.</param>
    public static ResourceBonusDetail GetResourceBonusDetailById(int resource_id, int base_id = -1)
    {
        ResourceBonusDetail _bonus_detail = new ResourceBonusDetail();
        // The base resource is created up front, so callers get a non-null base even when no
        // production entry exists.
        _bonus_detail.m_resource_base = new Resource();

        // The production JSON is keyed by resource id as a string; without that key every value
        // stays at its default.
        JSONObject _json_info = UserData.GetProductionJson();
        if ( JSONObject.IsValid(_json_info)
            && _json_info.HasField(resource_id.ToString())
         )
        {
            JSONObject _json_temp = _json_info[resource_id.ToString()];
            _bonus_detail.m_resource_base.m_id = resource_id;
            _bonus_detail.m_resource_base.m_icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, resource_id);

            DocmBaseData.Resource _source_child = new DocmBaseData.Resource();
            if (DocmData.TryGetResourceById(resource_id, ref _source_child))
            {
                _bonus_detail.m_resource_base.m_name = _source_child.name;
            }
            else
            {
                // With no localized name, the numeric id is used as the name.
                _bonus_detail.m_resource_base.m_name = resource_id.ToString();
            }

            // Each production entry is a positional array: 0 base, 1 final, 4 total bonus amount,
            // 5 to 12 bonus rates.
            _bonus_detail.m_base_production = (int)_json_temp[0].l;
            _bonus_detail.m_final_production = (int)_json_temp[1].l;

            _bonus_detail.m_total_bonus_amount = _json_temp[4].l;
            // Rates are stored in ten-thousandths, so 2500 becomes 0.25.
            _bonus_detail.m_total_bonus = ((float)_json_temp[5].l) / 10000.0f;

            _bonus_detail.m_knight_bonus = ((float)_json_temp[6].l) / 10000.0f;
            _bonus_detail.m_research_bonus = ((float)_json_temp[7].l) / 10000.0f;
            _bonus_detail.m_item_bonus = ((float)_json_temp[8].l) / 10000.0f;

            ResourceTypeDetail _type_detail = ResourceModel.GetResourceTypeDetail(resource_id);
            // 设置item过期时间
            _bonus_detail.m_item_bonus_end_time = _type_detail.m_brief.m_bonus_end_time;

            _bonus_detail.m_hero_bonus = ((float)_json_temp[9].l) / 10000.0f;
            _bonus_detail.m_vip_bonus = ((float)_json_temp[10].l) / 10000.0f;
            _bonus_detail.m_lord_bonus = ((float)_json_temp[11].l) / 10000.0f;
            _bonus_detail.m_other_bonus = ((float)_json_temp[12].l) / 10000.0f;
        }

        return _bonus_detail;
    }

    private static long GetItemFunctionLeftTime(int function_type)
    {
        // Returns the effect time of the first action of type 11 whose item id equals
        // function_type, or 0 when none matches; every action in that list must carry an
        // ActionParamItem for the cast to succeed.
        List<ActionDetail> _action_list = ActionModel.GetActionDetailList(11, 0);
        for (int i = 0; i < _action_list.Count; i++)
        {
            ActionParamItem _action_param = (ActionParamItem)_action_list[i].m_param;
            if (_action_param.m_id == function_type)
            {
                return _action_param.m_effect_time;
            }
        }
        return 0;
    }

    /// <summary>
    /// Gets the total troop number.
    /// </summary>
    /// <returns>The total troop number.</returns>
    public static long GetTotalTroopNum()
    {
        long _total_num = UserData.GetTotalTroopNum();
        return _total_num;
    }
    /// <summary>
    /// Gets the total fort number.
    /// </summary>
    /// <returns>The total fort number.</returns>
    public static long GetTotalFortNum()
    {
        long _total_num = UserData.GetTotalFortNum();
        return _total_num;
    }
    /// <summary>
    /// Gets the defend troop number.
    /// </summary>
    /// <returns>The defend troop number.</returns>
    public static int GetDefendTroopNum()
    {
        int _defend_num = BuffModel.GetTotalBuff(108, true);
        return _defend_num;
    }

    /// <summary>
    /// Gets the defend troop list.
    /// </summary>
    /// <returns>The defend troop list.</returns>
    public static List<TroopBrief> GetDefendTroopList()
    {
        List<TroopBrief> _troops_defend = new List<TroopBrief>();
        List<TroopBrief> _troops = new List<TroopBrief>();
        // Capacity to fill; at 0 or below the loop never runs and the result is empty.
        long _total_num = GetDefendTroopNum();
        int _tier = 4;

        // loop from higher tier to lower tier
        // pick tier by tier until enough for defend number

        for (long _sum = 0; _sum < _total_num && _tier >= 1; _tier--)
        {
            // Within a tier, troops are taken smallest holding first.
            _troops = TrainModel.GetTroopBriefListByTroopsTier(_tier);
            _troops.Sort(
                delegate (TroopBrief x, TroopBrief y)
                {
                    return x.m_own.CompareTo(y.m_own);
                }
            );
            int _index = 0;
            int _num_average = 0;
            long _amount = 0;
            // _index counts every troop in the tier with a positive holding, including those after
            // the capacity is passed; _amount is what this tier contributes.
            bool _is_pick_over = false;
            TroopBrief _troop = new TroopBrief();
            List<TroopBrief> _troops_temp = new List<TroopBrief>();
            //traverse the troops array, average the troops to fill total_num
            foreach (TroopBrief _troop_index in _troops)
            {
                if (_troop_index.m_own > 0)
                {
                    _index++;
                    if (!_is_pick_over)
                    {
                        _troop = _troop_index;
                        _sum += _troop_index.m_own;
                        _amount += _troop_index.m_own;
                        // When this troop pushes the running sum past capacity, _amount is trimmed
                        // to exactly the remaining capacity, and the tier's later troops are only
                        // counted.
                        if (_sum > _total_num)
                        {
                            _amount -= (_sum - _total_num);
                            _is_pick_over = true;
                        }
                        else
                        {
                            _troops_temp.Add(_troop);
                        }
                    }
                }
            }
            //if the picked troops exceed total_num, spread the remaining amount over the troops of this tier
            if (_is_pick_over)
            {
                // The provisional whole-troop picks are rebuilt: each troop gets at most the
                // ceiling of the remaining amount over the troops left, e.g. capacity 100 and
                // holdings 10, 50, 80 give 34 (keeps 10), ceil(90/2)=45 (caps 50), then 45 (caps
                // 80), totalling 100.
                _troops_temp.Clear();
                foreach (TroopBrief _troop_index in _troops)
                {
                    if (_troop_index.m_own > 0 && _index > 0)
                    {
                        _num_average = Mathf.CeilToInt((float)_amount / (float)_index);
                        _troop = _troop_index;
                        if (_troop_index.m_own >= _num_average)
                        {
                            // Troops smaller than the average keep their full holding, and what
                            // they fall short raises the average for the troops after them.
                            _troop.m_own = _num_average;
                        }
                        _amount -= _troop.m_own;
                        _index--;
                        _troops_temp.Add(_troop);
                    }
                }
            }
            // _sum carries across tiers, so once capacity is reached the loop stops before the
            // next lower tier.
            _troops_defend.AddRange(_troops_temp);
        }
        // The final list is ordered by display order ascending, whatever the tier.
        _troops_defend.Sort(
                delegate (TroopBrief x, TroopBrief y)
                {
                    return x.m_display_order.CompareTo(y.m_display_order);
                }
            );
        return _troops_defend;
    }

    /// <summary>
    /// Gets the occupied wild list.
    /// </summary>
    /// <returns>The occupied wild list.</returns>
    public static List<WildBrief> GetOccupiedWildList()
    {
        JSONObject _json = UserData.GetWildJson();
        List<WildBrief> _list = new List<WildBrief>();



        // Each value in the wild JSON is a positional array: type, id, level, icon name.
        foreach(string key in _json.keys)
        {
            JSONObject _wild = _json[key];
            WildBrief _brief = new WildBrief();


            _brief.m_type = (int)_wild[0].l;
            _brief.m_id = _wild[1].l;
            _brief.m_level = (int)_wild[2].l;
            string icon_name = _wild[3].str;


            // An empty or null icon name falls back to the default wild icon for the tile type.
            if (string.IsNullOrEmpty(icon_name))
            {
                _brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.WILD, _brief.m_type);
            }
            else
            {
                _brief.m_icon_name = icon_name;
            }
            _brief.m_name = MapModel.TileName(_brief.m_type);
            // The wild's id is turned into a map coordinate for display.
            _brief.m_wild_coord = CityModel.IdToCoord(_brief.m_id);


            _list.Add(_brief);
        }

        return _list;
    }
}
