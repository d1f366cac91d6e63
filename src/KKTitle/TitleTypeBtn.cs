/*
 * Implements a tab button in the title list. Each button keeps the titles of its own type. The ALL
 * button takes the full list and selects itself during Init. A click broadcasts the button itself,
 * and repeat clicks on the current button are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalDataProto;
public class TitleTypeBtn : TypeBaseBtn
{
	static TitleTypeBtn m_curTypeBtn;
	TitleTypeBtns m_type;
	public TitleTypeBtns Type
	{
		get
		{
			return m_type;
		}
		set
		{
			m_type = value;
		}
	}

	List<KKTitleInfo> m_typeList;
	public List<KKTitleInfo> TypeList { 
		get{ 
			return m_typeList;
		}
		set{ 
			m_typeList=value;
		}
	}

	public void Init(TitleTypeBtns type)
	{
		this.Type = type;
		this.uiLable.text = Localization.Get(Type.ToString());

		//选择默认的类型
		if (type == TitleTypeBtns.TITLE_TYPE_ALL)
		{
			TypeList = KKPersonalityDataMgr.SharedInstance().Data.m_TitleList;
			this.m_toggle.value = true;
			ClickObj(null);
		}
		else
		{
			// FindAll builds a new list of titles whose integer type equals the enum value. An
			// empty result gives an empty list, not null.
			TypeList = KKPersonalityDataMgr.SharedInstance().Data.m_TitleList.FindAll(p => p.m_titleType == (int)type);
		}
	}

	public override void ClickObj(GameObject go)
	{
		if ((m_curTypeBtn != null) && (m_curTypeBtn == this))
		{
			return;
		}
		m_curTypeBtn = this;
		Messenger.Broadcast<TitleTypeBtn>(KKMacro.CST_CHARACTER_TITLE_TYPE, this);

	}
}
