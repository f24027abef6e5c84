/// <summary>
/// Trade states: selling, expired or sold, with INVALID at -1.
/// </summary>
public enum TRADE_STATUS
{

	INVALID = -1,
	SELLING = 0,
	EXPIRED = 1,
	SOLD = 2,

}
