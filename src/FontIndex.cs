/// <summary>
/// Label ids (doc_label) of the city move window's buttons.
/// </summary>
public enum FontIndex
{
    RESISTS_BOW_CONFIRM_LABLE = Label.CONFIRM,
}
