/*
 * Keeps a spatial index of alliance nodes on a grid so callers can find the nodes that may affect
 * a rectangle. Each node's packed position is widened to a square of radius affect_R, clipped to
 * the map, and mapped to 10-by-10 partitions. update_data adds, removes or replaces the node in
 * every such partition's set and records position to aid in aid_map. get_effected_aid maps a query
 * rectangle to partitions the same way and unions their sets. Every set uses node_compare, so that
 * comparer decides when two nodes are equal.
 */
using System.Collections.Generic;

namespace Color_master
{
    /// <summary>
    /// color_data 的获取计算类
    /// </summary>
	public class ColorMaster
	{
        /// <summary>
        /// These are the map bounds used for clipping; minimums are clipped to 1, so x runs 1 to
        /// 500 and y runs 1 to 1200.
        /// </summary>
        private int x_length;
        private int y_length;

        /// <summary>
        /// Maps a packed position to an alliance id; Dictionary.Add throws if a new node arrives at
        /// a position already held.
        /// </summary>
        Dictionary<int, int> aid_map;
        /// <summary>
        /// Maps a partition id to the nodes whose square reaches it; empty sets are removed, so a
        /// present key always holds at least one node.
        /// </summary>
        Dictionary<int, HashSet<AidColorNode>> bid_map;
        AidColorNodeCompare node_compare;

        private int affect_R;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorMaster"/> class.
        /// </summary>
        public ColorMaster()
        {
            node_compare = new AidColorNodeCompare();
            aid_map = new Dictionary<int, int>();
            bid_map = new Dictionary<int, HashSet<AidColorNode>>();

            x_length = 500;
            y_length = 1200;

            affect_R = 15;
        }

        /// <summary>
        /// 解析坐标为x坐标
        /// </summary>
        /// <returns>The xpos.</returns>
        /// <param name="pos">Position.</param>
        private int get_xpos(int pos)
        {
            // Positions are packed as x*10000+y, so 250037 unpacks to x 25 and y 37.
            return pos / 10000;
        }

        /// <summary>
        /// 解析坐标为y坐标
        /// </summary>
        /// <returns>The ypos.</returns>
        /// <param name="pos">Position.</param>
        private int get_ypos(int pos)
        {
            return pos % 10000;
        }

        /// <summary>
        /// x坐标y坐标，转为分区id
        /// </summary>
        private int get_bid(int x_pos, int y_pos)
        {
            // Cells 1-10 fall in index 0, cells 11-20 in index 1, and so on. For x 25 and y 37 the
            // id is 2*1000+3+1 = 2004.
            int y_index = (y_pos - 1) / 10;
            int x_index = (x_pos - 1) / 10;

            int bid = x_index * 1000 + y_index + 1;

            return bid;
        }

        /// <summary>
        /// 根据一个矩形坐标范围获取其所在的非透矩形完全占据的分区的id列表,左闭右开
        /// </summary>
        private HashSet<int> get_effect_bid(int xmin, int xmax, int ymin, int ymax)
        {
            HashSet<int> bid_set = new HashSet<int>();
            // Sampling one point every 10 units, from one step before the minimum to just short of
            // one step past the maximum, gives every partition the range touches at least one
            // sample. A neighbouring partition may be sampled too: for y 22 to 52 the samples 12
            // to 52 give indices 1 to 5.
            for (int i = xmin - 10; i < xmax + 10; i += 10)
            {
                for (int j = ymin - 10; j < ymax + 10; j += 10)
                {
                    bid_set.Add(get_bid(i, j));
                }

            }
            return bid_set;
        }

        /// <summary>
        /// 根据一个联盟ID所在坐标，返回影响到的色块的分区id列表
        /// </summary>
        private HashSet<int> get_effect_bid(int allience_pos)
        {
            int x_pos = get_xpos(allience_pos);
            int y_pos = get_ypos(allience_pos);

            // A node at x 5 with radius 15 gets xmin 1 and xmax 20.
            int xmin = (x_pos - affect_R) < 1 ? 1 : (x_pos - affect_R);
            int xmax = (x_pos + affect_R) > x_length ? x_length : (x_pos + affect_R);
            int ymin = (y_pos - affect_R) < 1 ? 1 : (y_pos - affect_R);
            int ymax = (y_pos + affect_R) > y_length ? y_length : (y_pos + affect_R);

            return get_effect_bid(xmin, xmax, ymin, ymax);
        }

