/// <summary>
/// Result codes of the purchase flow (IapPurchase.GetLastErrorCode); the failures are the ERR_CODE
/// numbers of their error texts (10102 to 10105, 10110).
/// </summary>
public class eIapCode
{
    public const int S_OK = (int)ERR_CODE.SUCCESS;
}
