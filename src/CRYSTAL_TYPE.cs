/// <summary>
/// SPECIAL and SET take 1 and 2, following the explicit NORMAL = 0.
/// </summary>
public enum CRYSTAL_TYPE
{
    NORMAL = 0,
    SPECIAL,
    SET
};
