/// <summary>
/// Button an action shows in the main queues, as ActionModel.GetActionButtonType answers it: the
/// shared kinds take ActionButtonType's numbers; the others are buttons no action gets from
/// ActionModel.
/// </summary>
public enum ACTION_BUTTON_TYPE
{
    SPEED_UP = (int)ActionButtonType.BTN_TYPE_SPEED_UP,
    HELP = (int)ActionButtonType.BTN_TYPE_HELP,
    VIEW = (int)ActionButtonType.BTN_TYPE_VIEW,
    RECALL = 100,
    CONFIRM = 101,
    MAX_LEVEL = 102,
    ROLL = 103,
}
