using ProtoBuf;

namespace KKNetworkProtocol
{
	//协议号枚举
	public enum ProtocolId
	{
		//网络连接失败, 断线处理
		E_NETWORK_FAILED_4 = 4,
		
		//session id 不能使用了
		E_SESSION_EXPIRED_101 = 101,	
		
		//保持连接请求
		E_HEART_BEAT_1000 = 1000,
		
		//请求登录服
		E_LOGIN_GAME_SERVER_1001 = 1001,	
		
		//请求创建角色
		E_CREATE_PLAYER_1002 = 1002,
		
		//上送push key
		E_SEND_PUSH_KEY_1003 = 1003,
		
		//请求重连
		E_RELOGIN_1004 = 1004,
		
		//读取玩家数据
		E_READ_PLAYER_ALL_DATA_1005 = 1005,
		
		//创建角色失败
		E_CREATE_PLAYER_1006 = 1006,
		
		//建筑信息请求
		E_BUILDING_MSG_1101 = 1101,
		
		//升级建筑
		E_UPDATE_BUILDING_1102 = 1102,
		
		//恢复精力
		E_RECOVER_BUILDING_1103 = 1103,
		
		//功能开放
		E_FUNCTION_OPEN_6703 = 6703,
		
		//请求LCS黑市(兔子)道具
		E_RISKER_SHOP_MSG_1121 = 1121,
		
		//购买LCS黑市(兔子)道具
		E_BUY_RISKER_ITEM_MSG_1122 = 1122,
		
		//更新黑市道具
		E_UPDATE_ADVENTURE_SHOPPING_LIST_ITEM_1123 = 1123,
		
		//VIP商店信息请求
		E_VIP_SHOP_MSG_1231 = 1231,
		
		//更新VIP商品信息
		E_UPDATE_VIP_SHOP_1233 = 1233,
		
		//购买VIP商品
		E_BUY_VIP_ITEM_1232 = 1232,
		
		//请求更新一个储矿
		E_UPDATE_TOTAL_GEN_MINE_ORE_1161 = 1161,
		
		//收集储矿
		E_RECEIVE_MINERAL_1162 = 1162,
		
		//请求训练所
		E_GET_TRAINING_MSG_1131 = 1131,
		
		//开始训练
		E_START_TRAINING_MSG_1132 = 1132,
		
		//取消训练所
		E_CANNEL_TRAINING_MSG_1133 = 1133,
		
		//领取交易所
		E_RECEIVE_TRADE_MSG_1171 = 1171,
		
		//开始交易
		E_START_TRADING_MSG_1172 = 1172,
		
		//光明殿刷新交易时间
		E_SPEED_TRADING_MSG_1173 = 1173,
		
		//取消交易
		E_CANNEL_TRADING_MSG_1174 = 1174,
		
		//完成交易, 自动推送
		E_FINISH_TRADING_MSG_1175 = 1175,
		
		//领取章节奖励
		E_RECEIVE_CHAPTER_REWARD_1211 = 1211,
		
		//发送推送开关设置
		E_SETTING_PUSH_MSG_6001 = 6001,
		
		//获得推送开关设置
		E_GET_SETTING_PUSH_MSG_6005 = 6005,
		
		//重命名
		E_CONFIRM_RENAME_MSG_6002 = 6002,
		
		//修改玩家头像
		E_MODIFY_PORTRAIT_MSG_6003 = 6003,
		
		//修改玩家头像框
		E_MODIFY_FRAME_MSG_6004 = 6004,
		
		//兑换cdkey
		E_EXCHANGE_CDKEY_MSG_6101 = 6101,
		
		//提交bug
		E_SUBNIT_BUG_MSG_6201 = 6201,
		
		//黑名单刷新
		E_BLACK_LIST_MSG_5005 = 5005,
		
		//直接发送跑马灯内容
		E_MARQUEE_CONTENT_MSG_5006 = 5006,
		
		//获取通知
		E_GET_NOIICE_MSG_6507 = 6507,
		
		//主动搜索劫掠对象
		E_GET_PLUNDER_MSG_1621 = 1621,
		
		//获取劫掠对象详细数据
		E_GET_PLUNDER_TARGET_MSG_1622 = 1622,
		
