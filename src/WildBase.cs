/*
 * Tile configuration of int codes, a gather cap and a reward list; the list is null by default and
 * shared between copies.
 */
using UnityEngine;
using System.Collections.Generic;

public struct WildBase
{
    public int m_reward_get_way;
    public int m_tile_content_type;
    public int m_tile_content_get_way;
    public int m_tile_lottery_get_way;
    public int m_tile_cost_energy_way;
    public int m_max_gather_player_num;
    public int m_display_tile_id;
    public bool m_without_lv;
    public List<Reward> m_reward_list;
}
