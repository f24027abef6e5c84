/*
 * Three version strings carried together as one value.
 */
using UnityEngine;

public struct WhiteInfo
{
	public string req_version;
	public string raw_version;
	public string cur_version;
}