		//开始劫掠
		E_START_PLUNDER_MSG_1623 = 1623,
		
		//结束劫掠
		E_END_PLUNDER_1624 = 1624,
		
		//打开劫掠宝箱
		E_OPEN_PLUNDER_BOX_MSG_1625 = 1625,
		
		//请求个人劫掠记录（玩家操作时）
		E_GET_PLUNDER_RECORD_MSG_1605 = 1605,
		
		//请求荣誉商店（选项卡切换时请求）
		E_GET_HONOR_SHOP_MSG_1608 = 1608,
		
		//刷新荣誉商店（手动+自动）
		E_REFRESH_SHOP_MSG_1609 = 1609,
		
		//购买荣誉商品
		E_BUY_ITEM_MSG_1610 = 1610,
		
		//请求竞技场商店（选项卡切换时请求）
		E_GET_REAL_PVP_SHOP_1612 = 1612,
		
		//刷新竞技场商店（手动+自动）
		E_REFRESH_SHOP_MSG_1613 = 1613,
		
		//购买竞技场商品
		E_BUY_ITEM_MSG_1614 = 1614,
		
		//恢复地图体力成功
		E_RECHARGE_LIGHTTOWER_MSG_1181 = 1181,
		
		//恢复地图体力失败
		E_RECHARGE_LIGHTTOWER_MSG_1182 = 1182,
		
		//锻造装备
		E_FORGING_EQUIPMENT_1141 = 1141,
		
		//玩家信息
		E_PLAYER_INFO_8100 = 8100,
		
		//更新英雄雕塑
		E_STATUE_INFO_2014 = 2014,
		
		//冠军赛信息
		E_CHAMPION_INFO_2501 = 2501,
		
		//冠军赛守护者重置
		E_CHAMPION_RESET_2506 = 2506,
		
		//冠军赛精灵右侧位次id编辑
		E_CHAMPION_RESET_FORMATION_2507 = 2507,
		
		//活动冠军赛黑卡
		E_CHAMPION_ACTIVE_BLACKMAN_2508 = 2508,
		
		//获取章节信息（包括大章节、小章节、切换章节类型）
		E_GET_CHAPTERS_1201 = 1201,
		
		//挑战小关卡
		E_START_BATTLE_1202 = 1202,
		
		//结算
		E_BATTLE_RESULT_1203 = 1203,
		
		//玩家精灵信息同步
		E_CHARACTER_DATA_1400 = 1400,
		
		//获取精灵详细信息
		E_GET_CHARACTER_LIST_1401 = 1401,
		
		//使用经验药水提升精灵成长经验
		E_CHARACTER_USING_EXP_POTION_1402 = 1402,
		
		//整体升级精灵数值
		E_CHARACTER_IMPROVE_1403 = 1403,
		
		//精灵升品质
		E_CHARACTER_UPGRADE_QUALITY_1404 = 1404,
		
		//升星
		E_CHARACTER_UPGRADE_STAR_1405 = 1405,
		
		//学习技能
		E_CHARACTER_UPGRADE_SKILL_1407 = 1407,
		
		//召唤精灵
		E_CHARACTER_SUMMON_1408 = 1408,
		
		//精灵进化
		E_CHARACTER_EVOLUTION_1409 = 1409,
		
		//精灵重置
		E_CHARACTER_RESET_1410 = 1410,
		
		//装备装备
		E_EQUIP_1411 = 1411,
		
		//一键装备
		E_EQUIP_ALL_1412 = 1412,
		
		//装备强化
		E_EQUIPMENT_IMPROVE_1413 = 1413,
		
		//一键强化
		E_EQUIPMENT_IMPROVE_ALL_1414 = 1414,
		
		//精灵重命名
		E_CHARACTER_RENAME_1424 = 1424,
		
		//整理我的属性
		E_SORT_SKILL_1425 = 1425,
		
		//提取我的属性
		E_COPY_ABILITY_1426 = 1426,
		
		//还原属性
		E_RESTORE_ABILITY_1427 = 1427,
		
		//提升亲密度
		E_FETTER_INTIMACY_1431 = 1431,
		
		//附加属性的升级
		E_UPGRADE_COMBINE_SKILL_1432 = 1432,
		
		//学会属性式
		E_STUDY_SKILL_1423 = 1423,
		
