using UnityEngine;



/// <summary>
/// 编辑模式
/// </summary>
public enum EnumEditMode
{
	/// <summary>
	/// Implicit values: MOVE 0, ERASE 1.
	/// </summary>
	MOVE,//移动编辑
	ERASE,//删除编辑
}

/// <summary>
/// 音乐枚举
/// </summary>
public enum Enum_Music {

	//主场景
    none = 0,
    /// <summary>
    /// Values are explicit up to 168 and skip numbers, for example 3, 8 to 23 and 165. Members
    /// declared without a value take the previous value plus 1.
    /// </summary>
    main_scene1 = 1,								//  切换主场景音乐1
	main_scene2 = 2,								//  切换主场景音乐2
	world_scene = 4,								//  切换世界场景音乐
	start_music = 5,								//  应用启动界面进入游戏场景

	o_comming_attack = 6,							//  敌军来袭音效
	a_normal_click = 7,							//  地面点击音效
	m_war_win = 24,									//  战斗胜利

	people_talk_music = 30,							//  弹出消息框

	building_moving = 41,							//  建筑移动
	building_place = 42,							//  建筑摆放
	building_pickup = 43,							//  建筑选中

	equipment_smelt_end = 48,						//  装备熔炼完成

	/// <summary>
	/// free (49) and Free (144) differ only in case. Both are valid C# members with different
	/// values.
	/// </summary>
	free = 49,										//  免费活动音效
	jianzao = 50,									//  建造音效
	wancheng = 51,									//  完成音效
	cuihui = 52,									//  摧毁音效
	duanzao = 53,									//  锻造音效
	xunlian_1 = 54,									//  训练音效_1
	xunlian_2 = 55,									//  训练音效_2
	kill = 56,										//  击杀界面展示
	zengcha = 57,									//  增益展示
	faqizhand = 58,									//  发起战斗
	zhandguoc = 59,									//  广播经典战报（结果-战斗-时长）
	zhandover = 60,									//  战斗胜利（结算屏展示时播放）
	jishachengg = 61,								//  击杀界面击杀成功
	zhiliaokais = 62,								//  开始治疗
	lingq_1 = 63,									//  领取随机奖励
	lingq_2 = 64,									//  领取钻石奖励
	lingq_3 = 65,									//  领取资源奖励
	shuaxinrenwu = 66,								//  刷新任务
	zhiliaojiesu = 67,								//  治疗结束
	shiyongbuff = 68,								//  使用buff
	herojiadian = 69,								//  英雄加点
	shifanghero = 70,								//  释放英雄技能
	vipjiadian = 71,								//  VIP加点
	goumaichengg = 72,								//  购买成功
	renwwanc = 73,									//  任务完成
	kaisyanjiu = 74,								//  开始研究
	lianmbangz = 75,								//  联盟帮助
	tongyong = 76,									//  通用升级
	heroshengji = 77,								//  英雄升级
	shidaiguodu = 78,								//  时代过度
	taskwanc = 79,									//  任务完成（主城任务完成领取奖励时）
	guangb = 80,									//  广播英雄击杀
	sgouji = 81,									//  选择购物车
	xiaolaba = 82,									//  小喇叭播报（广播）
	danzaokais = 83,								//  单造开始
	cailiaorongh = 84,								//  材料融合
	putdianj_1 = 85,								//  普通点击_1
	putdianj_2 = 86,								//  普通点击_2
	baoshisasa = 87,								//  宝石洒洒
	putdianj_3 = 88,								//  普通点击_3
	VIPdianji = 89,									//  VIP点击
	putdianj_4 = 90,								//  普通点击_4
	diansumu = 91,									//  点树木
	dianjianzhu = 92,								//  点建筑
	dianren = 93,									//  点人物
	qiehuan = 94,									//  切换
	mail = 95,										//  邮件
	zdspeedup = 96,									//  自动加速
	qingchu = 97,									//  清除
	herofaqizhand = 98,								//  英雄发起战斗

	dragon_touch_right_wing = 100,					//主界面 右翅膀触碰
	dragon_touch_chest = 101,						//主界面 胸部触碰
	dragon_touch_left_wing = 102,					//主界面 左翅膀触碰
	dragon_touch_head = 103,						//主界面 头触碰
	dragon_stand_01 = 104,							//主界面 站'街头'
	dragon_stand_02 = 105,							//主界面 站'理头'

	dragon_scene = 108,								//主界面 展翅高飞


	unlockskill = 109,						        //解锁技能：技能分支加点成功后播放
	viplevelup = 110,				  		        //VIP升级：VIP加点成功后播放

	wanchengyanjiu = 111,					   		//完成研究：完成研究后设施中播放
	ronghe = 112,					   		        //融合：材料融合界面中播放；
	chuantuozhuangb = 113,					   		//穿脱装备：穿脱装备时播放

