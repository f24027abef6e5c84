public enum UPGRADE_STATUS
{
    /// <summary>
    /// Only this member is numbered; the rest count up from it, so inserting one renumbers all
    /// later members.
    /// </summary>
    CAN_UPGRADE = 0,				//可以升级
    UPGRADING,						//正在升级中
    DECONSTRUCTING,                 //正被拆除及
    LACK_SLOT,                      //没有空位
    LACK_SLOT_AND_RESOURCE,			//没有空位并且木有资源
    LACK_RESOURCE,					//资源不足
    LACK_ITEM,						//缺金条道具
    LACK_PRECONDITION,              //缺少前置条件（例如城堡等级不足）
    BLOCK_REACH_LIMIT               //功能性建筑（农田枢纽等）达到集合上限（工人上限）
}
