/// <summary>
/// Two subscription states; UNSUBSCRIBE is zero, so it is the enum's default value.
/// </summary>
public enum SUBSCRIBE_STATE
{

	UNSUBSCRIBE = 0,
	SUBSCRIBE = 1,

}