	dragon_feijinchangjing = 114,					//飞近你的脸(飞近有主动的意义在)
	dragon_zhanli2 = 115,							//战力释放过程(展翅并高飞的过程)
	dragon_zuozhuanxiang = 116,						//左转向
	dragon_youzhuanxiang = 117,						//右转向
	dragon_xingzou = 118,							//行走
	dragon_touch_foot_left = 119,					//右前爪 行走触碰(左右翅膀屏蔽)
	dragon_touch_foot_right = 120,					//左后爪 行走触碰(左右翅膀屏蔽)



	dragon_gongji = 124,							//主界面 使用龙攻击动作
	tips_dragon = 125,								//龙TIPS

	dragon_march = 126,							    // 龙派遣出征
	dragon_attack = 127,							// 龙战斗吼叫
	dragon_levelup = 128,							// 龙升级
	dragon_equip_shouqi = 129,						// 龙主动装备卸下
	dragon_equip_dakai = 130,						// 龙骨架被动装备变化

	chengbaoshengji = 131,					   		// 城堡升级
	qishishengji = 132,								// 骑士升级

	open_chest = 133,								// 打开宝箱
	monster_challenger_reward = 134,				// 留存打怪关卡成功

	zhiyindianji = 135,								// 指引点击

	Click_Common = 136,								// 点击通用
	Click_Guide_NewPlayer = 137,					// 点击新手指引
	Click_VIP = 138,								// 点击VIP
	Click_Gems = 139,								// 点击钻石
	Click_Menu = 140,								// 点击菜单按钮
	Click_Building = 141,							// 点击建筑物
	Click_Map = 142,								// 点击大地图特殊坐标如NC资源等
	Click_Tree = 143,								// 点击树木
	/// <summary>
	/// Different member from free above, with a different value.
	/// </summary>
	Free = 144,									// 免费
	City_Task = 		145,// 外城任务栏中任务完成
	City_Quest = 		146,// 外城quest完成
	Collect_Quest = 	147,// 收集quest提示

	Refresh_Quest = 	148,// 刷新任务
	VIP_Level_Up = 		149,// VIP升级至VIP1小于VIP1
	Help_Alliance = 	150,// 帮助联盟
	Ask_For_Help = 		151,// 申请帮助
	Unlock_Skill = 		152,// 解锁技能
	Start_to_Forge = 	153,// 开始锻造
	Start_to_Build = 	154,// 开始建造
	Start_to_Heal = 	155,// 开始治疗
	Start_to_Attack_Tips = 156,// 出征

	Attacking_City = 157,// 收到攻击预警时 播放

	Open_Chest = 158,// 打开宝箱
	Cut_Tree = 159,// 砍倒树木

	Collect_Alliance_Gift = 160,// 收集联盟赠礼提示
	Collect_Mystery_Gift = 161,// 收集神秘礼物提示
	Collect_Mail_Gift = 162,// 收集邮件奖励提示
	
	Mail_Alert = 163,// 收到邮件时
	Speed_Up = 164,// 使用加速沙漏

	/// <summary>
	/// 165 is skipped, so Inlay_Crystal is 166.
	/// </summary>
	Inlay_Crystal = 166,// 镶嵌水晶 
	Destroy_Crystal = 167,// 摧毁水晶
	Remove_Crystal = 168,// 拆除水晶 

	/// <summary>
	/// No explicit values from here on, so this is 169 and the rest count upward. The last member,
	/// common_msg_sound, is 187. Inserting or removing a member here shifts every later value.
	/// </summary>
	dragon_attack_prepare, // 龙开启技能，准备攻击
	dragon_attack_normal, // 龙攻击
	dragon_attack_double, // 龙攻击双倍角度
	dragon_attack_raid, // 龙攻击扫荡
	dragon_attack_heavy, // 龙攻击重击
	dragon_attack_crit, // 龙攻击暴击
	dragon_attack_levelup, // 龙攻击升级
	dragon_attack_monster_dead, // 龙攻击怪物死亡
	dragon_attack_elite_monster_appear, // 出现精英怪物
	

	/// <summary>
	/// Continues the implicit run: 178.
	/// </summary>
	DragonTrail_Attack,// 沿途击杀石巨人
	DragonTrail_StoneMonsterDead,// 石巨人死亡时

	/// <summary>
	/// Implicit: 180 and 181.
	/// </summary>
	Click_Building_1,
	Click_Building_2,

	/// <summary>
	/// Implicit: 182 and 183.
	/// </summary>
	Gift_Open_1,// 礼物盒打开
	Gift_Open_2,// 同上
	