		//选择小精灵跟随
		E_PET_FOLLOW_2008 = 2008,
		
		//拾取道具
		E_PickupItemCS_2009 = 2009,
		
		//恢复跟随状态精灵的亲密度
		E_PET_RECOVER_1422 = 1422,
		
		//四大天王兑换商品
		E_GET_EXCHANGE_INFO_2100 = 2100,
		
		//兑换四大天王
		E_ORDINARY_EXCHANGE_2101 = 2101,
		
		//手动初始化四大天王
		E_RESET_EXCHANGE_2102 = 2102,
		
		//请求四大天王兑换物品
		E_REFRESH_EXCHANGE_2103 = 2103,
		
		//亲密度回升1
		E_ELF_CENTER_1421 = 1421,
		
		//收留来的精灵
		E_ELF_CENTER_1422 = 1422,
		
		//确认交换精灵
		E_ELF_CENTER_1429 = 1429,
		
		//无特性精灵召唤成功
		E_ELF_CENTER_1660 = 1660,
		
		//无特性精灵召唤:确认交换精灵
		E_ELF_CENTER_1681 = 1681,
		
		//无特性精灵召唤:收留来的精灵
		E_ELF_CENTER_1682 = 1682,
		
		//超级精灵召唤
		E_ELF_CENTER_1683 = 1683,
		
		//特性精灵召唤
		E_ELF_CENTER_7006 = 7006,
		
		//请求扫荡章节信息（大关卡之间切换时）
		E_GET_SWEEP_MSG_1212 = 1212,
		
		//开始扫荡
		E_START_SWEEP_MSG_1213 = 1213,
		
		//购买精灵或者章节的npc的挑战次数
		E_BUY_NPC_TIMES_1204 = 1204,
		
		//请求所有的阵型
		E_GET_FORMATIONS_1501 = 1501,
		
		//阵型调换左右方
		E_UPDATE_FORMATION_1502 = 1502,
		
		//充值-请求订单号
		E_CHARGING_GET_ORDER_ID_1801 = 1801,
		
		//充值-请求支付 （废弃）
		E_CHARGING_AUTH_REQ_1803 = 1803,
		
		//获取地图信息
		E_GetSceneCS_2001 = 2001,
		
		//获取玩家信息
		E_GetScenePlayerInfoCS_2002 = 2002,
		
		//移动
		E_MoveCS_2003 = 2003,
		
		//获取点位信息
		E_GetScenePosInfoCS_2004 = 2004,
		
		//进入地图
		E_EnterSceneCS_2005 = 2005,
		
		//设置可见人数
		E_SET_VISABLE_PLAYER_AMOUNT_2013 = 2013,
		
		//点击称谓列表
		E_RANKING_TITLE_LIST_2203 = 2203,
		
		//骑乘
		E_MOUNT_1440 = 1440,
		
		//钓鱼
		E_FISHINGCS_2041 = 2041,
		
		//请求预览地图的巡逻兵
		E_HUNTDETECT_PREVIEW = 2021,
		
		//请求查看地图的巡逻兵精灵详细（请求战斗）
		E_HUNTDETECT_BATTLE_2022 = 2022,
		
		//请求使用探测器获取所有巡逻兵数据
		E_HUNTDETECT_USEDETECT = 2023,
		
		//获得选择脸型
		E_PLAYERSELECT_2300 = 2300,
		
		//设置玩家脸型
		E_PLAYERSELECT_2301 = 2301,
		
		//称谓信息
		E_CHARACTER_TITLE_INFO = 2200,
		
		//选择称谓
		E_CHARACTER_TITLE_CHOOSETITLE = 2201,
		
		//挑战冠军赛
		E_CHAMPION_BATTLE_START_2502 = 2502,
		
		//冠军赛结算
		E_CHAMPION_BATTLE_END_2503 = 2503,
		
		//领取胜场奖励
		E_CHAMPION_REWARD_GET_2504 = 2504,
		
		//冠军赛黑市信息
		E_CHAMPION_BLACK_GET_INFO_1225 = 1225,
		
		//购买道具
		E_CHAMPION_BLACK_BUY_ITEM_1226 = 1226,
		
		//挑战npc
		E_VisitNPCCS_2010 = 2010,
		
