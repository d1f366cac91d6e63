/*
 * Collects references to the ElfCenter window's widgets when it is constructed, so other code can
 * drive the window through indexed arrays instead of searching for nodes itself. The constructor
 * takes the UI root from the KKUISystem singleton and finds its child named ElfCenter. It then
 * resolves fixed child paths for the computer, recovery, home, training and reset panels, their
 * list dropdowns and two confirm popups. Objects, transforms, labels, toggles, textures and
 * cameras go into separate arrays, and each index is fixed by the order of assignment below.
 * UIName returns the type name, which is the same text as the node name searched for.
 */
using UnityEngine;

/// <summary>
/// A plain class, not a component, so it has no lifecycle of its own. Each new instance repeats all
/// the lookups and holds references to the same scene nodes, which stay valid only while that
/// hierarchy exists.
/// </summary>
public class ElfCenter
{
	/// <summary>
	/// The close control under Body, kept in its own field rather than at an index of m_Obj.
	/// </summary>
	public GameObject m_CloseButton;
	/// <summary>
	/// Exactly 80 slots, and the constructor fills indices 0 to 79, so adding a node means growing
	/// this size as well; writing index 80 would throw IndexOutOfRangeException. Indices group by
	/// area: 0-15 computer, 16-19 tab buttons, 20-23 panel roots, 24-31 home, 32-33 training, 34-49
	/// computer popups and list, 50-57 training, 58-59 extra buttons, 60-75 reset, and 76-79 mixed.
	/// </summary>
	public GameObject[] m_Obj                 = new GameObject[80];//物体对象
	/// <summary>
	/// The computer and home right-hand menus and the OpenPetBreak popup's Pos node.
	/// Component.transform on a Transform returns that same Transform, so these hold the found
	/// nodes directly.
	/// </summary>
	public Transform[] m_Tran                 = new Transform[3];//控件
	/// <summary>
	/// 58 slots, all filled (0-57). Label indices do not line up with m_Obj indices for the same
	/// area, so look them up by their own index rather than by an offset from m_Obj.
	/// </summary>
	public UILabel[]   m_Label                = new UILabel[58];//标签
	/// <summary>
	/// Both slots read the PetShow nodes that are also held as GameObjects in m_Obj[15] and
	/// m_Obj[31].
	/// </summary>
	public UITexture[] m_Texture              = new UITexture[2];//贴图
	public UISprite[]  m_Sprite               = new UISprite[1];//精灵贴图
	/// <summary>
	/// The same four nodes as m_Obj[16]-m_Obj[19], in the same order, read as UIToggle.
	/// GetComponent gives null for a node without that component, so a missing toggle shows up only
	/// when the slot is used.
	/// </summary>
	public UIToggle[]  m_Toggle               = new UIToggle[4];//按钮
	/// <summary>
	/// Index 0 is the camera under the computer panel's Pet root (m_Obj[10]), and index 1 is the
	/// camera under the home panel's Pet root (m_Obj[27]).
	/// </summary>
	public Camera[]    m_Camera               = new Camera[2];//相机