	/// <summary>
	/// Implicit: 184.
	/// </summary>
	dig_gem,// 挖宝石

	/// <summary>
	/// Implicit: 185.
	/// </summary>
	Gift_Open_3_01,// 打开礼物盒3

	/// <summary>
	/// Implicit: 186 and 187. Appending after these leaves the earlier values unchanged.
	/// </summary>
	current_msg_sound,
	common_msg_sound,

	/// <summary>
	/// Implicit: 188. The sound of a refused action (a building that cannot be placed).
	/// </summary>
	wuxiao,// 无效
}

/// <summary>
/// Every value is explicit, so declaration order does not affect the numbers, and values can appear
/// out of numeric order.
/// </summary>
public enum ERR_CODE
{
    /// <summary>
    /// SUCCESS is 0, which is also default(ERR_CODE).
    /// </summary>
    SUCCESS                 = 0,
    OK                      = SUCCESS,
    ERR_CODE_NONE           = SUCCESS,
    CONFIRM_DELETE_MAILS    = 8,
    /// <summary>
    /// Codes from 10000 upward are grouped by range: 10000s here, 20000s next, then 30001 and the
    /// 40000s.
    /// </summary>
    UNEXPECTED = 1000,
    NET_ERROR = 10000,
    TROOP_SLOT_LACK = 10001,
    MARCH_SLOT_LACK = 10004,
    TROOP_OVER_LOADED = 10005,
    LAB_NOT_BUILDED = 10007,
    TEXT_INPUT_INVALID = 10008,
    TROOP_SIZE_ZERO = 10009,
    RECHARGE_FAIL = 10014,
    NO_SCOUT_RESEARCH = 10015,
    BUILD_BUILDING_FIRST = 10018,
    EMPTY_MAIL = 10020,
    ALLIANCE_RESOURCE_ERROR = 10027,
    NO_SELECT_TROOP_ERROR = 10028,
    SAME_NAME_NOT_CHANGE = 10032,
    CAN_NOT_PAY = 10037,
    CAN_NOT_GET_PRODUCT_LIST = 10038,
    MAIL_HAS_INCRRECT_NAME = 10039,
    HEAL_SLOT_LACK = 10043,
    NO_BUILDPLACE = 10075,
    DISK_OVERLOAD = 10096,//磁盘空间不足
    APPLE_NOT_INIT = 10102,	//ios还没有初始化sdk
    APPLE_INIT_FAIL = 10103,//ios初始化sdk失败
    APPLE_PURCHASE_FAIL = 10104,//ios内购失败
    SERVER_PURCHASE_FAIL = 10105,//服务器处理内购失败
    MAX_MARCH_NUM = 10107,
    MAX_TROOP_NUM = 10108,
    NO_ALLIANCE_MEMBER = 10109,
    APPLE_PURCHASE_CANCEL = 10110,//ios内购取消
    NO_HERO = 10111,
    BUILDING_BE_REMOVE = 10113,
    NO_SELECT_RESOURCE = 10114,
    MARKET_LEVEL_LIMIT = 10115,
    MAIL_RECEIVER_NAME_EMPTY = 10116,
    MARCH_SIZE_LIMIT = 10118,
    INVALID_USER_NAME = 10123,
    MAIL_HAS_TOO_MANY_RECEIVERS = 10124,
    HERO_EQUIP_POS_LOCK = 10125,
    NO_EQUIP_OF_THIS_PART = 10126,
    CANCEL_CONFIRM = 10129,
    DESTORY_CANCEL_CONFIRM = 10134,
    AGE_CHANGE_CONFIRM = 10136,
    EDIT_CANCLE_CONFIRM = 10137,
    STAR_MAIL = 10138,//无法删除加星邮件
    NO_JOIN_ALLIANCE = 10139,
    CONFIRM_DELETE_MAIL = 10140,
    ALLIANCE_NAME_NICKNAME_EMPTY = 10143,
    ALLIANCE_HAS_REQUEST = 10144,
    NO_BLACKSMITH_FOR_EQUIP = 10145,
    UNCLAIMED_REWARDS_MAIL = 10146,
    ALLIANCE_NICK_NAME_LENGTH = 10148,
    ALLIANCE_PROTMOE_CHANCELLOER = 10149,
    ALLIANCE_DIPLOMACY_NOT_CHANGE = 10150,
    ALLIANCE_REQUEST_EXPIRED = 10151,
    ALLIANCE_VICE_CHANCELLOR_LIMIT = 10152,
    RALLY_REINFORCE_LIMIT = 10153,
    RALLY_PRIVATE_LOCK = 10154,
    COORD_NOT_EXIST = 10155,
    JOIN_ALLIANCE_TO_RALLYWAR = 10156,
    JOIN_ALLIANCE_TO_EVENT = 10157,
    RESOURCE_NOT_OPEN = 10159,
    NO_RESOURCE_BUILDING = 10160,
    NO_BLACKSMITH = 10161,
    NOT_REACH_RESOURCE_AGE = 10162,
    OVER_REINFORCE_LIMIT = 10163,
    LACK_MOVE_SVR_ITEM = 10164,
    RALLY_WAR_CITY_LV = 10165,
    JOIN_ALLIANCE_TO_ATTACK_SCOUT = 10166,
    SVR_CHANGE_HAS_MARCH_LIST = 10167,
    SVR_CHANGE_HAS_REINFORCE = 10168,
    SVR_CHANGE_HERO_CAPTURED = 10169,
    SVR_CHANGE_CAPTURE_OTHER_HERO = 10170,
    INPUT_NULL_EMPTY_TEXT = 10171,
    CHOSE_NO_TROOP = 10173,
    PLAYER_ALREADY_HAVE_TITLE = 10175,
    SERVER_NOT_EXIST = 10176,
    CANT_ADD_DRAGON_POINT = 10180,
    NO_EQUIP_TIPS = 10182,
    SVR_CHANGE_JOIN_ALLIANCE = 10183,
    JOIN_ALLIANCE = 10184,
    OVER_MAX_MARCH_DISTACE = 10185,
    MARCH_OUT_OF_RANGE = OVER_MAX_MARCH_DISTACE, // a transport beyond its reach or kingdom
    RESEARCH_NOT_BUILD = 10186, //未建造研究院
    FORGE_NOT_BUILD = 10187,    //未建造锻造场
    CITYWALL_NOT_BUILD = 10188, //未建造城墙
    MOVE_CITY_SAME_SVR = 10189, //原地搬迁
    COORD_NOT_EXIST_ONE = 10190,
    SERVER_NOT_EXIST_ONE = 10191,
    REINFORCE_NO_EMBASSY = 10192,   //目标没有大使馆增援失败
    TRANSPORT_NO_MARKET = 10193,    //目标没有市场运输失败
    ADD_MARCH_SIZE_LIMIT = 10194,
    ACTION_TASK_NOT_EXIST = 10195,
    RALLY_WAR_NO_EMBASSY = 10196,   //目标库没有大使馆战争失败
    ALLIANCE_REQUEST_MARKET = 10197,    //市场满
    CONFIRM_JOIN_ALLIANCE = 10198,
    ALLIANCE_NOTICE_TOP_NUM_MAX = 10200,    //置顶数超订
    ALLY_PRESTIGE_NOTICE_QUANTITY_EXCEEDED_LIMIT = ALLIANCE_NOTICE_TOP_NUM_MAX, // the wall's pinned messages are at the limit
    ALLIANCE_NOTICE_CONTENT_EMPTY = 10201,  //公告为空
    BLOCK_SELF = 10202,
    CANNOT_EQUIP_HERO_ESCORT = 10203, //龙飞机
    CANNOT_EQUIP_HERO_DEAD = 10204,   //龙死亡
    TARGET_IS_IN_OTHER_SVR = 10205,   //错服