		//提交任务
		E_SUBMIT_TASK_8002 = 8002,
		
		//放弃悬赏任务
		E_RENOUNCE_REWARD_TASK_8006 = 8006,
		
		//完成悬赏任务
		E_FINISH_REWARD_TASK_8007 = 8007,
		
		//重置悬赏任务
		E_REFRESH_REWARD_TASK_8008 = 8008,
		
		//快速完成悬赏任务
		E_QUICK_FINISH_TASK_8009 = 8009,
		
		//领取章节地图的通关奖励
		E_ReceiveAreaRewardCS_2011 = 2011,
		
		//出怪更新
		E_SceneEnemyUpdateSC_2012 = 2012,
		
		//捕捉精灵
		E_CATCH_PET_2006 = 2006,
		
		//(该协议被废弃, 不需要了)
		E_APPEAR_PET_2007 = 2007,
		
		//购买month卡-下送订单号
		E_RECHARGE_REGN_MSG_6301 = 6301,
		
		//购买month卡-下送订单状态
		E_RECHARGE_REGN_MSG_6302 = 6302,
		
		//离线聊天
		E_GET_CHATTING_MSG_5001 = 5001,
		
		//发送聊天信息
		E_SEND_CHATTING_MSG_5002 = 5002,
		
		//黑名单操作
		E_SEND_BLACKLIST_MSG_5003 = 5003,
		
		//上次聊天记录-当我的频道是世界/其他联盟时, 请求上一次频道信息
		E_LAST_CHAT_MSG_5009 = 5009,
		
		//请求好友列表
		E_GET_FRIENDS_MSG_5201 = 5201,
		
		//搜索好友
		E_SEARCH_FRIENDS_MSG_5202 = 5202,
		
		//申请好友
		E_APPLY_FRIENDS_MSG_5203 = 5203,
		
		//申请好友（对方）
		E_WAIT_FRIEND_MSG_5204 = 5204,
		
		//发赠送体力（同意）
		E_SEND_FRIEND_MSG_5205 = 5205,
		
		//拒绝
		E_REFUSE_FRIEND_MSG_5206 = 5206,
		
		//确认
		E_CONFIRM_FRIEND_MSG_5207 = 5207,
		
		//删除
		E_DELETE_FRIEND_MSG_5208 = 5208,
		
		//请求当前可用好友数量
		E_SEND_FRIENDNUM_MSG_5209 = 5209,
		
		//探测好友精灵
		E_GET_FRIENDCITY_MSG_1111 = 1111,
		
		//查看体力赠送信息
		E_GET_RECVFRIEND_MSG_5210 = 5210,
		
		//赠送体力
		E_SEND_PHYPOWER_MSG_5211 = 5211,
		
		//领取体力
		E_GET_PHYPOWER_MSG_5212 = 5212,
		
		//请求按钮红点
		E_FRIEND_REDPOINT_MSG_5213 = 5213,
		
		//已完成的引导列表
		E_ALL_FINISHED_GUIDE_LIST_6603 = 6603,
		
		//完成的引导ID
		E_COMLETED_GUIDE_6604 = 6604,
		
		//记录CG步骤
		E_RECORD_GUIDE_STEP_6605 = 6605,
		
		//记录剧情步骤
		E_RECORD_GUIDE_STEP_6606 = 6606,
		
		//获取背包信息
		E_GET_BACKPACK_7001 = 7001,
		
		//背包发生变更时接受推送
		E_UPDATE_BACKPACK_7002 = 7002,
		
		//出售背包物品
		E_SELL_ITEM_7003 = 7003,
		
		//打开动态宝箱
		E_OPEN_DYNAMIC_CHEST_7004 = 7004,
		
		//推断所有的动态宝箱
		E_DYNAMIC_CHEST_LIST_7005 = 7005,
		
		//充值主体
		E_RECHARGE_SHOPDATE_MSG_7100 = 7100,
		
		//充值钻石
		E_RECHARGE_DIAMOND_MSG_7101 = 7101,
		
		//充值金币
		E_RECHARGE_GOLD_MSG_7102 = 7102,
		
		//充值体力
		E_RECHARGE_PHYSICAL_MSG_7103 = 7103,
		
		//充值精力测试GM代码 (该协议被废弃,不需要了)
		E_RECHARGE_GETTILI_MSG_7104 = 7104,
		
