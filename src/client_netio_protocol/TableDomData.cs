// One data table carried by a ClientResponse (its table_dom_data list), in the style of the
// generated wire_protocol.cs beside it.

using pb = global::ProtoBuf;
namespace client_netio_protocol {

  [global::System.Serializable, pb::ProtoContract(Name=@"TableDomData")]
  public class TableDomData : pb::IExtensible {
    /// <summary>
    /// How dom_data is encoded; the numbers match Pomelo.DotNetClient.DomDataType. DataManager
    /// reads JSON_WITH_BR as plain JSON text, JSON through JSONObject's other byte form, and
    /// BINARY as raw bytes kept beside an empty JSON object.
    /// </summary>
    public enum TABLE_DOM_TYPE {
      JSON_WITH_BR = 0,
      JSON = 1,
      BINARY = 2,
    }

    private string _table_name = "";
    [pb::ProtoMember(1, IsRequired = true, Name=@"table_name", DataFormat = pb::DataFormat.Default)]
    public string table_name {
      get { return _table_name; }
      set { _table_name = value; }
    }
    private int _updt_type;
    /// <summary>A TABLE_UPDATE_TYPE value: ALL and INIT replace the table, the others merge.</summary>
    [pb::ProtoMember(2, IsRequired = true, Name=@"updt_type", DataFormat = pb::DataFormat.TwosComplement)]
    public int updt_type {
      get { return _updt_type; }
      set { _updt_type = value; }
    }
    private int _dom_type;
    [pb::ProtoMember(3, IsRequired = true, Name=@"dom_type", DataFormat = pb::DataFormat.TwosComplement)]
    public int dom_type {
      get { return _dom_type; }
      set { _dom_type = value; }
    }
    private long _seq;
    [pb::ProtoMember(4, IsRequired = false, Name=@"seq", DataFormat = pb::DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long seq {
      get { return _seq; }
      set { _seq = value; }
    }
    private byte[] _dom_data;
    [pb::ProtoMember(5, IsRequired = false, Name=@"dom_data", DataFormat = pb::DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public byte[] dom_data {
      get { return _dom_data; }
      set { _dom_data = value; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing) { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