    MUST_SELECT_KNIGHT = 10206,    //没有选择骑士
    THRONE_TRANSPORT_NO_MARKET = 10207,     //目标没有市场运输失败
    KNIGHT_EXP_MAX = 10208,     //骑士经验已超上限
    NO_DRAGON = 10209,     //没有龙
    MANOR_DONATE_DISPEAR = 10211,  //工会庄园捐赠失败


    CASTAL_LEVEL_NOT_ENOUGH = 10212, // 城堡等级不够
    CANT_NOT_TRANSPORT_TO_UNLEVELUP_CASTLE = CASTAL_LEVEL_NOT_ENOUGH, // transport without a castle, to the start position

    CANT_UNLOCK_PERSONAL_SLOT = 10214,     //个人队列位都已开
    EDIT_IN_MAIN_SCENE = 10215,    //在主场景

    TRANSPORT_NO_HOTEL = 10216,   //目标没有聚集地运输失败
    TRANSPORT_SIZE_LIMIT = 10217,  //超过运输上限
    MARCH_TSANSPORT_LIMIT = TRANSPORT_SIZE_LIMIT,
    NO_FREE_KNIGHT = 10218,  //没有空闲骑士
    RESOURCE_LACK_CLIENT = 10219, //客户端资源不足提示
    RALLY_WAR_UNLOCK_DRAGON = 10220, //全服领主战还有一条龙未解锁
    THRONE_TRANSPORT_NO_HOTEL = 10221,     //目标没有市场运输失败
    MAIL_TO_LONG = 10223,     //长度超出限制
    MAIL_LINE_TO_MUCH = 10224,     //长度超出限制

