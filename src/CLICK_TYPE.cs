/// <summary>
/// Values are implicit 0–2, and BUTTON is the default.
/// </summary>
public enum CLICK_TYPE
{
	BUTTON,			//点击的是UIButton
    BUTTONINLIST,   //点击的是UIButton在list中
    BUILDPLACE		//点击建筑物
}