		//充值月卡
		E_RECHARGE_MONTHCARD_MSG_7105 = 7105,
		
		//充值英雄召唤1次
		E_RECHARGE_HERO_ONE_MSG_7201 = 7201,
		
		//充值英雄召唤10次
		E_RECHARGE_HERO_TEN_MSG_7202 = 7202,
		
		//充值物品召唤1次
		E_RECHARGE_GOOD_ONE_MSG_7301 = 7301,
		
		//充值物品召唤10次
		E_RECHARGE_GOOD_TEN_MSG_7302 = 7302,
		
		//充值vip信息
		E_RECHARGE_Vip_MSG_7401 = 7401,
		
		//首期充值
		E_FIRST_PAY_MSG_7108 = 7108,
		
		//已购情况查询(废弃,不使用该协议了)
		E_GET_RECHARGE_MSG_7109 = 7109,
		
		//打开/关闭活动
		E_ACTIVITY_SWITCH_7140 = 7140,
		
		//获取离线时储矿产矿数量
		E_GET_ORE_MSG_1164 = 1164,
		
		//点击进行离线收益加倍
		E_BUY_ORE_MSG_1163 = 1163,
		
		//vip基金请求信息
		E_SHOP_VIP_PACKAGE_6303 = 6303,
		
		//vip基金返回信息
		E_SHOP_VIP_PACKAGE_6304 = 6304,
		
		//购买vip礼包
		E_SHOP_VIP_BUYPACKAGE_7402 = 7402,
		
		//购买金币
		E_BUY_GOLD_1224 = 1224,
		
		//获取精力
		E_GET_TIRED_INFO_9103 = 9103,
		
		//购买恢复疲劳
		E_BUY_TIRED_INFO_9104 = 9104,
		
		//拉取邮件列表
		E_RECHARGE_MAILBOX_MSG_5101 = 5101,
		
		//把邮件阅览状态设置为已阅览
		E_RECHARGE_MAILBOX_MSG_5103 = 5103,
		
		//领取邮件中的道具
		E_RECHARGE_MAILBOX_MSG_5104 = 5104,
		
		//领取所有道具,删除已读邮件
		E_RECHARGE_MAILBOX_MSG_5105 = 5105,
		
		//删除邮箱中的邮件
		E_RECHARGE_MAILBOX_MSG_5106 = 5106,
		
		//重置野怪阵型
		E_RECHARGE_MAILBOX_MSG_1631 = 1631,
		
		//反击巡逻兵进入战斗场景（多个巡逻兵）
		E_PLUNDER_FIGHT_BACK_START_1632 = 1632,
		
		//巡逻兵反击胜利
		E_PLUNDER_FIGHT_BACK_END_1633 = 1633,
		
		//恢复地图体力成功
		E_RECHARGE_LIGHTTEMPLE_MSG_1151 = 1151,
		
		//恢复地图体力失败
		E_RECHARGE_LIGHTTEMPLE_MSG_1152 = 1152,
		
		//恢复体力
		E_RECHARGE_LIGHTTEMPLE_MSG_7107 = 7107,
		
		//购买点金手按钮点击
		E_RECHARGE_LIGHTTEMPLE_MSG_1406 = 1406,
		
		//闪光池活动请求
		E_RECHARGE_ACTIVITY_MSG_1241 = 1241,
		
		//闪光池活动返回
		E_RECHARGE_ACTIVITY_MSG_1242 = 1242,
		
		//闪光池抽
		E_RECHARGE_ACTIVITY_MSG_1243 = 1243,
		
		//闪光池活动信息
		E_FLICKER_ACTIVITY_MSG_7110 = 7110,
		
		//闪光池活动选择精灵
		E_FLICKER_ACTIVITY_CHOOSE_7111 = 7111,
		
		//每日赠送请求
		E_EVERYDAYGIFT_LIST_MSG_7112 = 7112,
		
		//每日赠送领取
		E_EVERYDAYGIFT_GIFT_MSG_7113 = 7113,
		
		//星之集市界面打开
		E_RECHARGE_STAR_MSG_1261 = 1261,
		
		//星之市场数据
		E_RECHARGE_STAR_MSG_1262 = 1262,
		