    CAN_NOT_SELECT_DRAGON_MARCHING = 10225,//龙无法攻击
    CAN_NOT_SELECT_DRAGON_CATCH = 10226,//龙无法攻击
    CAN_NOT_SELECT_DRAGON_DEAD = 10227,//龙无法攻击
    CAN_NOT_SELECT_DRAGON_LOCK = 10228,//龙无法攻击

    REINFORCE_NO_RALLY_FIELD = 10230,   //目标没有聚集地增援失败
    MOVE_TO_SWAMP_CONFIRM = 10231,	//“荒地部队越少，荒地重生时间越长，确定搬迁吗？”
    MOVE_TO_SWAMP_WITH_NEWHAND_PROTECT = 10232,	//“城池内部队越少，新手保护时间会被消耗越快”
    MOVE_TO_NORMAL_CONFIRM = 10233, //“您确定搬迁到普通土地吗？”
    HAS_SPONSORED_A_RALLYWAR = 10234,   //集结不能发起1次以上
    UNDER_PROTECT_CANT_REINFORCE = 10235, //联盟成员在保护期间无法增援
    THRONE_REINFORCE_REACH_LIMIT = 10240, //王座增援次数已满
    ONLY_REINFORCE_ONE_PLAYER_ONCE = 10241, //个人只能同时增援一个人
    ONLY_REINFORCE_THRONE_ONCE = 10242, //同时只能增援王座一次
    FILE_UNAUTHORIZED = 10243, //上传图片，文件未授权
    VIP_POINT_FULL = 10244,//vip加点已满
    VIP_STAGE_LOCK = 10245,//新vip金字塔尖的功能 vip10以下不可激活
    NEED_TRIAL = 10251,	//体验服没有参加过正式服不能激活活动300本
    CAN_NOT_MOVE = 10255,//沸腾之夜期间，不能搬迁
    CAN_NOT_REINFORCE_THRONE = 10257,	//不能点增援自己的王座
    TROOP_OUTSIDE_MAP = 10258,//部队在世界地图外能/不能执行以下操作

    MOVE_MUTI_BUFF_CRYSTAL = 10259,	//“己方占有的水晶只有1种度过和平期后会亏损增幅，水晶多于1种不会亏损”

    RALLY_ATTAK_NOW = 10260,	//集结马上开始
    CONFIRM_USE_POTION = 10261,	//“使用操作龙？确认使用吗？”
    HAS_USE_KILL_POTION = 10262,	//只能同时激活一种杀戮药水
    DRAGON_NOT_CAPTURED = 10263,	//假如该龙正在城堡中，则提示：
    DRAGON_LOCKED = 10265,	//被锁定的龙不可用
    RESEARCH_LOCKED = 10266,//正在升级的科技无法再次查看升级界面
    ACTIVE_EX_BUILD_QUEUE = 10267,//您有额外的建造队列正在开启中，请稍后再试！
    ACTIVE_EX_RESEARCH_QUEUE = 10268,//您有额外的研究队列正在开启中，请稍后再试！
    EX_QUEUE_ITEM_HAS_USE = 10269,//您有额外的研究队列正在开启中，请稍后再试！
    CORRECT_TRAIN_NUM = 10270,          //修正士兵输入数量
    UNLOCK_DRAGON_TO_USE_SKIN = 10271,         //皮肤碎片-皮肤未解锁
    SKIN_CANT_CHANGE_DRAGON_MARCHING = 10272,   //皮肤碎片-发起攻击后将不能更换皮肤
    SKIN_CANT_CHANGE_DRAGON_DEAD = 10273,  	    //皮肤碎片-该龙死亡时将不能更换皮肤
    SKIN_CANT_CHANGE_DRAGON_ARRESTED = 10274,   //皮肤碎片-该龙被扣留时将不能更换皮肤
    CANT_SELECT_AL_TASK = 10275,   //联盟任务无法手动选择（未揭晓）
    BIRTHDAY_FORMAT_ERR = 10276,   //领主生日格式错误
    PLAYER_ALREADY_HAVE_SUPER_TITLE 	= 10277, // 领主头衔--已经获得不可转移的尊享号
    KINGDOM_ALREADY_HAVE_SUPER_TITLE 	= 10288, // 领主头衔--本王国已经存在一个不可转移的尊享号

    BEGINNER_CANT_MOVE_KINGDOM = 10289, // 当前新手保护中，无法搬迁到VIP王国
    CANT_MOVE_TO_EVENT_KINGDOM = 10290 ,// 本次活动期间无法搬迁到当前王国
    WILL_GET_RENAME_TITLE = 10291,

