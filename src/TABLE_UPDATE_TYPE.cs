/// <summary>
/// TableDomData.updt_type: ALL and INIT replace the whole table; the values between them are the
/// incremental kinds of Pomelo.DotNetClient.DomDataUpdateType (1 to 3), which DataManager merges
/// into the table it holds.
/// </summary>
public enum TABLE_UPDATE_TYPE
{
    ALL = 0,
    INIT = 4,
}
