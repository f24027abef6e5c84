/// <summary>
/// Ids that windows show text by. T_LETF_WITHOUT_SAVING, T_MANOR_STORY and ANNOUNCEMENT are
/// doc_label ids (DocmData.GetLabel); nothing pins them, so they are numbered in the order the code
/// first uses them, after the ids that Label numbers so. IMMEDIATELY and IMMEDIATELY_COMMON are
/// doc_tips ids (DocmData.GetTipsNameLabel/GetTipsContentLabel) of a building that is done at once:
/// the "building done" tip, or for a building without levels the plain success tip.
/// </summary>
public class LABEL_ID
{
    public const int T_LETF_WITHOUT_SAVING = 13;
    public const int T_MANOR_STORY = 14;
    public const int ANNOUNCEMENT = 15;

    public const int IMMEDIATELY = (int)TIP_CONTENT_TYPE.BUILDING_OK;
    public const int IMMEDIATELY_COMMON = (int)TIP_CONTENT_TYPE.NORMAL_SUCC;
}
