using UnityEngine;

/// <summary>
/// 过滤器类型
/// </summary>
public enum FILTER_TYPE 
{
    /// <summary>
    /// Implicit values 0 to 2.
    /// </summary>
    EQUIP_POS        ,
    BUFF_TYPE        ,
    FORGE_STATUS     
};
