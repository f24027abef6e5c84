namespace Color_master
{
    using UnityEngine;
    using System.Collections.Generic;
    using System.Collections;

    /// <summary>
    /// Holds the color and occupation state of one map tile.
    /// </summary>
    public class AidColorNode
    {
        /// <summary> Aid </summary>
        public int aid;
        /// <summary> 位置　x * 100000 + y </summary>
        public int pos;
        /// <summary> 占领角色ID </summary>
        public long own_aid;
        public long building_state;
        public COLOR_TYPE color;
        /// <summary> 状态  0无 1占领 2攻城有军队 3攻城进行中 4驻军 5掠夺（联通道路）</summary>
        public short status;

        public AidColorNode()
        {
            aid = 0;
            pos = 0;
            own_aid = 0;
            building_state = 0;
            // New nodes start with the SELF colour and status 0.
            color = Color_master.COLOR_TYPE.SELF;
            status = 0;
        }


    }


    /// <summary>
    /// Nodes count as equal when pos matches, so a HashSet or Distinct using this comparer keeps
    /// one node per tile, whatever their colour or owner.
    /// </summary>
    internal class AidColorNodeCompare : IEqualityComparer<AidColorNode>
    {
        public AidColorNodeCompare()
        { }

        #region IEqualityComparer<AidColorNode> Members

        public bool Equals(AidColorNode n1, AidColorNode n2)
        {
            if (n1.pos == n2.pos)
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(AidColorNode node)
        {
            return node.pos.GetHashCode();
        }

        #endregion

    }


}