		//兑换
		E_RECHARGE_STAR_MSG_1263 = 1263,
		
		//星之市场数据
		E_GET_TWELVESTARTSHOP_1271 = 1271,
		
		//兑换
		E_BUY_STARTITEM_MSG_1273 = 1273,
		
		//星之市场数据(换一批)
		E_REFRESH_MSG_1272 = 1272,
		
		//联盟请求动画
		E_RECHARGE_GUILD_MSG_9000 = 9000,
		
		//联盟动画完成
		E_RECHARGE_GUILD_MSG_9001 = 9001,
		
		//创建联盟
		E_RECHARGE_GUILD_MSG_9002 = 9002,
		
		//获取联盟通用信息
		E_RECHARGE_GUILD_MSG_9003 = 9003,
		
		//获取成员列表
		E_RECHARGE_GUILD_MSG_9004 = 9004,
		
		//获取头像,联盟中展示头像
		E_RECHARGE_GUILD_MSG_9005 = 9005,
		
		//改变家族徽章
		E_RECHARGE_GUILD_MSG_9006 = 9006,
		
		//请求联盟列表
		E_RECHARGE_GUILD_MSG_9007 = 9007,
		
		//请求加入的联盟信息
		E_RECHARGE_GUILD_MSG_9008 = 9008,
		
		//一键申请所有家族
		E_RECHARGE_GUILD_MSG_9009 = 9009,
		
		//抽树
		E_RECHARGE_GUILD_MSG_9010 = 9010,
		
		//回复 帖子 评论 赞操作
		E_RECHARGE_GUILD_MSG_9011 = 9011,
		
		//帖子 评论 点赞 创建
		E_RECHARGE_GUILD_MSG_9012 = 9012,
		
		//获取 帖子 评论 点赞 记录
		E_RECHARGE_GUILD_MSG_9013 = 9013,
		
		//获取回复记录
		E_RECHARGE_GUILD_MSG_9014 = 9014,
		
		//罐子使用过期
		E_RECHARGE_GUILD_MSG_9015 = 9015,
		
		//回复删除
		E_RECHARGE_GUILD_MSG_9016 = 9016,
		
		//请求幸运转盘状态信息
		E_RECHARGE_LUCKWHEEL_MSG_7120 = 7120,
		
		//返回抽取结果
		E_RECHARGE_LUCKWHEEL_MSG_7121 = 7121,
		
		//领取之前已经抽取的
		E_RECHARGE_LUCKWHEEL_MSG_7122 = 7122,
		
		//领取全部
		E_RECHARGE_LUCKWHEEL_MSG_7123 = 7123,
		
		//领取体力返回 对应的活动类型
		E_RECHARGE_ACTIVITYING_MSG_6502 = 6502,
		
		//打开pvp获取信息
		E_RECHARGE_ACTIVITYING_MSG_6505 = 6505,
		
		//领取pvp体力返回
		E_RECHARGE_ACTIVITYING_MSG_6506 = 6506,
		
		//购买
		E_RECHARGE_ACTIVITYING_MSG_6503 = 6503,
		
		//领取奖励
		E_RECHARGE_ACTIVITYING_MSG_6509 = 6509,
		
		//英雄类型的状态
		E_GETHERO_STATE_MSG_6508 = 6508,
		
		//请求竞技场24小时内的记录
		E_RECHARGE_ARENAS_MSG_1601 = 1601,
		
		//反击--跳转关卡编辑
		E_RECHARGE_ARENAS_MSG_1602 = 1602,
		
		//请求对战
		E_RECHARGE_ARENAS_MSG_1603 = 1603,
		
		//挑战
		E_RECHARGE_ARENAS_MSG_1604 = 1604,
		
		//竞技场结果
		E_RECHARGE_ARENAS_MSG_1605 = 1605,
		
		//购买次数
		E_RECHARGE_ARENAS_MSG_1607 = 1607,
		
		//打开界面的时候请求领取信息
		E_RECHARGE_ARENAS_MSG_1611 = 1611,
		
		//展览馆状态
		E_RECHARGE_ARENAS_MSG_1626 = 1626,
		
		//请求开放模块
		E_GET_MODULE_MSG_6701 = 6701,
		
