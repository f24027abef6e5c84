/// <summary>
/// The button an action's progress bar shows (ActionModel.GetActionButtonType). FREE is 0 and HELP
/// is 1, as DragonPopView and TrainView read them; the rest follow in order of first use.
/// </summary>
public enum ActionButtonType
{
    BTN_TYPE_FREESPEEDUP = 0,
    BTN_TYPE_HELP = 1,
    BTN_TYPE_SPEED_UP = 2,
    BTN_TYPE_HAVE_GIFT = 3,
    BTN_TYPE_VIEW = 4,
    BTN_TYPE_CHECK = 5,
    BTN_TYPE_IN_FIGHT = 6,
}
