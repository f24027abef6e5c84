using UnityEngine;
/// <summary>
/// 要塞所有者分类
/// </summary>
public enum FORTRESS_BELONG_TYPE
{
	/// <summary>
	/// SELF is 0 and therefore the default. OTHER is 1.
	/// </summary>
	SELF	,
	OTHER	
};
