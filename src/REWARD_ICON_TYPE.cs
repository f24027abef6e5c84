/// <summary>
/// The "type" of a svr_reward_window_new entry: which reward panel it shows. 15 is the panel
/// shown after an equipment chest is opened.
/// </summary>
public enum REWARD_ICON_TYPE
{
    REWARD_EQUIP_CHEST_TYPE = 15,
}
