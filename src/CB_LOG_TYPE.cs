/// <summary>
/// Log categories numbered 0 to 5, from OTHER through APPLE_AD.
/// </summary>
public enum CB_LOG_TYPE 
{
    OTHER = 0,
    LOADING = 1,
    NEW_USER = 2,
    IAP = 3,
    ERROR = 4,
    APPLE_AD = 5,
}
