/*
 * Three enums choose how synced data is sequence-checked, how it is encoded, and whether it is
 * refreshed whole or in increments.
 */
namespace Pomelo.DotNetClient
{
    public enum DomDataSeqCheckType
    {
        NO = 0,
        TABLE = 1,
        ITEM = 2,
    }

    public enum DomDataType
    {
        BJSON = 0,
        JSON = 1,
        BINARY = 2,
    }

    public enum DomDataUpdateType
    {
        ALL = 0,
        TABLE_INC = 1,
        ITEM_INC = 2,
        FIELD_INC = 3,
    }
}