    HAS_GOT_RENAME_TITLE = 10292, // 您已获得改名卡头衔，不可重复获取
    /// <summary>
    /// These client codes are paired with the server codes named in the comments, so each pair must
    /// stay in step.
    /// </summary>
    REACH_MAX_REVIVING_QUEUE = 10293, // 对应GS错误码1169
    REVIVE_TROOP_QUEUE_HAS_EXPIRE = 10294, // 对应GS错误码1166
    SURE_ABANDON_TROOP = 10295,  // 对应GS错误码1170
    REVIVE_TROOP_RESOURCE_NOT_MEET = 10296, // 对应GS错误码1165

    GEM_NOT_ENOUGH = 10297, // 钻石不足
    MEMBER_GIFT_HAS_EXPIRE = 10298, // 会员礼包过期

    CANT_MOVE_OUT = 10299,	// 跨服战报名时不可搬迁
    VIP_UNACTIVE = 10300,	// VIP失效自动回退不能补足就让战斗继续进行
    CRYSTALNUM_NOT_MEET = 10301,	//检查水晶数量
    CRYSTAL_PLAN_INVALID = 10302,	//配置中水晶个数不符等
    NEED_GEM_TO_REMOVE_CRYSTAL = 10303,	//钻石不足取出并关闭
    CRSYAL_PLAN_SPECIAL_CONFIRM = 10304,	//水晶升级特殊提示
    CRYSTAL_PLAN_COMMON_CONFIRM = 10305,	//水晶升级通用提示
    RESET_CRYSAL_PLAN = 10306,	//水晶升级重置方案提示
    MEMBER_GIFT_NOT_EXIST = 10307,  //会员礼包过期
    ALLY_HAS_NOT_RECEIVED_ASSIGNED_SUPPORT = MEMBER_GIFT_NOT_EXIST, // a member gift that brought no reward
    NOT_HAVE_CRYSTAL = 10308,	//未拥有该类型水晶
    CRYSTAL_PLAN_NOT_SET_NEED_GEM = 10309,	//水晶方案里有没有镶嵌的水晶，提示检查或温馨提示需要消耗钻石
    HAS_SAME_TYPE_CRYSTAL = 10310,	//已经有同类型的水晶
    SAME_CRYSTAL_LEVEL_TOO_HIGH = 10311,	//同类型的水晶等级必须高于而不能相等
    BUILDING_TASK_HAS_FINISH = 10312,	//设施教学任务已完成
    CRYSTAL_PLAN_NOT_SET = 10313,	//水晶方案不完整提示检查
    VIP_NOT_MEET_TO_TROOP_PRESET = 10314,	//vip未达到不可设置
    TROOP_PRESET_NOT_SAVE = 10315,	//设置了方案未保存  清除时需要二次确认

    CLEAR_TROOP_PRESET = 10316,	//不把方案里的部队放到城外则无法从城内调出
    TROOP_NUM_NOT_MEET = 10317,	//当前部队数量不足 方案中原有部队
    RESET_TROOP_PRESET = 10318,	//重置部队编制方案  带方案名称和名称数字
    ALLIANCE_THEME_CLAIM_TIPS = 10319,

    TROOPPRESET_EMPTY = 10320,//清空当前方案提示“清空后该方案内所有数据都将清空不可恢复，请二次确认！
    //清空带方案编号提示确定还是算了”
    FORTRESS_CAN_ONLY_MOVE_TO_PLAIN = 10321,    //要塞只能搬迁到平原
    FORTRESS_OCCUPIED_BY_OTHER = 10322,     //要塞已被占领
    FORTRESS_CANT_MOVE_DURING_EVENT = 10323,    //同运输要塞不可搬迁
    CANT_RALLYWAR_ATTACK_SCOUT = 10324, //侦察不能参与全服战，此错误码操作不能联盟广播
    FORTRESS_BUILD_REQ_NOT_MET = 10325,     //要塞建造条件还未满足
    FORTRESS_NOT_OCCUPIED_BY_SELF = 10326,     //要塞未被本人占领
    RESOURCE_STATION_OR_MONSTER_NEST_NOT_EXIST = 10328,	//资源站和魔物巢
    AVA_CANT_DRAW_RESOURCE_STATION = 10329,//不能拆除资源战
    AVA_AND_NOT_AVA_ACTION_LIMIT = 10330, //正在行军中拆除大使馆王座失败了，原因如果被攻击了是错误码：“对方投降了，请求失败”
    CANT_RALLYWAR_ATTACK_SCOUT_THRONE	=	10331,	//不能攻击侦察王座
    CANT_DELETE_DECORATION	= 10332,	//不能移除装饰物（TILE_RESOURCE）

    VIP_NOT_REACH_OR_UNACTIVE	= 10333,	//非VIP或VIP未激活
    REQUIRE_CITY_CENTER_OF_LV_5 = 10334, //建造、驻扎军队、修理城墙、驻扎陷阱前置需要指挥中心5级

