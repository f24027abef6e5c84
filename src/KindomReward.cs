/// <summary>
/// The kingdom's victory reward of a theme event ("victory_reward"): the wild tile it hands the
/// winning kingdom and that tile's icon.
/// </summary>
public class KindomReward
{
    public int m_wild_id;           // 奖励野地ID
    public string m_icon_name;      // 野地图标名字
}
