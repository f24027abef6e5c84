/// <summary>
/// "prompt_type" of the PromptInfo window, by how many buttons it shows; the numbers are
/// PROMPT_INFO_TYPE's layouts: one centred button with "ok_callback" and "center_btn_lb", or the
/// blue pair with "left_callback"/"right_callback" and "left_btn_lb"/"right_btn_lb".
/// </summary>
public enum PROMPT_TYPE
{
    CENTER = (int)PROMPT_INFO_TYPE.BLUE,
    ONE_BTN = CENTER,
    TWO_BTN = (int)PROMPT_INFO_TYPE.BB_SUGGEST_OK,
}
