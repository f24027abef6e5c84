/// <summary>
/// INVALID_PAGE is -1, so the default value is CONSULATE_PAGE (0).
/// </summary>
public enum CONSULATE_PAGE
{
    INVALID_PAGE = -1,
    CONSULATE_PAGE,     //领事馆首页
    REINFORCE_PAGE,      //增援信息列表
    ENCAMPED_TROOPS_DETAILS_PAGE    //兵种详细
}
