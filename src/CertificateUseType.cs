/// <summary>
/// How a rename is paid for (UserData.ChangePlayerName's second argument): CUT_GAME_PLAYER is the
/// player's own rename, paid with a rename item or its gem price; -1 would be a free rename.
/// </summary>
public enum CertificateUseType
{
    CUT_GAME_PLAYER = 0,
}
