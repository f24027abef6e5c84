/// <summary>
/// SPECIAL and SET take 1 and 2, following the explicit NORMAL = 0. The CT_ names are the same
/// kinds as the crystal pages name them (a crystal's type is b[5] of its table row).
/// </summary>
public enum CRYSTAL_TYPE
{
    NORMAL = 0,
    SPECIAL,
    SET,
    CT_NORMAL = NORMAL,
    CT_SPECIAL = SPECIAL,
    CT_SUIT = SET,
};