	/// <summary>
	/// Must run after a hierarchy with an ElfCenter child exists under parentTran. Transform.Find
	/// returns null for a missing path, and the .gameObject or .Find call that follows then throws
	/// NullReferenceException, so the object is never built. A renamed or moved node breaks
	/// construction, and the path strings here must change with it.
	/// </summary>
	public ElfCenter()
	{
		// The root the window sits under. Searching it for a name with no slash looks only at
		// direct children, not at deeper descendants.
		Transform Par_tran = KKSingleton<KKUISystem>.Instance.parentTran;
		Transform trans;

		// The name searched is the value UIName returns, as long as the class keeps its name.
		trans                                 = Par_tran.Find("ElfCenter");
		this.m_CloseButton                    = trans.Find("Body/CloseButton").gameObject;

		// Paths are relative to the ElfCenter node, and each slash walks one level down. All
		// lookups below start at Body, so that level must stay in place.
		this.m_Obj[0]                         = trans.Find("Body/MyComputer/Right/ElfLockBtn").gameObject;//精灵锁定
		this.m_Obj[1]                         = trans.Find("Body/MyComputer/Right/ElfReleaseBtn").gameObject;//精灵释放
		this.m_Obj[2]                         = trans.Find("Body/MyComputer/Right/PutInBackPackBtn").gameObject;//放进背包

		// Pos1 to Pos6 take consecutive indices 3-8, so slot n (1-6) is m_Obj[2 + n]; for example,
		// Pos4 is m_Obj[6].
		this.m_Obj[3]                         = trans.Find("Body/MyComputer/Left/Pos1").gameObject;//位置一
		this.m_Obj[4]                         = trans.Find("Body/MyComputer/Left/Pos2").gameObject;//位置二
		this.m_Obj[5]                         = trans.Find("Body/MyComputer/Left/Pos3").gameObject;//位置三
		this.m_Obj[6]                         = trans.Find("Body/MyComputer/Left/Pos4").gameObject;//位置四
		this.m_Obj[7]                         = trans.Find("Body/MyComputer/Left/Pos5").gameObject;//位置五
		this.m_Obj[8]                         = trans.Find("Body/MyComputer/Left/Pos6").gameObject;//位置六
		this.m_Obj[9]                         = trans.Find("Body/MyComputer/Left/UpComputerBtn").gameObject;//向上按钮

		// In the computer detail area, Pet root 10, PetBg 11 and PetShow 15 have home counterparts
		// at 27, 28 and 31. Property1-3 at 12-14 match the home properties at 24-26, 12 slots
		// later.
		this.m_Obj[10]                        = trans.Find("Body/MyComputer/Between/Pet").gameObject;//精灵根节点
		this.m_Obj[11]                        = trans.Find("Body/MyComputer/Between/PetBg").gameObject;//模型按钮
		this.m_Obj[12]                        = trans.Find("Body/MyComputer/Between/Bg/Property1").gameObject;//属性一
		this.m_Obj[13]                        = trans.Find("Body/MyComputer/Between/Bg/Property2").gameObject;//属性二
		this.m_Obj[14]                        = trans.Find("Body/MyComputer/Between/Bg/Property3").gameObject;//属性三
		this.m_Obj[15]                        = trans.Find("Body/MyComputer/Between/PetShow").gameObject;//精灵展示

		// Tab buttons 16-19, whose same nodes appear as m_Toggle[0]-[3] and whose captions are
		// m_Label[16]-[19], all in this order.
		this.m_Obj[16]                        = trans.Find("Body/Button/MyComputerBtn").gameObject;//的电脑按钮
		this.m_Obj[17]                        = trans.Find("Body/Button/ElfRecoveryBtn").gameObject;//恢复按钮
		this.m_Obj[18]                        = trans.Find("Body/Button/ElfHomeBtn").gameObject;//家园按钮
		this.m_Obj[19]                        = trans.Find("Body/Button/ElfTrainingBtn").gameObject;//培养按钮

		// Panel roots 20-23 follow the tab order of 16-19, so tab i (0-3) pairs button m_Obj[16 +
		// i] with root m_Obj[20 + i]; for example, the home tab is 18 and its root is 22. The
		// Reset root is separate, at m_Obj[60].
		this.m_Obj[20]                        = trans.Find("Body/MyComputer").gameObject;//电脑节点
		this.m_Obj[21]                        = trans.Find("Body/Recovery").gameObject;//恢复节点
		this.m_Obj[22]                        = trans.Find("Body/Home").gameObject;//家园节点
		this.m_Obj[23]                        = trans.Find("Body/Training").gameObject;//培养节点

		this.m_Obj[24]                        = trans.Find("Body/Home/Left/Bg/Property1").gameObject;//属性一
		this.m_Obj[25]                        = trans.Find("Body/Home/Left/Bg/Property2").gameObject;//属性二
		this.m_Obj[26]                        = trans.Find("Body/Home/Left/Bg/Property3").gameObject;//属性三
		this.m_Obj[27]                        = trans.Find("Body/Home/Left/Pet").gameObject;//精灵根节点
		this.m_Obj[28]                        = trans.Find("Body/Home/Left/PetBg").gameObject;//模型按钮
		this.m_Obj[29]                        = trans.Find("Body/Home/Left/WhereBtn").gameObject;//在哪里按钮
		this.m_Obj[30]                        = trans.Find("Body/Home/Left/DetailBtn").gameObject;//详细按钮
		this.m_Obj[31]                        = trans.Find("Body/Home/Left/PetShow").gameObject;//精灵展示

		this.m_Obj[32]                        = trans.Find("Body/Training/Right").gameObject;//右边菜单
		this.m_Obj[33]                        = trans.Find("Body/Training/Left").gameObject;//左边菜单

		// Both the popup node and its Body child are kept, along with two Yes buttons and one No
		// button. Their captions are m_Label[39]-[41], the title is m_Label[42] and the tip is
		// m_Label[43].
		this.m_Obj[34]                        = trans.Find("Body/MyComputer/OpenBackPack").gameObject;//开启背包确认弹窗
		this.m_Obj[35]                        = trans.Find("Body/MyComputer/OpenBackPack/Body").gameObject;//开启背包弹窗
		this.m_Obj[36]                        = trans.Find("Body/MyComputer/OpenBackPack/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Bottom/TwoButtonPanel/YesBtn1").gameObject;//开启背包弹窗
		this.m_Obj[37]                        = trans.Find("Body/MyComputer/OpenBackPack/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Bottom/TwoButtonPanel/YesBtn2").gameObject;//开启背包弹窗
		this.m_Obj[38]                        = trans.Find("Body/MyComputer/OpenBackPack/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Bottom/TwoButtonPanel/NoBtn").gameObject;//开启背包弹窗

		// A second popup with the same frame but one Yes button: root 39, Body 40, Yes 41 and No
		// 42. Its captions are m_Label[45]-[46], its title 47 and its tip 48, and m_Tran[2] and
		// m_Label[56]-[57] sit inside the same Body.
		this.m_Obj[39]                        = trans.Find("Body/MyComputer/OpenPetBreak").gameObject;//护符献祭确认弹窗
		this.m_Obj[40]                        = trans.Find("Body/MyComputer/OpenPetBreak/Body").gameObject;//护符献祭弹窗
		this.m_Obj[41]                        = trans.Find("Body/MyComputer/OpenPetBreak/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Bottom/TwoButtonPanel/YesBtn").gameObject;//护符献祭弹窗
		this.m_Obj[42]                        = trans.Find("Body/MyComputer/OpenPetBreak/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Bottom/TwoButtonPanel/NoBtn").gameObject;//护符献祭弹窗

		// The computer list dropdown runs ListBtn, Pz, Lv, Star, list root, Close, Pr at 43-49.
		// The training copy at 50-56 keeps this order 7 slots later, so Lv 45 becomes 52.
		this.m_Obj[43]                        = trans.Find("Body/MyComputer/Right/ListBtn").gameObject;//列表按钮
		this.m_Obj[44]                        = trans.Find("Body/MyComputer/Right/ListBtn/list/Bg/PzBtn").gameObject;//品质按钮
		this.m_Obj[45]                        = trans.Find("Body/MyComputer/Right/ListBtn/list/Bg/LvBtn").gameObject;//等级按钮
		this.m_Obj[46]                        = trans.Find("Body/MyComputer/Right/ListBtn/list/Bg/StarBtn").gameObject;//星级按钮
		this.m_Obj[47]                        = trans.Find("Body/MyComputer/Right/ListBtn/list").gameObject;//下拉列表菜单根节点
		this.m_Obj[48]                        = trans.Find("Body/MyComputer/Right/ListBtn/list/Bg/Close").gameObject;//下拉列表关闭按钮
		this.m_Obj[49]                        = trans.Find("Body/MyComputer/Right/ListBtn/list/Bg/PrBtn").gameObject;//属性按钮

		this.m_Obj[50]                        = trans.Find("Body/Training/Right/ListBtn").gameObject;//列表按钮
		this.m_Obj[51]                        = trans.Find("Body/Training/Right/ListBtn/list/Bg/PzBtn").gameObject;//品质按钮
		this.m_Obj[52]                        = trans.Find("Body/Training/Right/ListBtn/list/Bg/LvBtn").gameObject;//等级按钮
		this.m_Obj[53]                        = trans.Find("Body/Training/Right/ListBtn/list/Bg/StarBtn").gameObject;//星级按钮
		this.m_Obj[54]                        = trans.Find("Body/Training/Right/ListBtn/list").gameObject;//下拉列表菜单根节点
		this.m_Obj[55]                        = trans.Find("Body/Training/Right/ListBtn/list/Bg/Close").gameObject;//下拉列表关闭按钮
		this.m_Obj[56]                        = trans.Find("Body/Training/Right/ListBtn/list/Bg/PrBtn").gameObject;//属性按钮

		this.m_Obj[57]                        = trans.Find("Body/Training/Left/AllBillingBtn").gameObject;//清价按钮

		// Two more children of Body/Button that are not among the four toggles in m_Toggle and
		// have no caption label in this class.
		this.m_Obj[58]                        = trans.Find("Body/Button/ElfTrainingBtn1").gameObject;//培养性格标签按钮
		this.m_Obj[59]                        = trans.Find("Body/Button/ElfResetBtn").gameObject;//清价按钮

		this.m_Obj[60]                        = trans.Find("Body/Reset").gameObject;//清价节点
		this.m_Obj[61]                       = trans.Find("Body/Reset/Left/Btn/ResetPos").gameObject;//位置
		// The reset list uses a different order: Pz, Lv, Star, list root, Close and Pr at 62-67,
		// with ListBtn last at 68. The 7-slot offset between the computer and training blocks
		// therefore does not carry over here; the computer ListBtn is 43 but the reset one is 68.
		this.m_Obj[62]                       = trans.Find("Body/Reset/Right/ListBtn/list/Bg/PzBtn").gameObject;//品质按钮
		this.m_Obj[63]                       = trans.Find("Body/Reset/Right/ListBtn/list/Bg/LvBtn").gameObject;//等级按钮
		this.m_Obj[64]                       = trans.Find("Body/Reset/Right/ListBtn/list/Bg/StarBtn").gameObject;//星级按钮
		this.m_Obj[65]                       = trans.Find("Body/Reset/Right/ListBtn/list").gameObject;//下拉列表菜单根节点
		this.m_Obj[66]                       = trans.Find("Body/Reset/Right/ListBtn/list/Bg/Close").gameObject;//下拉列表关闭按钮
		this.m_Obj[67]                       = trans.Find("Body/Reset/Right/ListBtn/list/Bg/PrBtn").gameObject;//属性按钮
		this.m_Obj[68]                       = trans.Find("Body/Reset/Right/ListBtn").gameObject;//列表按钮
		// Lv1-Lv3 at 69-71 have their captions at m_Label[52]-[54], in the same order.
		this.m_Obj[69]                       = trans.Find("Body/Reset/Left/Btn/Lv1").gameObject;//菜单一按钮
		this.m_Obj[70]                       = trans.Find("Body/Reset/Left/Btn/Lv2").gameObject;//菜单二按钮
		this.m_Obj[71]                       = trans.Find("Body/Reset/Left/Btn/Lv3").gameObject;//菜单三按钮
		this.m_Obj[72]                       = trans.Find("Body/Reset/Left/Btn/ResetBtn").gameObject;//清零按钮
		this.m_Obj[73]                       = trans.Find("Body/Reset/Left/Btn/Num").gameObject;//清零消耗
		this.m_Obj[74]                       = trans.Find("Body/Reset/Left/Btn/Rule").gameObject;//规则按钮
		// The same Num node is also read as a UILabel into m_Label[55].
		this.m_Obj[75]                       = trans.Find("Body/Reset/Left/Num").gameObject;//清零次数

		// Although stored after the reset block, 76 belongs to the computer panel and 77 to the
		// home panel.
		this.m_Obj[76]						  = trans.Find("Body/MyComputer/Between/ElfPetPYBtn").gameObject;//一键培养按钮
		this.m_Obj[77]						  = trans.Find("Body/Home/Find").gameObject;//家园搜索

		// The reset confirm panel at 78 and the confirm button inside it at 79.
		this.m_Obj[78]						  = trans.Find("Body/Reset/QuestPanel").gameObject;//清空忠诚确认提示窗口
		this.m_Obj[79]					      = trans.Find("Body/Reset/QuestPanel/CommonUI_Frame_03/Anchor-Bottom/OneButtonPanel/ConfirmButton/").gameObject;//确定按钮

		this.m_Tran[0]                        = trans.Find("Body/MyComputer/Right").transform;//右边菜单
		this.m_Tran[1]                        = trans.Find("Body/Home/Right").transform;//右边菜单

		this.m_Tran[2]                        = trans.Find("Body/MyComputer/OpenPetBreak/Body/Pos").transform;//献祭精灵位置

		// Computer panel texts take 0-15 and 20, with the four tab captions at 16-19 in between.
		this.m_Label[0]                       = trans.Find("Body/MyComputer/Left/TitleName").GetComponent<UILabel>();//精灵列表名称文本
		this.m_Label[1]                       = trans.Find("Body/MyComputer/Left/UpComputerBtn/Label").GetComponent<UILabel>();//向上按钮文本
		this.m_Label[2]                       = trans.Find("Body/MyComputer/Between/Lv").GetComponent<UILabel>();//等级文本
		this.m_Label[3]                       = trans.Find("Body/MyComputer/Between/Label").GetComponent<UILabel>();//精灵性格文本
		this.m_Label[4]                       = trans.Find("Body/MyComputer/Between/TitleName").GetComponent<UILabel>();//精灵属性名称文本
		this.m_Label[5]                       = trans.Find("Body/MyComputer/Between/MapHome").GetComponent<UILabel>();//栖息地名称文本
		this.m_Label[6]                       = trans.Find("Body/MyComputer/Between/MapHomeNum").GetComponent<UILabel>();//栖息地数量文本
		this.m_Label[7]                       = trans.Find("Body/MyComputer/Between/Character").GetComponent<UILabel>();//性格类型名称文本
		this.m_Label[8]                       = trans.Find("Body/MyComputer/Between/CharacterNum").GetComponent<UILabel>();//性格类型数值文本
		this.m_Label[9]                       = trans.Find("Body/MyComputer/Between/Property").GetComponent<UILabel>();//四种数值名称文本
		this.m_Label[10]                      = trans.Find("Body/MyComputer/Between/PropertyBlue").GetComponent<UILabel>();//四种数值无基础值值文本
		this.m_Label[11]                      = trans.Find("Body/MyComputer/Between/PropertyRed").GetComponent<UILabel>();//四种数值基础值文本
		this.m_Label[12]                      = trans.Find("Body/MyComputer/Right/MapHome").GetComponent<UILabel>();//属性名称文本
		this.m_Label[13]                      = trans.Find("Body/MyComputer/Right/ElfLockBtn/Label").GetComponent<UILabel>();//精灵锁定文本
		this.m_Label[14]                      = trans.Find("Body/MyComputer/Right/ElfReleaseBtn/Label").GetComponent<UILabel>();//精灵释放文本
		this.m_Label[15]                      = trans.Find("Body/MyComputer/Right/PutInBackPackBtn/Label").GetComponent<UILabel>();//放进背包文本
		this.m_Label[16]                      = trans.Find("Body/Button/MyComputerBtn/ButtonName").GetComponent<UILabel>();//的电脑按钮文本
		this.m_Label[17]                      = trans.Find("Body/Button/ElfRecoveryBtn/ButtonName").GetComponent<UILabel>();//恢复按钮文本
		this.m_Label[18]                      = trans.Find("Body/Button/ElfHomeBtn/ButtonName").GetComponent<UILabel>();//家园按钮文本
		this.m_Label[19]                      = trans.Find("Body/Button/ElfTrainingBtn/ButtonName").GetComponent<UILabel>();//培养按钮文本
		this.m_Label[20]                      = trans.Find("Body/MyComputer/Between/PropertyBlue1").GetComponent<UILabel>();//四种数值无基础值值文本

		// The home detail labels mirror the computer ones: 4-11 map to 21-28, 17 slots later, so
		// CharacterNum 8 becomes 25. PropertyBlue1 breaks this pattern, sitting at 20 on the
		// computer side and at 29 here.
		this.m_Label[21]                      = trans.Find("Body/Home/Left/TitleName").GetComponent<UILabel>();//精灵属性名称文本
		this.m_Label[22]                      = trans.Find("Body/Home/Left/MapHome").GetComponent<UILabel>();//栖息地名称文本
		this.m_Label[23]                      = trans.Find("Body/Home/Left/MapHomeNum").GetComponent<UILabel>();//栖息地数量文本
		this.m_Label[24]                      = trans.Find("Body/Home/Left/Character").GetComponent<UILabel>();//性格类型名称文本
		this.m_Label[25]                      = trans.Find("Body/Home/Left/CharacterNum").GetComponent<UILabel>();//性格类型数值文本
		this.m_Label[26]                      = trans.Find("Body/Home/Left/Property").GetComponent<UILabel>();//四种数值名称文本
		this.m_Label[27]                      = trans.Find("Body/Home/Left/PropertyBlue").GetComponent<UILabel>();//四种数值无基础值值文本
		this.m_Label[28]                      = trans.Find("Body/Home/Left/PropertyRed").GetComponent<UILabel>();//四种数值基础值文本
		this.m_Label[29]                      = trans.Find("Body/Home/Left/PropertyBlue1").GetComponent<UILabel>();//四种数值无基础值值文本
		this.m_Label[30]                      = trans.Find("Body/Home/Left/WhereBtn/Label").GetComponent<UILabel>();//在哪里按钮文本
		this.m_Label[31]                      = trans.Find("Body/Home/Left/DetailBtn/Label").GetComponent<UILabel>();//详细按钮文本

		// The home right-hand summary texts live under the node also held as m_Tran[1].
		this.m_Label[32]                      = trans.Find("Body/Home/Right/MapHome").GetComponent<UILabel>();//家园名称
		this.m_Label[33]                      = trans.Find("Body/Home/Right/PetAll").GetComponent<UILabel>();//精灵总量
		this.m_Label[34]                      = trans.Find("Body/Home/Right/PetAllNum").GetComponent<UILabel>();//精灵总量数值
		this.m_Label[35]                      = trans.Find("Body/Home/Right/HaveGetNum").GetComponent<UILabel>();//已获得数值
		this.m_Label[36]                      = trans.Find("Body/Home/Right/HaveGet").GetComponent<UILabel>();//已获得精灵

		this.m_Label[37]                      = trans.Find("Body/Training/Left/TitleName").GetComponent<UILabel>();//精灵属性名称文本
		// The caption of the training list button, whose node is m_Obj[50].
		this.m_Label[38]                      = trans.Find("Body/Training/Right/ListBtn/TitleName").GetComponent<UILabel>();//培养页面列表按钮文本

		this.m_Label[39]                      = trans.Find("Body/MyComputer/OpenBackPack/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Bottom/TwoButtonPanel/YesBtn1/Label").GetComponent<UILabel>();//是按钮文本
		this.m_Label[40]                      = trans.Find("Body/MyComputer/OpenBackPack/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Bottom/TwoButtonPanel/YesBtn2/Label").GetComponent<UILabel>();//是按钮文本
		this.m_Label[41]                      = trans.Find("Body/MyComputer/OpenBackPack/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Bottom/TwoButtonPanel/NoBtn/Label").GetComponent<UILabel>();//否按钮文本
		this.m_Label[42]                      = trans.Find("Body/MyComputer/OpenBackPack/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Top/TitleSet/TitleName").GetComponent<UILabel>();//弹窗标题文本
		this.m_Label[43]                      = trans.Find("Body/MyComputer/OpenBackPack/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Center/ContentSet/Tips").GetComponent<UILabel>();//提示文本

		// The caption of the computer list button, whose node is m_Obj[43].
		this.m_Label[44]                      = trans.Find("Body/MyComputer/Right/ListBtn/TitleName").GetComponent<UILabel>();//电脑和背包页面页面列表按钮文本

		this.m_Label[45]                      = trans.Find("Body/MyComputer/OpenPetBreak/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Bottom/TwoButtonPanel/YesBtn/Label").GetComponent<UILabel>();//是按钮文本
		this.m_Label[46]                      = trans.Find("Body/MyComputer/OpenPetBreak/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Bottom/TwoButtonPanel/NoBtn/Label").GetComponent<UILabel>();//否按钮文本
		this.m_Label[47]                      = trans.Find("Body/MyComputer/OpenPetBreak/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Top/TitleSet/TitleName").GetComponent<UILabel>();//弹窗标题文本
		this.m_Label[48]                      = trans.Find("Body/MyComputer/OpenPetBreak/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Center/ContentSet/Tips").GetComponent<UILabel>();//提示文本
		this.m_Label[49]                      = trans.Find("Body/MyComputer/Between/Power/Label").GetComponent<UILabel>();//战斗力文本

		this.m_Label[50]                      = trans.Find("Body/MyComputer/Between/TitleName1").GetComponent<UILabel>();//精灵属性名称文本

		// The caption of the reset list button, whose node is m_Obj[68].
		this.m_Label[51]                      = trans.Find("Body/Reset/Right/ListBtn/TitleName").GetComponent<UILabel>();//清零页面列表按钮文本
		this.m_Label[52]                      = trans.Find("Body/Reset/Left/Btn/Lv1/ButtonName").GetComponent<UILabel>();//菜单一
		this.m_Label[53]                      = trans.Find("Body/Reset/Left/Btn/Lv2/ButtonName").GetComponent<UILabel>();//菜单二
		this.m_Label[54]                      = trans.Find("Body/Reset/Left/Btn/Lv3/ButtonName").GetComponent<UILabel>();//菜单三
		this.m_Label[55]                      = trans.Find("Body/Reset/Left/Num").GetComponent<UILabel>();//重置次数

		// Labels under the OpenPetBreak popup's Items/ST and Items/JB children.
		this.m_Label[56]                      = trans.Find("Body/MyComputer/OpenPetBreak/Body/Items/ST/Label").GetComponent<UILabel>();//星塔
		this.m_Label[57]                      = trans.Find("Body/MyComputer/OpenPetBreak/Body/Items/JB/Label").GetComponent<UILabel>();//剑币

		this.m_Toggle[0]                      = trans.Find("Body/Button/MyComputerBtn").GetComponent<UIToggle>();//的电脑按钮
		this.m_Toggle[1]                      = trans.Find("Body/Button/ElfRecoveryBtn").GetComponent<UIToggle>();//恢复按钮
		this.m_Toggle[2]                      = trans.Find("Body/Button/ElfHomeBtn").GetComponent<UIToggle>();//家园按钮
		this.m_Toggle[3]                      = trans.Find("Body/Button/ElfTrainingBtn").GetComponent<UIToggle>();//培养按钮

		// Components on the same nodes as m_Obj[15] and m_Obj[31], each sitting next to the Pet
		// root that holds a camera in m_Camera.
		this.m_Texture[0]                     = trans.Find("Body/MyComputer/Between/PetShow").GetComponent<UITexture>();//精灵贴图
		this.m_Texture[1]                     = trans.Find("Body/Home/Left/PetShow").GetComponent<UITexture>();//精灵贴图

		this.m_Camera[0]                      = trans.Find("Body/MyComputer/Between/Pet/Camera").GetComponent<Camera>();//精灵模型相机
		this.m_Camera[1]                      = trans.Find("Body/Home/Left/Pet/Camera").GetComponent<Camera>();//精灵模型相机
	}
	/// <summary>
	/// Static, so the name is available without an instance or a built hierarchy.
	/// typeof(ElfCenter).Name yields the unqualified type name, which is the same text as the
	/// literal the constructor searches for.
	/// </summary>
	public static string UIName
	{
		get { return typeof(ElfCenter).Name; }
	}
}
