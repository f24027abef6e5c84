/*
 * Full buff view: the brief, related items, buff rewards and a flag for showing the alliance part.
 */
using System.Collections.Generic;
public struct BuffinfoDetail
{
    public BuffInfoBrief m_brief; 
    public List<Item> m_item_list; 
    public List<BuffReward> m_buff_list;

    public bool m_is_show_alliance; 
}
