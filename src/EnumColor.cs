using UnityEngine;
/// <summary>
/// 颜色注册表
/// </summary>
public enum EnumColor
{
    //  ==================================================== 废弃项目->有引用

    //黑基色
    Color_GT_Black1,
    //绿基色
    Color_GT_Green1,
    //红基色
    Color_GT_Red1,
    //白基色
    Color_GT_White1,
    //白标题
    Color_GT_White2,
    //棕色
    Color_GT_Brown1,	//文字
    //棕褐色
    Color_GT_Brown2,	//对话气泡名字
    //深棕色
    Color_GT_Brown3,	//详情列表描述
    //土橙
    Color_GT_Brown4,	//时间文字
    //棕尊贵
    Color_GT_Brown5,	//详情标题
    //金土
    Color_GT_Brown6,	//装备tips的前缀颜色
    //深灰
    Color_GT_Grey1,	//按钮文字
    //紫
    Color_GT_Violet,//dailyrank 排名 名字
    //蓝
    Color_GT_Blue1,
    //亮蓝
    Color_GT_Blue2,	//详情列表文字标题
    //橙色
    Color_GT_Yellow1,	//数值文字
    //基土
    Color_GT_Yellow2,	//按钮名字
    //绿
    Color_GT_Green2,
    //红
    Color_GT_Red2,
    //白
    Color_GT_Black2,	//详情列表描述
    //亮橙
    Color_GT_Black3,	//详情标题
    //白
    Color_GT_White3,
    //橙弱化
    Color_GT_White4,	//详情列表内容
    //土橙
    Color_GT_Yellow3,	//邮件内容
    //土橙
    Color_GT_White5,	//装备详情标题
    //红的光
    Color_GT_Yellow4,	//详情进度条
    //红的光
    Color_GT_Yellow5,	//详情进度条
    //红的暗
    Color_GT_White6,	//选中的列表项加载的字体
    //红的黑
    Color_GT_White7,	//选中的列表项加载的字体
    //黄的亮
    Color_GT_White8,	// 按钮名字
    //A6361B
    Color_GT_White9,	// 武力
    //黑
    Color_GT_Black9,	// 未选中buff字体颜色
    //黄
    Color_GT_Yellow9,	// 选中buff字体颜色
    //橙黄
    Color_GT_Yellow8,	// 科技 普通升级
    //橙红
    Color_GT_Yellow7,	// 科技 重要升级
    //金黄
    Color_GT_Yellow10,	// vip  dragon  普通升级
	//绿亮荧光
	Color_GT_Green3,	// vip  dragon  普通升级
	//绿亮荧光
	Color_GT_EVENT,	// 活动提示
	/// <summary>
	/// All members take implicit values counting from 0, so inserting anywhere above shifts every
	/// later colour's number.
	/// </summary>
	Color_GT_Red3,	// 龙攻击处士兵损失提示
	Color_GT_Red4,	// 龙攻击处资源提示



    //  ==================================================== 废弃项目->无引用
    Basic,
    /// <summary>
    /// These follow on after Color_GT_Red4 in the same implicit sequence. Removing them changes
    /// nothing above, but removing ones in the middle shifts those after them.
    /// </summary>
    Button,
    Coordinate,
    ListItemTitle,
    ListItemDesc,
    InputText,
    TabSelected,
    TabUnselected,
    TimeCountDown,
    WindowTitle,
    BuildingOwnedNotMeet,
    BuildingItemNotMeet,
    BuildingResourceNotMeet,
    Skilllock,
    SkillUnlock,
    SkillFullLevel,
    ChatPrivate,
    ChatPersonal,
    Black,
    Blue,
    Cyan,
    Gray,
    Orange,
    Red,
    Violet,
    White,
    Yellow,
    TurkeyGreen,	//total
    LightYellow,	//total
    DarkBlue,
    LightOrange,

    /// <summary>
    /// Continues the same implicit numbering.
    /// </summary>
    Color_Ochre,
    Color_Brown,
    Color_Brown_1,
    Color_Brown_2,
    Color_Deep_Red,
    Color_Green,
    Color_Brown_3,
    Color_Grey,
    Color_Grey_2,
    Color_Red,
    Color_Red_1,
    Color_Blue,
    Color_Yellow,
    Color_Yellow_1,
    Color_Deep_Yellow,
    Color_Light_Yellow_2,
    Color_Orange,
    Color_Green_2,
    Color_Violet,
    Color_Violet_1,
    Color_BigRed,
    Color_DeepGrey,
    Color_Grey_3,
    Color_Green_3,
    Color_Orange_1,
    Color_Blue_1,
    Color_Yellow_2,
    Color_Grey_4,
    Color_Yellow_3,
    Color_Yellow_5,
    Color_Promote_green,
    Color_Yellow_6,
    Color_Purple,
    Color_Big_Yellow,
    Color_Violet_2,
    Color_GT_Blue3,
    Color_RT_Blue,
    Color_RT_Grey,
    Color_RT_White,

    //护国战大本
    Color_BoB_DeepRed,
    /// <summary>
    /// Last members of the enum. New colours appended here leave all existing values unchanged.
    /// </summary>
    Color_BoB_Yellow,
    Color_BoB_White
};
