using UnityEngine;

/// <summary>
/// Holds one data packet as received, in both JSON and raw protobuf byte form.
/// </summary>
public class DataTable {
    public long m_timestamp;  //数据时间戳
    public long m_seq_num;//数据包序列号
    public int m_data_type;  // 数据类型
    public JSONObject m_data;//json数据
    public byte[] m_byte_data;//pb转化后的的数据(原始数据)
    public int m_uid;//自己的uid
    public int m_sid;//自己的sid
    public long m_request_seq_num;//请求时的序列号
    public int m_merge_type;
}
