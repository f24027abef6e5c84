/// <summary>
/// Sounds of the tips (TipDetail.m_music). Nothing pins LEVEL_RANKING_FLY, the sound a new tip
/// starts with, so it takes the first number.
/// </summary>
public enum MUSIC_TYPE
{
    LEVEL_RANKING_FLY = 0,
}
