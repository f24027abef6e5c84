/*
 * Pairs two int markers with a nested WhiteInfo value.
 */
using UnityEngine;

public struct WhiteInfoBrief 
{	
	public int is_white;
	public WhiteInfo info;
	public int m_isWhite; //是否在白发表设备的标识。is_white这个是android下的偷懒的产物，ios下不用这个字段，用info来解析出来多有用到的参数，且都带有后缀md5加密过的。
}
