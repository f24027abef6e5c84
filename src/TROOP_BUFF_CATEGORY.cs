/// <summary>
/// Sources of troop buffs: research, dragon, equipment and others.
/// </summary>
public enum TROOP_BUFF_CATEGORY
{
	
	research = 0,
	dragon = 1,
	equipment = 2,
	others = 3,
	
}
