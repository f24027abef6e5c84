/// <summary>
/// Contact status change kinds: NONE, ADD, DEL and UPDATE, numbered 0 to 3.
/// </summary>
public enum CONTACTS_STATUS_INC_TYPE
{
    NONE,
    ADD,
    DEL,
    UPDATE
}
