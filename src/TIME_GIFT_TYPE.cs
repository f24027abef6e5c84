/// <summary>
/// Two time gift sources: an IAP card or registration.
/// </summary>
public enum TIME_GIFT_TYPE
{

	IAP_CARD = 0,
	REGISTER = 1,

}
