/// <summary>
/// Building ids looked up in the building text table by number.
/// </summary>
public enum CityBuildingType
{
    /// <summary>
    /// The prison, whose name titles the jail detail page.
    /// </summary>
    BUILDING_252 = 252,
}
