/// <summary>
/// Two long timestamps for an equipment effect and its upgrade effect.
/// </summary>
public struct SoulEquip
{

	public long m_effect_time;
	public long m_up_effect_time;

}
