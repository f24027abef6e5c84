/// <summary>
/// Category of an action (basic[18] of the server's action). The main screen has three queues,
/// BUILDING, TRAINING and MARCH, numbered 1 to 3 like the server's categories (3 is the march one
/// that the map windows look gathering marches up in). Research runs in the building queue, and
/// function actions (marches the player started) in the march one, so MainModel.IsTargetCateory
/// only ever names a queue the main screen has.
/// </summary>
public enum ACTION_CATEGORY
{
    BUILD = 1,
    BUILDING = BUILD,
    RESEARCH = BUILD,
    TRAIN = 2,
    TRAINING = TRAIN,
    MARCH = 3,
    FUNCTION = MARCH,
}
