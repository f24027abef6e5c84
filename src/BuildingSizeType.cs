/// <summary>
/// Sizes of the map buildings by the index of their in-building art ("in-building-N", N the size
/// less one, as the city map picks it): an alliance building stands on two tiles a side, a
/// fortress on three.
/// </summary>
public enum BuildingSizeType
{
    ALLIANCE = 1,
    FORTRESS = 2,
}
