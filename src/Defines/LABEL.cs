/// <summary>
/// Label ids (doc_label) of the equipment texts that the code names instead of writing the
/// number. Numbered in the order the code first uses them, after the highest label id the code
/// writes out (71164).
/// </summary>
public enum LABEL
{
    /// <summary>
    /// "Champion level STRING0" of a forge requirement.
    /// </summary>
    LABEL_CHAMPION_LEVEL_LIM = 71165,
    LABEL_EQUIPS_POS = 71166,
    LABEL_EQUIPS_ATRRIBUTE = 71167,
    LABEL_EQUIPS_STATUS = 71168,
    LABEL_EQUIPS_STATUS_PACKAGE = 71169,
}