    REQUIRE_MAGE_GUILD = 10336, //建造驻扎陷阱前置建筑法师塔

    HAS_STRIPPING_CORE = 10337, //建造驻扎陷阱前置已有剥夺核心

    PLAYER_ALREADY_HAS_OVERLORD_TITLE = 10338, // 个人已获得世界之王头衔

    CANT_ATTACK_OTHER_ZONE = 10341, //埃肯不能参与熔炉远征联赛
    CANT_ATTACK_OTHER_ZONE_IRON_THRONE = 10342, //正统之争，一方工业王国参与活动，则该分组只有工业王国玩家可以参加

    HAS_OCCUPY_ONE_CAPITAL = 10343, // 已有王都 不可重复占领

    SERVER_ALREADY_HAS_OVERLORD_TITLE = 10344, // 服务器已经获得世界之王头衔

    CANT_REFONFERCE_OTHER_ZONE = 10345, // 不能增援敌对王国占领的王都无法进入

    NOT_IN_THE_ALLIANCE = 10346, // 不在联盟中

    CAN_NOT_MANAGE = 10347,
    NOT_HAVE_BUILDING_ACTIVE_QUEUE= 10348,// 没有闲置的日常建筑队列
    BUFF_AREA_NOT_ACTIVE = 10349,// 还没有激活，赶快去提升你的科技和太阳城等级吧！

    NOT_HAVE_ALLIANCE_BUILDING_QUEUE= 10350,// 没有闲置的联盟建筑队列

    // 客户端错误码10001-29999
    TRANSPORT_COORD_INVALID = 20000,	// 不可运输荒地
    CANT_NOT_TRANSPORT_TO_NOBODY = TRANSPORT_COORD_INVALID, // transport without a castle, to a tile of no one
    /// <summary>
    /// Coordinate-validity codes are kept together at 20000 to 20004.
    /// </summary>
    ATTACK_COORD_INVALID = 20001,
    REASSIGN_COORD_INVALID = 20002,
    REINFORCE_COORD_INVALID = 20003,
    MOVE_CITY_COORD_INVALID = 20004,	// 不可搬迁荒地

    KNIGHT_UNVAILABEL = 20005,      //骑士已暗杀
    PLAYER_NAME_EXIST = 20006, 	//"领主名不可用"
    TARGET_UNDER_PROTECT = 20007, 	// 目标在新手保护中
    RESOURCE_LACK = 20008, 	//资源资源／钻石不足
    GEM_LACK = 20009, 	//钻石不足
    TROOP_LACK = 20010, 	//兵力不足
    /// <summary>
    /// Declared out of order: 20014 sits between 20010 and 20011. Look codes up by value, not by
    /// position.
    /// </summary>
    ITEM_LACK = 20014, 	//道具不足
    MAIL_RECEIVER_INVALID = 20011, 	//收件人列表错误
    HAS_LOG_IN = 20012,	//已经登录 - 注册接口用到
    POPULATION_LACK = 20013,		//人口不足
    ALLIANCE_NAME_EXIST = 20015,	// 联盟名已存在
    YOURSELF_UNDER_PROTECT = 20016,	// 目标在新手保护中
    NEW_HAND_PROTECTING = YOURSELF_UNDER_PROTECT,
    GEM_SEQ_NO_INVALID = 20017, //充值平台流水号错误
    CAN_NOT_LEAVE_ALLIANCE = 20018, //还有未结束袭击时，无法退出或解散公会
    POPULATION_OVERLOAD = 20019, 	//人口过载
    ALLIANCE_OVERLOAD = 20020,		//联盟人数过载
    HAPPYNESS_OVERLOAD = 20021,		//幸福值过载
    KNIGHT_EXP_OVERLOAD = 20022,//骑士升级达到上限
    NO_DESTROY_ITEM = 20023,//使用最后一个建筑时尝试拆除
	PLAYER_NAME_RESERVED = 20024, //名字只能改一次
	TO_END_PEACE_TIME = 20025, //不许使用和平buff
	NOT_IN_ALLIANCE = 20026,	//未在联盟中
	THE_PALYER_IS_NOT_IN_ALLIANCE = 20027,	//对方未在联盟中
	THE_ALLIANCE_NOT_EXIST = 20028,	//不存在该联盟
	HAS_ALLIANCE_ALREADY = 20029,	//已经有联盟了
	NO_EMPTY_SPACE = 20054,	//城堡没有空地
	TARGET_CONSULATE_NOT_EXIST = 20103,	//目标已被拆除
	ALLIANCE_CASTLE_LEVEL_LOWER5 = 20105,	//被袭击后24小时内城堡等级提升到6级后才能创建联盟
	LOBBIE_ARE_OVER_FLOW = 20106,	//大厅已满
	ALREADY_IN_RALLY_WAR = 20107,	//已经参加了，避免手动了、避免包袱发了2次
	SURE_USE_ITEM = 20116,	//是否使用音乐盒
	DRAGON_FULL_HP = 20119,//btn_dragon_fly详情
	EQUIP_NOT_ENOUGH_PACKAGE_SLOT = 20128,	//装备背包已满
	SHUT_DOWN_FUNCTION = 20161, //功能被关闭
	DRAGON_HALL_CAPACITY_LIMIT = 20162, //龙的上限由龙巢等级决定
	EQUIP_EVENT_LOAD_FAILED = 20163, //活动资源下载失败
	HAVE_NO_EQUIPMENT = 20164, //无装备
	NO_EQUIPMENT_AVAILABLE = 20165, //装备不可选择
	NO_EQUIPMENT_PACKAGE = 20172, //使用背包找不到装备
	/// <summary>
	/// 20217 is declared before 20177. The explicit values keep both correct.
	/// </summary>
	SELF_CONSULATE_NOT_EXIST = 20217,	//大使馆未建造
    NO_RALLY_FIELD = 20177,	//人口未迁入
	EQUIP_GRIDE_NOT_ENOUGH = 20505, //装备栏位不足
	ABSORB_NOT_OPEN = 20512,	//备选装备未开启
	BETTING_CLOSED = 20575,	//竞猜活动已经关闭了 刷新界面
	SERVER_NOT_ACTIVE = 20582,//跨服没有集结地	
	CANNOT_BUY_SELF_GOODS = 20594,//不允许购买自己服务器的商品
	FRIEND_AMOUNT_LIMIT	=	20603,	//好友数量已达上限
	CHAT_GROUP_AMOUNT_LIMIT	=	20608,	//群聊创建数量已达上限
	FRIEND_STARRED_LIMIT	=	20613,	//领主收藏数量已达上限
	GROUP_STARRED_LIMIT		=	20620,	//群聊收藏数量已达上限
	IN_OTHER_BLOCK_LIST		=	20622,	//对方已经被其他人屏蔽
	DISCOUNT_EVENT_END = 20638, 	//限时折扣结束
    // 本地客户端错误码
    DATA_OUT_OF_DATE = 30001, //服务器数据过期

