/// <summary>
/// Help pages of the forge windows, as the HelpInfo window takes them ("src_type"). Numbered in
/// the order the forge first uses them, after HELP_INFO_TYPE's page 0.
/// </summary>
public enum HELP_DOC
{
    /// <summary>
    /// Compose help of ForgeCompose.
    /// </summary>
    FORGE_SRC = 1,
    /// <summary>
    /// The crystal page of ForgeMatter.
    /// </summary>
    BLACK_MARKET = 2,
    /// <summary>
    /// The crystal suit page of ForgeMatter.
    /// </summary>
    MAGIC_BOOK = 3,
    /// <summary>
    /// The rules of crystal suits (ForgeMatterDetails).
    /// </summary>
    CRYSTAL_SUIT_RULE = 4,
    /// <summary>
    /// The equipment pack (ForgePack).
    /// </summary>
    FORGE_EQUIP = 5,
}
