/// <summary>
/// The game's languages, numbered as the language setting stores them (LoginModel.GetCurLanguageString:
/// 0 english, 1 german, 2 french, 4 spain, 5 russian, 6 chinese; 3 has no language of its own).
/// </summary>
public enum LANGUAGE_TYPE
{
    ENGLISH = 0,
    GERMAN = 1,
    FRENCH = 2,
    SPAIN = 4,
    RUSSIAN = 5,
    CHINESE = 6,
}
