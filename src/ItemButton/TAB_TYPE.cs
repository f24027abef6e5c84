/*
 * Tab identifiers, with NONE at -1 below the two real tabs.
 */
using UnityEngine;

namespace ItemButton
{
    public enum TAB_TYPE
    {
        NONE = -1,
        SHOP = 0,
        MY_ITEM = 1,
    }
}
