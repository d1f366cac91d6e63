/*
 * Shows an obtained card in a popup: index number, personality, gender icon, level, experience
 * bar, up to four skill slots, element tags, combat power, stat labels, and a draggable model
 * rendered by a camera into a texture. Every Create overload ends in the six-argument one, which
 * instantiates the prefab and calls Show. Keeping runs the confirm callback and closes the window.
 * Releasing sends a decompose request, and only a successful reply removes the card locally, runs
 * the cancel callback and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using KKNetworkProtocol;
using LocalDataProto;
using protocol;

public class KKGetCharacterWindow : MonoBehaviour {


	public GameObject				      m_closeBtn;
	public GameObject				      m_cancelGetBtn;
	public GameObject				      m_confirmGetBtn;

	public GameObject				      m_skillItem;
	public UIGrid 					      m_skillNode;
	public UILabel				          m_tujianLabel;		//图鉴编号
	public UILabel				          m_xinggeLabel;		//性格
	public UISprite				          m_xingbieLabel;		//性别
	public UILabel				          m_texingLabel;		//特性
	public UILabel				          m_chiyouwuLabel;		//吃什么           没有相关的界面
	public UILabel				          m_currExpLabel;
	public UILabel				          m_nextExpLabel;
	public UILabel				          m_levelLabel;
	public UILabel					      m_nameLabel;		//名字
	public UILabel				          m_expLabel;		//经验值
	public UISprite				          m_expSprite;		//经验
	public GameObject					  m_avatarRoot;		//模型根节点
	
	public GameObject					  m_propertyItem;		//属性item
	public UIGrid 						  m_propertyNode;		//属性节点
	public GameObject					  m_avatarCollider;		//鼠标可旋转区域
	public UILabel						  m_powerLabel;					//战斗力数值

	
	private GameObject					  m_superiorAvatar;		//主角模型
	private Card                      	  m_cardInfo;        //抽卡信息
	private string                        m_name; 
	private Callback 					  m_confirmCallback;
	private Callback 					  m_cancelCallback;
	/// <summary>
	/// Skills flagged as in use on the shown card. This list is emptied by ClearSkill and refilled
	/// on each Show.
	/// </summary>
	private List<Skill>                   m_usingSkillList = new List<Skill>();
	/// <summary>
	/// Spawned skill slot objects, kept so that ClearSkill can destroy them before the next fill.
	/// </summary>
	private List<GameObject>              m_usingSkillItemList = new List<GameObject>();
	private List<GameObject>			  m_propertyItemList = new List<GameObject>();	

	public GameObject               	  m_abilityMesh;
	public UITexture					  m_characterTextrue;
	public Camera 						  m_camera;
	public UILabel						  m_hpLabel;
	public UILabel						  m_phyAttLabel;
	public UILabel						  m_magAttLabel;
	public UILabel						  m_phyDefLabel;
	public UILabel						  m_magDefLabel;
	public UILabel						  m_speedLabel;	
	private List<CharacterPropertyItemdata> m_characterPropertyList = new List<CharacterPropertyItemdata> ();
	/// <summary>
	/// Filled by SetAbilityList with six values in a fixed order: HP, special damage, special
	/// defense, speed, physical defense, physical damage.
	/// </summary>
	private List<int>                     m_abilityList = new List<int>();

	// Use this for initialization
	void Start () {
	
		UIEventListener.Get(m_closeBtn).onClick		=	CloseListen;
		UIEventListener.Get(m_avatarCollider).onDrag	=	AvatarOnDrag;
		UIEventListener.Get(m_cancelGetBtn).onClick	=	CancelLitsen;
		UIEventListener.Get(m_confirmGetBtn).onClick	=	ConfirmLitsen;
		UICamera cameraNGUI = this.transform.GetComponentInChildren<UICamera>();
		// Start needs a UICamera among the children; the popup animation is played on it.
		KKUIPopupAnimation.Create(cameraNGUI.gameObject,null);

	}

	void OnEnable(){
		Messenger.AddListener <KKProtocol.RspMsgCntx> (KKMacro.CST_NETWORK_CMD,NetworkProc);
	}
	
	void OnDisable(){
		Messenger.RemoveListener <KKProtocol.RspMsgCntx> (KKMacro.CST_NETWORK_CMD,NetworkProc);
	}

	public static void Create (Card card,string name ,Callback confirmGet,Callback  cancelGet) {
		Create (card, name, confirmGet, cancelGet, false, false);
	}

    /// <summary>
    /// Passes confirmGet as both callbacks, so leaving through the single close button still runs
    /// the confirm callback.
    /// </summary>
    public static void CreateAndHideFreeBtn(Card card,string name ,Callback confirmGet)
    {
        Create(card, name, confirmGet, confirmGet, false, true);
    }

    public static void Create(Card card, string name, Callback confirmGet, Callback cancelGet, bool isSendToEmail)
    {
        Create(card, name, confirmGet, cancelGet, isSendToEmail, false);
    }


	/// <summary>
	/// Both flags default to false in the shorter overloads.
	/// </summary>
	public static void Create(Card card,string name ,Callback confirmGet,Callback  cancelGet, bool isSendToEmail, bool isHideFreeBtn)
	{
		GameObject popup_window	=	(GameObject)GameObject.Instantiate(Resources.Load("Characters/GetPetWindow_UI Root"));
		popup_window.transform.localPosition	=	new Vector3(0,0,-500);
		popup_window.transform.localScale		=	Vector3.one;

		
		popup_window.SetActive(true);
		
		KKGetCharacterWindow character_window					=	popup_window.GetComponent<KKGetCharacterWindow>();

		character_window.Show(card,name,confirmGet,cancelGet, isSendToEmail, isHideFreeBtn);

	}
	
	
	//抽卡
	void Show(Card card,string name,Callback confirmGet,Callback  cancelGet, bool isSendToEmail, bool isHideFreeBtn)
	{
        // Either flag replaces the keep and release buttons with the close button alone.
        // isHideFreeBtn also hides that button's TipLabel child.
        if (isSendToEmail || isHideFreeBtn) {
            m_confirmGetBtn.SetActive(false);
            m_cancelGetBtn.SetActive(false);
            m_closeBtn.SetActive(true);
            if (isHideFreeBtn) {
                m_closeBtn.transform.Find("TipLabel").gameObject.SetActive(false);
            }

        }

		m_name                  =   name;
		m_confirmCallback = confirmGet;
		m_cancelCallback = cancelGet;
		m_cardInfo   =  card;

		// Static character data is keyed by card.cardId, while the release request and
		// RemovePbCard use card.id.
		LocalDataProto.KKLocalCharacterInfo entityInfo  =  KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId);

		m_tujianLabel.text					=	(entityInfo.m_pokeIndexId).ToString(); 
		m_xinggeLabel.text					=	Localization.Get("ELFPOKEINDEX_TYPE_" + card.personalityId);

		// Gender 1 shows the male sprite; any other value shows the female sprite.
		if(card.gender == 1){
			m_xingbieLabel.spriteName			=	"male";
		}else{
			m_xingbieLabel.spriteName			=	"female";
		}

		m_xingbieLabel.MakePixelPerfect();
		m_texingLabel.text					=	Localization.Get("LOCK_OPEN");
		m_chiyouwuLabel.text				=	string.Empty;
		m_currExpLabel.text					=	card.exp.ToString();
		m_nextExpLabel.text					=	KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(card.level).ToString();
		m_levelLabel.text					=	"Lv."+card.level;
		m_nameLabel.text                    =   KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId).m_name;
		m_expLabel.text						=	card.exp + "/" + KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(card.level);
		// The fill is current exp over the exp needed at this level, so 30 of 120 gives 0.25. The
		// float cast keeps integer division from truncating it to 0.
		m_expSprite.fillAmount				=	(float)card.exp/KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(card.level);


		// Clearing first removes slots from an earlier Show, so the grid does not accumulate them
		// across calls.
		ClearSkill();

		if(card.skills.Count>0)
		{

			for(int i=0;i<card.skills.Count;i++)
			{
				if(card.skills[i].@using)
				{
					m_usingSkillList.Add(card.skills[i]);
				}
			}

			// With fewer than four in-use skills, the leftover slots are padded with locked skills
			// in list order. For example, 1 in use with 5 locked entries gives one normal slot
			// plus locked entries 0, 1 and 2. With only 2 locked entries, just those 2 are added.
			if(m_usingSkillList.Count<4)
			{
				for(int i=0;i<m_usingSkillList.Count;i++)
				{
					CreateSkillItem(m_usingSkillList[i],false,0);
				}

				for(int i=0;i<4-m_usingSkillList.Count;i++)
				{
					int growSkillReference  =  KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId).m_growSkillReference;

					List<KKLocalCharacterGrowSkillInfo> lockSkillInfo  =  KKCharacterDataMgr.SharedInstance().GetLockGrowSkillList(growSkillReference,card.level);

					if(lockSkillInfo.Count>i)
					{
						Skill instance  =  new Skill();
						instance.skillId  =  lockSkillInfo[i].m_skillId;
						CreateSkillItem(instance,true,lockSkillInfo[i].m_demandLevel);
					}

				}

			}
			else
			{
				// Four or more in-use skills are all shown; the count is not capped at four here.
				for(int i=0;i<m_usingSkillList.Count;i++)
				{
					CreateSkillItem(m_usingSkillList[i],false,0);
				}

			}

			// repositionNow makes the UIGrid lay out its children again on its next update.
			m_skillNode.repositionNow = true;

		}
		else
		{
			// For a card with no skills, up to four locked slots are made, one per locked entry.
			// Each slot gets only the unlock level, with no Skill object.
			for(int i=0;i<4;i++)
			{
				int growSkillReference  =  KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId).m_growSkillReference;
				
				List<KKLocalCharacterGrowSkillInfo> lockSkillInfo  =  KKCharacterDataMgr.SharedInstance().GetLockGrowSkillList(growSkillReference,card.level);
				
				if(lockSkillInfo.Count>i)
				{
					Skill instance  =  new Skill();
					instance.skillId  =  lockSkillInfo[i].m_skillId;
					CreateSkillItem(null,true,lockSkillInfo[i].m_demandLevel);
				}
				
			}

		}

		
		//抽卡中的模型信息设置
		if(m_superiorAvatar	!=	null){
			Destroy(m_superiorAvatar);
			m_superiorAvatar = null;
		}

		LocalDataProto.KKLocalCharacterInfo character                  =   KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId); 
		// The root is scaled by 130, while the model under it keeps unit scale.
		m_avatarRoot.transform.localScale						=    new Vector3(130,130,130);
		m_superiorAvatar   								=  KKAvatarMgr.SharedInstance().CreateUiAvatarWithAnimation(character.m_modelName, character.m_isFlash);
		// If the avatar manager returns null, the root stays empty and the rest of the display
		// still runs.
		if(m_superiorAvatar	!=	null){
			m_superiorAvatar.transform.parent									=	m_avatarRoot.transform;
			m_superiorAvatar.transform.localPosition							=	Vector3.zero;
			m_superiorAvatar.transform.localScale								=	Vector3.one;
		}

		// This one character id puts the root lower, at -144 on y instead of -80.
		if (character.m_id == 170100006) {
			m_avatarRoot.transform.localPosition					=	new Vector3(0,-144,0);
		}else{
			m_avatarRoot.transform.localPosition					=	new Vector3(0,-80,0);
		}

		m_powerLabel.text					=	KKCharacterDataMgr.SharedInstance().GetPetPowerNum(card).ToString();

		//抽卡中的属性界面
		SetCharacterProperty();
		//抽卡中的能力值界面  
		SetAbility(card);
		//设置纹理贴图
		DelayShowTex (m_characterTextrue,  m_camera,350,283);

	}


	/// <summary>
	/// Stat labels come from GetCharacterAbility for the card and its local data. A null card
	/// leaves the labels as they were.
	/// </summary>
	private void SetAbility(Card card)
	{
		if (card != null)
		{

			KKLocalCharacterInfo entityInfo  =  KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId);

			KKCharacterAbility instance = KKCharacterDataMgr.GetCharacterAbility(card,entityInfo);
				 
		    m_hpLabel.text = instance.m_hp.ToString();
			m_phyAttLabel.text = instance.m_physicalDmg.ToString();
			m_magAttLabel.text = instance.m_magicalDmg.ToString();
			m_phyDefLabel.text = instance.m_physicalDef.ToString();
			m_magDefLabel.text = instance.m_magicalDef.ToString();
			m_speedLabel.text = instance.m_speed.ToString();
		}
	}


	/// <summary>
	/// Replaces the ability list on the KKCharacterResetValueMgr under m_abilityMesh with the six
	/// values from SetAbilityList, in the same order, and then calls SetAbilityPoint.
	/// </summary>
	private void SetAbilityPanel(Card card)
	{

		SetAbilityList(card);

		m_abilityMesh.GetComponent<KKCharacterResetValueMgr>().m_abilityList.Clear();

		for(int i=0;i<m_abilityList.Count;i++)
		{
			m_abilityMesh.GetComponent<KKCharacterResetValueMgr>().m_abilityList.Add(m_abilityList[i]);
		}

		m_abilityMesh.GetComponent<KKCharacterResetValueMgr>().SetAbilityPoint();

	}

	public void DelayShowTex(UITexture tex , Camera ShowCamera ,int x,int y)
	{
		// Creates a fresh x by y render texture with 32 depth bits, makes the camera draw into it,
		// and shows it through the UITexture.
		RenderTexture tern = new RenderTexture(	x, y,32, RenderTextureFormat.Default,RenderTextureReadWrite.Default);
		ShowCamera.targetTexture = tern;
		tex.mainTexture = tern;
		ShowCamera.ResetAspect();
	}

	public void SetAbilityList(Card card)
	{

		// Clearing first means repeated calls always leave exactly six entries.
		m_abilityList.Clear();

		m_abilityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardAblity(card,KKCharacterDataMgr.PBCardAblityType.E_HP));

		m_abilityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardAblity(card,KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DMG));

		m_abilityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardAblity(card,KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DEF));

		m_abilityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardAblity(card,KKCharacterDataMgr.PBCardAblityType.E_SPEED));

		m_abilityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardAblity(card,KKCharacterDataMgr.PBCardAblityType.E_PHYDEF));

		m_abilityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardAblity(card,KKCharacterDataMgr.PBCardAblityType.E_PHYDMG));


	}



	//清楚技能
	private void ClearSkill()
	{
		 m_usingSkillList.Clear();
		// DestroyImmediate removes the old slots from the grid at once, before this Show adds new
		// ones. Destroy would keep them until the end of the frame.
		for(int i=0;i<m_usingSkillItemList.Count;i++)
		{
			DestroyImmediate(m_usingSkillItemList[i]);
		}

		m_usingSkillItemList.Clear();
		
	}

	//创建技能
	private void CreateSkillItem(Skill skillInfo,bool locked,int lockLv)
	{


		// Clones the template under the skill grid at 0.8 scale, activates it, passes the skill,
		// lock flag and unlock level to KKUICharacterSkillItem, and records it for ClearSkill.
		GameObject skillItem  =  GameObject.Instantiate(m_skillItem)as GameObject;
		skillItem.transform.parent     =  m_skillNode.transform;
		skillItem.transform.localPosition  =  Vector3.zero;
		skillItem.transform.localScale  =  new Vector3(0.8f,0.8f,0);

		skillItem.SetActive(true);		
		KKUICharacterSkillItem  skillSlot   =   skillItem.GetComponent<KKUICharacterSkillItem>();
		skillSlot.Create(skillInfo,locked,lockLv);

		m_usingSkillItemList.Add(skillItem);

	}
	

	void CloseListen(GameObject go){
		// Runs the cancel callback and closes without any server request, unlike the release
		// button.
		if(m_cancelCallback!=null){
			m_cancelCallback.Invoke();
		}
		Destroy(gameObject);
	}

	
	private void CancelLitsen(GameObject go){
		// Sends a decompose request for this card's id. The window stays open until NetworkProc
		// receives the reply.
		CardDecomposeCS instance = new CardDecomposeCS();
		instance.usingCardIds.Add (m_cardInfo.id);
		HttpMgr.HttpCmdRequest<CardDecomposeCS>(ProtocolId.E_RECHARGE_LIGHTTEMPLE_MSG_1406,instance, true);

	}

	private void ConfirmLitsen(GameObject go){
		// Keeping needs no request; the confirm callback runs and the window is destroyed.
		if (m_confirmCallback!=null) {
			m_confirmCallback();		
		}

		Destroy(gameObject);
	}


	//鼠标在中间区域拖动时
	private void AvatarOnDrag(GameObject go,Vector2 delta){

		// A horizontal drag turns the model about its local y axis by delta.x degrees. A drag to
		// the right lowers the angle.
		if (m_superiorAvatar != null) {
			m_superiorAvatar.transform.localEulerAngles = new Vector3(	m_superiorAvatar.transform.localEulerAngles.x, 
			                                                 			m_superiorAvatar.transform.localEulerAngles.y - delta.x,
			                                                 			m_superiorAvatar.transform.localEulerAngles.z);
		}

	}

	//清楚属性列表
	private void ClearPropertyItem(){
		
		for(int i=0;i<m_propertyItemList.Count;i++){
			Destroy(m_propertyItemList[i]);
		}
		m_propertyItemList.Clear();
		
	}



	//配置属性
	private void SetCharacterProperty(){

		ClearPropertyItem();
		m_characterPropertyList.Clear();

		int cardId   =   m_cardInfo.cardId;
		// An Element2 of -1 means one element tag; otherwise two tags are made, element 1 then
		// element 2. Each tag shows the localized ELEMENT_TYPE_EX_ key and the element_type_
		// sprite for the same number, so element 3 gives ELEMENT_TYPE_EX_3 and element_type_3.
		if (KKCharacterDataMgr.SharedInstance().GetCharacterElement2(cardId) == (-1)) {
			m_characterPropertyList.Add(SetCharacterPropertyItemdata(Localization.Get("ELEMENT_TYPE_EX_"+KKCharacterDataMgr.SharedInstance().GetCharacterElement1(cardId)),"element_type_"+KKCharacterDataMgr.SharedInstance().GetCharacterElement1(cardId)));

			for (int i = 0; i < m_characterPropertyList.Count; i++) {

				GameObject propertyItem    =  GameObject.Instantiate(m_propertyItem)as GameObject;
				propertyItem.transform.parent     =  m_propertyNode.transform;
				propertyItem.transform.localPosition  =  Vector3.zero;
				propertyItem.transform.localScale  =  Vector3.one;

				propertyItem.SetActive(true);		
				KKCharacterPropertyItem  characterPropetyItem   =   propertyItem.GetComponent<KKCharacterPropertyItem>();
				
				characterPropetyItem.Create(m_characterPropertyList[i].m_propertyName, m_characterPropertyList[i].m_propertyBg);
				
				
				m_propertyItemList.Add(propertyItem);

			}

		} else {
			
			m_characterPropertyList.Add(SetCharacterPropertyItemdata(Localization.Get("ELEMENT_TYPE_EX_"+KKCharacterDataMgr.SharedInstance().GetCharacterElement1(cardId)),"element_type_"+KKCharacterDataMgr.SharedInstance().GetCharacterElement1(cardId)));
			m_characterPropertyList.Add(SetCharacterPropertyItemdata(Localization.Get("ELEMENT_TYPE_EX_"+KKCharacterDataMgr.SharedInstance().GetCharacterElement2(cardId)),"element_type_"+KKCharacterDataMgr.SharedInstance().GetCharacterElement2(cardId)));

			for (int i = 0; i < m_characterPropertyList.Count; i++) {

				GameObject propertyItem    =  GameObject.Instantiate(m_propertyItem)as GameObject;
				propertyItem.transform.parent     =  m_propertyNode.transform;
				propertyItem.transform.localPosition  =  Vector3.zero;
				propertyItem.transform.localScale  =  Vector3.one;

				propertyItem.SetActive(true);		
				KKCharacterPropertyItem  characterPropetyItem   =   propertyItem.GetComponent<KKCharacterPropertyItem>();
				
				characterPropetyItem.Create(m_characterPropertyList[i].m_propertyName, m_characterPropertyList[i].m_propertyBg);
				
				
				m_propertyItemList.Add(propertyItem);

			}
		}

		// Lays out the new tags on the grid's next update.
		m_propertyNode.repositionNow = true;
	}


	/// <summary>
	/// Packs a display name and a background sprite name into one CharacterPropertyItemdata.
	/// </summary>
	private CharacterPropertyItemdata SetCharacterPropertyItemdata(string name,string bgName){

		
		CharacterPropertyItemdata instance = new CharacterPropertyItemdata ();

		instance.m_propertyName  =   name;
		instance.m_propertyBg    =   bgName;

		return instance;

	}



	private void  NetworkProc (KKProtocol.RspMsgCntx msgCntx)
	{
		
		// Only replies to E_RECHARGE_LIGHTTEMPLE_MSG_1406, the id CancelLitsen sends, are handled.
		// An error code shows the server message and keeps the window open.
		switch (msgCntx.msgType) {
			
		case ProtocolId.E_RECHARGE_LIGHTTEMPLE_MSG_1406:
			if (msgCntx.code != 0) {
				ErrSC temp = (KKProtocol.GetErrorMsg(msgCntx.cmd));
				KKPopupWindow.ShowPopupWindow(temp.msg);
			} else {
				
				// On success, the card is removed from local card data by its id before the cancel
				// callback runs and the window is destroyed.
				KKCharacterDataMgr.SharedInstance().RemovePbCard(m_cardInfo.id);

				if(m_cancelCallback!=null)
				{

					m_cancelCallback();
				}

				Destroy(gameObject);
			}
			break;
		default : break;
		}
		
	}


}
