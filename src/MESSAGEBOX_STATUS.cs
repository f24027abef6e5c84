/// <summary>
/// Kinds of message box: LESS_MATERIAL is the Error window's "status" 1 (a content with a confirm
/// callback), CONTENT the PromptInfo window's "prompt_type" 1 (title, content and one button).
/// </summary>
public enum MESSAGEBOX_STATUS
{
    LESS_MATERIAL = 1,
    CONTENT = 1,
}
