using UnityEngine;
/// <summary>
/// Holds summary data for one table: its hash, timestamp, encryption flag and static package size,
/// plus its raw bytes.
/// </summary>
public class DataTableBrief {
	public string m_table_name;	//表名
	public string m_md5;	// 表md5
	public long m_timestamp;	// 表时间戳
	public int m_en_flag;	// 加密状态
	public long m_data_len;	// 静态包大小
	public byte[] m_byte_data;	// 二进制数据
	public long m_seq_num;	// 包序列
	public int m_update_type;
	public int m_dom_type;  //数据类型
	public bool m_is_bin_json; //判断是否是二进制json;
	public int m_uid;       //玩家uid
	public int m_sid;       //区服sid
}
