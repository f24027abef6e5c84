/// <summary>
/// Action types of the building queue, the three that ActionModel reads as ActionParamBuild.
/// </summary>
public static class ACTIONTYPE
{
    public const int BUIDING_UPGRADE = ActionModel.ACTION_BUILD;
    public const int BUIDING_CONSTRUCT = ActionModel.ACTION_UPGRADE;
    public const int CLEAR_OBSTACLE = ActionModel.ACTION_LAND_DECORATION;
}
