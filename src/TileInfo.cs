/// <summary>
/// Server types of map tiles (MapTileBase.m_server_type, SVR_WILD_TYPE's numbers) by which
/// MarchSelectModel picks a march's request: FIELD is the battle field and GARRISON a camp, both
/// attacked with "battle_field_attack"; ALLIANCE is the alliance's war building; BOSS the dark
/// boss.
/// </summary>
public static class TileInfo
{
    public const int TILE_INFO_SERVER_TYPE_FIELD = (int)SVR_WILD_TYPE.BATTLE;
    public const int TILE_INFO_SERVER_TYPE_THRONE = (int)SVR_WILD_TYPE.THRONE;
    public const int TILE_INFO_SERVER_TYPE_GARRISON = (int)SVR_WILD_TYPE.CAMP;
    public const int TILE_INFO_SERVER_TYPE_IDOL = (int)SVR_WILD_TYPE.IDOL;
    public const int TILE_INFO_SERVER_TYPE_BOSS = (int)SVR_WILD_TYPE.DARK_BOSS;
    public const int TILE_INFO_SERVER_TYPE_FORTRESS = (int)SVR_WILD_TYPE.FORTRESS;
    public const int TILE_INFO_SERVER_TYPE_CAPITAL = (int)SVR_WILD_TYPE.CAPITAL;
    public const int TILE_INFO_SERVER_TYPE_ALLIANCE = (int)SVR_WILD_TYPE.AL_WAR_BUILDING;
}