        /// <summary>
        /// 清空本地结构，包括aid分区map和aid map两个主要结构体
        /// </summary>
        public void CleanAllData()
        {
            aid_map.Clear();
            bid_map.Clear();
        }

        /// <summary>
        /// 使用根据AidColorNodeCompare的比较逻辑，去除因比较逻辑导致的相等node，取前面一个
        /// </summary>
        public int update_data(List<AidColorNode> L_aid_color)
        {
            foreach (AidColorNode data in L_aid_color)
            {
                // Partitions are computed before the status is checked; statuses other than 0, -1
                // and 1 leave both maps untouched, and the method always returns 0.
                var effect_bid = get_effect_bid(data.pos);

                switch (data.status)
                {
                    case 0: //new ID
                        aid_map.Add(data.pos, data.aid);
                        foreach (int bid in effect_bid)
                        {
                            if (bid_map.ContainsKey(bid))
                            {
                                // If the set already holds a node that the comparer treats as
                                // equal, HashSet.Add keeps the earlier one and ignores data.
                                bid_map[bid].Add(data);
                            }
                            else
                            {
                                bid_map.Add(bid, new HashSet<AidColorNode>(node_compare));
                                bid_map[bid].Add(data);
                            }
                        }
                        break;

                    case -1: //delete
                        aid_map.Remove(data.pos); //alliance id 数据要修改
                        foreach (int bid in effect_bid)
                        {
                            if (bid_map.ContainsKey(bid))
                            {
                                // Removal matches through node_compare, so data only needs to
                                // equal the stored node under that comparer.
                                bid_map[bid].Remove(data);
                                if (bid_map[bid].Count == 0)
                                {
                                    bid_map.Remove(bid);
                                }
                            }
                        }
                        break;
                    case 1:
                        //update
                        var old_effect_bid = new HashSet<int>();
                        // Old and new partitions both come from data.pos, so this drops any equal
                        // node from those partitions and adds data in its place. A position not
                        // yet known is simply added.
                        if (aid_map.ContainsKey(data.pos))
                        {
                            old_effect_bid = get_effect_bid(data.pos);
                            aid_map.Remove(data.pos);
                        }
                        aid_map.Add(data.pos, data.aid);
                        foreach (int bid in old_effect_bid)
                        {
                            if (bid_map.ContainsKey(bid))
                            {
                                bid_map[bid].Remove(data);
                                if (bid_map[bid].Count == 0)
                                {
                                    bid_map.Remove(bid);
                                }
                            }
                        }
                        foreach (int bid in effect_bid)
                        {
                            if (bid_map.ContainsKey(bid))
                            {
                                bid_map[bid].Add(data);
                            }
                            else
                            {
                                bid_map.Add(bid, new HashSet<AidColorNode>(node_compare));
                                bid_map[bid].Add(data);
                            }
                        }
                        break;
                }

            }
            return 0;
        }

        /// <summary>
        /// 获取受影响范围i的联盟ID节点集合
        /// </summary>
        public HashSet<AidColorNode> get_effected_aid(int xmin, int xmax, int ymin, int ymax)
        {
            // A node registered in several of the queried partitions appears once in the result.
            // Because matching is per partition, a node whose square reaches only another part of
            // a shared partition is also included.
            HashSet<AidColorNode> effected_node_set = new HashSet<AidColorNode>(node_compare);
            HashSet<int> effect_bid = get_effect_bid(xmin, xmax, ymin, ymax);

            foreach (int bid in effect_bid)
            {
                if (bid_map.ContainsKey(bid))
                {
                    effected_node_set.UnionWith(bid_map[bid]);
                }
            }
            return effected_node_set;
        }
    }
}    
