/*
 * Named preset; a default instance has a null m_troop_list.
 */
using System.Collections.Generic;
using UnityEngine;


public struct TroopPreset
{
    public int m_id;
    public string m_preset_name;
    public List<TroopBrief> m_troop_list;
}
