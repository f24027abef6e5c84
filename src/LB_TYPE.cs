/// <summary>
/// Label ids (doc_label) of the matter names: LB_FRONT_L_WHITE is "level &amp; name" (label 43,
/// as the forge shows a matter).
/// </summary>
public enum LB_TYPE
{
    LB_FRONT_L_WHITE = 43,
}
