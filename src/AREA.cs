/// <summary>
/// Area of the city a building belongs to (BuildingAttribute.m_area_type), numbered like AREA_TYPE:
/// the base inside the city, the public ground outside it, 2 for all areas together, 3 the
/// frontline and 4 the dragon's ocean ground. Decorations have an area of their own.
/// </summary>
public static class AREA
{
    public const int PUBLIC = (int)AREA_TYPE.OUTSIDE_CITY;
    public const int BASE = (int)AREA_TYPE.INSIDE_CITY;
    public const int ALL = (int)AREA_TYPE.BOTH;
    public const int OCEN = (int)AREA_TYPE.DRAGON;
    public const int DECORATION = 5;
}
