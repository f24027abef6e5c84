/*
 * Four color categories stored as short values from 0 to 3.
 */
using UnityEngine;

namespace Color_master
{
    public enum COLOR_TYPE : short
    {
        SELF = 0,
        FRIENDLY = 1,
        HOSTILITY = 2,
        NORMAL = 3,
    }

}