    // 更新官方开发服务器错误
    SYS_ERROR = 40000,	
	/// <summary>
	/// Starts from 40000 (SYS_ERROR) and continues consecutively through 40018.
	/// </summary>
	DATA_ERROR = 40001,		//服务器数据错误
	NO_SAVE_PROGRESS = 40002,			//该账号没有保存的进度
	PROGRESS_ALREADY_BOUNG = 40003,		//该账号绑定进度
	INVALID_MAIL = 40004,				//无效的邮箱
	MAIL_ALREADY_REGISTED = 40005,		//该邮箱已经被注册
	MAIL_NOT_REGISTED = 40006,			//邮箱没有被注册
	PASSWORD_ERR = 40007,				//用户密码错误
	INVALID_LOGIN = 40008,				//未登陆
	NOT_BOUNG_ANY_PROGRESS = 40009,		//账号没有绑定任何进度
	NOT_BOUNG_CUR_PROGRESS = 40010,		//账号没有绑定当前进度
	REQUEST_EXPIRED = 40011,			//请求过期
	INVALID_REQUEST = 40012,			//请求无效
	MAIL_ALREADY_BOUNG = 40013,			//邮箱已经绑定
	ENTER_PASSWORD_INCONFORMITY = 40014,//两次输入的密码不一致
	MAIL_FOMAT_ERR = 40015,				//邮箱格式不正确
	/// <summary>
	/// A success notice that uses the error-code channel, so not every code in this range means
	/// failure.
	/// </summary>
	CHANGE_PASSWORD_SUCCESS = 40016,	//修改密码成功
	MULTI_DEVICE_LOGIN_ERR = 40017,		//账号已经在别的设备上登陆
	PASSWORD_FORMAT_ERR = 40018,		//密码格式不正确
};

/// <summary>
/// 输入错误类型
/// </summary>
public enum EnumErrType
{
	/// <summary>
	/// Implicit values 0 to 5. default(EnumErrType) is name_empty_err, not none, so an unset field
	/// reads as an empty-name error.
	/// </summary>
	name_empty_err,			// 名字为空
	name_short_err,			// 名字过短
	name_sp_char_err,		// 含有特殊字符
	name_length_err,		// 名字过长
	mail_reciever_empty,	// 收件人列表为空
	/// <summary>
	/// none is the last member (5). Adding members before it changes its value.
	/// </summary>
	none					// 无效
};
