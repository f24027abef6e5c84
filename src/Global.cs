/// <summary>
/// Codes shared by the windows. ERROR_CODE: the success of a request (ERR_CODE.SUCCESS) and the
/// ranges of the server's answers to a purchase, 371xx when the store's receipt is bad and 372xx
/// when the game server refuses it. NoticePromptType: the PromptInfo window's button layouts.
/// </summary>
public class Global
{
    public enum ERROR_CODE
    {
        SUCCESS = ERR_CODE.SUCCESS,
        IAP_BEGIN = 37100,
        IAP_END = 37199,
        GAME_SERVER_IAP_BEGIN = 37200,
        GAME_SERVER_IAP_END = 37299,
    }

    public enum NoticePromptType
    {
        TWO_BTN = PromptInfoCtl.PROMPT_TYPE.LEFT_RIGHT,
    }
}
