public enum VIP_STATUS
{
    /// <summary>
    /// Zero member, so an unset VIP_STATUS reads as BEYOND.
    /// </summary>
    BEYOND = 0,		// the level is beyond user's vip level
    CURRENT,		// the level is user's recent vip level
    LOCK			// the level is locked
}
