/*
 * Pending addition holding a GameObject together with time and interval values.
 */
using UnityEngine;

public struct WaitAddPeople
{
    public GameObject m_gameoject;
    public float m_time;
    public float m_add_interval;
}
