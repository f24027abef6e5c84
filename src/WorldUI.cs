/// <summary>
/// Parts of the world screen that can be opened directly ("special_id").
/// </summary>
public enum WorldUI
{
    MAP_UI = 0,
}
