/// <summary>
/// Sound ids (TipDetail.m_music) of the tips. TIP_TEXT is the sound of a plain text tip, the 113
/// that MailCtl plays with the same "mails marked read" tip.
/// </summary>
public enum MUSIC
{
    TIP_TEXT = 113,
}
