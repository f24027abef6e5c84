/// <summary>
/// Command names and parameter keys of the troop training and troop preset requests. troop_train
/// is the name the tutorial answers locally (GuideModel.HandleRequest); the others follow it and
/// the fort commands beside them (fort_dismiss, fort_cancel, crystal_preset_reset).
/// </summary>
public class NetConst
{
    public const string NET_KEY_0 = "key0";
    public const string NET_KEY_1 = "key1";
    public const string NET_KEY_2 = "key2";
    public const string NET_KEY_3 = "key3";
    public const string NET_KEY_4 = "key4";
    public const string NET_KEY_5 = "key5";
    public const string NET_KEY_6 = "key6";

    public const string NET_TRAIN_TROOP = "troop_train";
    public const string NET_DISMISS_TROOP = "troop_dismiss";
    public const string NET_CANCEL_TROOP = "troop_cancel";

    public const string NET_RESET_TROOP_PRESET = "troop_preset_reset";
    public const string NET_EDIT_TROOP_PRESET = "troop_preset_edit";
    public const string NET_EDIT_TROOP_PRESET_NAME = "troop_preset_rename";
}
