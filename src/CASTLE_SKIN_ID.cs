/// <summary>
/// Castle skin ids; only the emperor skin, id 7, is named here.
/// </summary>
public enum CASTLE_SKIN_ID
{
    EMPEROR_SKIN = 7, // 皇帝城堡皮肤
};
