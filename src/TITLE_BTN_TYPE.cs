/// <summary>
/// Title button kinds: negative, positive, super kingdom and overlord.
/// </summary>
public enum TITLE_BTN_TYPE
{

	NEGATIVE = 0,
	POSITIVE = 1,
	SUPERKINGDOM = 2,
	OVERLORD = 3,

}
