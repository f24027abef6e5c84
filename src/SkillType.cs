/// <summary>
/// The three skill trees, numbered as the skill windows pass them ("skill_type" of HeroSkillAdd:
/// 0 the lord's skills, 1 the ancient dragon's, 2 the dragon's; the same numbers as SKILL_TYPE).
/// </summary>
public enum SkillType
{
    LORD = 0,
    DRAGON_MONSTER_SKILL = 1,
    DRAGON = 2,
}