		//为客户端预留 容错机制不需要做逻辑处理
		E_OPEN_MODULE_MSG_6702 = 6702,
		
		//区服列表
		E_GET_GAME_SERVER_LIST_10001 = 10001,
		
		//请求任务列表
		E_GET_TASKLIST_8001 = 8001,
		
		//完成任务
		E_COMPLETE_TASK_8002 = 8002,
		
		//接收更新推送
		E_UPDATE_TASKLIST_8003 = 8003,
		
		//领取成长任务
		E_GET_AWARD_TOTLALTASK_8004 = 8004,
		
		//领取成就
		E_GET_AWARD_TOTLALACH_8005 = 8005,
		
		//获取刺青和徽章信息
		E_GET_BADGE_INFO_2400 = 2400,
		
		//测试协议
		T_TEST_9001 = 9001,
		
		//获取AP数据
		E_GET_AP_DATA_9101 = 9101,
		
		//停服公告
		E_SERVER_SHUT_DOWN_9201 = 9201,
		
		//获取精力
		E_GET_TIRED_DATA_9102 = 9102,
		
		//登录到LoginServer
		E_LOGIN_LOGIN_SERVER_10002 = 10002,
		
		//通用通知服
		E_LOGIN_LOGIN_SERVER_10003 = 10003,
		
		//注册
		E_REGISTER_ACCOUNT_10007 = 10007,
		
		//验证内部版本,请求下载URL
		E_CHECK_GAME_VERSION_16001 = 16001,
		
		//获取在线下载资源地址
		E_CHECK_EXTERNAL_VERSION_16002 = 16002,
		
		//打开奇迹商店 开放奇迹商店的协议
		E_MYSTICAL_SHOP_OPEN_MSG_1221 = 1221,
		
		//请求商品列表 奇迹商店请求详细商品列表的协议
		E_MYSTICAL_SHOP_ITEMS_MSG_1222 = 1222,
		
		//兑换商品 统计用于奇迹商店统计购买次数带回最新的商品信息的协议
		E_MYSTICAL_SHOP_BUY_MSG_1223 = 1223,
		
		//发送好友对战
		E_FRIEND_FIGHT_5230 = 5230,
		
		//回调推送状态修改
		E_FRIEND_FIGHT_STATES_5231 = 5231,
		
		//回复
		E_FRIEND_FIGHT_REPLY_5232 = 5232,
		
		//屏蔽邀请
		E_SHIELD_INVITE_5233 = 5233,
		
		//请求匹配信息(原协议发起竞技场战斗)
		E_REAL_PVP_MATCH_1901 = 1901,
		
		//请求匹配信息(原协议接收竞技场战斗服务器地址)
		E_REAL_PVP_MATCH_RESULT_1902 = 1902,
		
		//请求取消匹配信息
		E_REAL_PVP_CANCEL_MATCH_1903 = 1903,
		
		//真实pvp 处理战斗结果
		E_REAL_PVP_BATTLE_RESULT_1904 = 1904,
		
		//请求竞技场信息
		E_REAL_PVP_GET_INFO_1911 = 1911,
		
		//真实pvp 请求登录battleCS
		E_REAL_PVP_LOGIN_SERVER_10001 = 10001,
		
		//真实pvp 请求获取双方战斗信息
		E_REAL_PVP_TEAMS_INFO_10011 = 10011,
		
		//真实pvp 请求战斗中
		E_REAL_PVP_READY_TO_PLAY_10012 = 10012,
		
		//真实pvp 请求发送战斗指令
		E_REAL_PVP_ACTION_REQ_10013 = 10013,
		
		//真实pvp 战斗指令列表
		E_REAL_PVP_ACTION_LIST_10014 = 10014,
		
		//真实pvp 结束战斗请求（CS计算胜负）
		E_REAL_PVP_BATTLE_END_10021 = 10021,
		E_DEVICE_ACTIVE_21000 = 21000,    //获取设备激活信息
		E_TCL_LC_ERROR_444444 = 444444,    // tcl与lc服务器连接失败
		
		E_LIMITMONSTER_GETALLINFO_7130 = 7130,
		E_LIMITMONSTER_GETRANKING_7131 = 7131,
		E_LIMITMONSTER_SCORES_INFO_7132 = 7132,
		E_MAX = 7133
	};
}
