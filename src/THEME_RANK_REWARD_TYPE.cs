/// <summary>
/// Reward kinds for theme rankings: personal, alliance and contribution ranks, plus AVA variants.
/// </summary>
public enum THEME_RANK_REWARD_TYPE
{

	THEME_RANK_REWARD = 0,
	AL_THEME_RANK_REWARD = 1,
	AL_THEME_CONTRIBUTION_RANK_REWARD = 2,
	AVA_THEME_RANK_REWARD = 3,
	AVA_THEME_PERSONAL_REWARD = 4,
	AVA_THEME_CONTRIBUTION_RANK_REWARD = 5,

}
