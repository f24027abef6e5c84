using UnityEngine;

/// <summary>
/// 锻造操作类型
/// </summary>
public enum FORGE_ACTION_TYPE
{	
	/// <summary>
	/// 装备吸收，1代吸收3代.
	/// </summary>
	ABSORB		,
	
	/// <summary>
	/// 装备融合，2代则融合3代.
	/// </summary>
	MERGE			,
	
	/// <summary>
	/// 紫色装备吸收.关联蓝色装备
	/// </summary>
	COMBINE		,
	
	/// <summary>
	/// 基础锻造，下一代装备.
	/// </summary>
	UPGRADE		
};
