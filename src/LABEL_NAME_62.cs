/// <summary>
/// Label ids (doc_label) of the prompt buttons.
/// </summary>
public enum LABEL_NAME_62
{
    LGA_CANFRIM = 62,
}
