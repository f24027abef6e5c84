/// <summary>
/// Six float troop buffs: attack, defense, life, speed, upkeep and load.
/// </summary>
public struct TroopBuff
{
	public float m_troop_attack_buff;
	public float m_troop_defense_buff;
	public float m_troop_life_buff;
	public float m_troop_speed_buff;
	public float m_troop_upkeep_buff;
	public float m_troop_load_buff;
}
