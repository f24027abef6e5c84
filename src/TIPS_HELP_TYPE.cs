/// <summary>
/// Kinds of actions a help tip may cover, numbered from 0 to 11.
/// </summary>
public enum TIPS_HELP_TYPE
{

	BUILDING = 0,
	RESEARCH = 1,
	HEALING = 2,
	SMELT = 3,
	REMOVE_OBSTCLE = 4,
	TRAIN_TROOP = 5,
	HEAL_TROOP = 6,
	TRAIN_FORT = 7,
	HEAL_FORT = 8,
	UNLOCK_DRAGON = 9,
	VIP_SUIT_FORGE = 10,
	REFINE_MEDICAMENTT = 11,

}
