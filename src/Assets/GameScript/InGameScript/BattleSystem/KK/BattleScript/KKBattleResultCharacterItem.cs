/*
 * Fills one character's row on the battle result screen and animates how much exp the character
 * gained. SetInfo builds the character's slot, writes the exp and intimacy text, and turns the old
 * and new level and exp into one progress value. That value is passed to the DoExpUpdateAnim
 * coroutine, which fills the slider and raises the slot's level label each time the bar passes a
 * whole level. Awake must run first, because it makes the slider thumb into the glow effect that
 * the animation turns on and off.
 */
using UnityEngine;
using System.Collections;

public class KKBattleResultCharacterItem : MonoBehaviour {
    public UISlider m_expSlider;

    public UILabel m_expLabel;

    public UILabel m_intimacyLabel;


    private KKUICharacterBaseSlot m_currSlot;

    private int m_oldLv;

    void Awake()
    {
        GameObject effectPrefab = KKEffectProperty.CreateUiEffect(m_expSlider.transform, "Effects/UI/SH_Eff_BattleCompleteUI_expAdd");
        m_expSlider.thumb = effectPrefab.transform;
        m_expSlider.thumb.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示角色指定信息
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="exp"></param>
    /// <param name="intimacy"></param>
    public void SetInfo(KKCharacterEntity entity,int exp,int intimacy)
    {
        GameObject slot = KKUICharacterReviewSlot.CreateByCardInfo(entity.m_cardInfo,true, this.transform);
        m_currSlot = slot.GetComponent<KKUICharacterBaseSlot>();

        m_expLabel.text = "Exp +" + exp;

        int currNeedExp = KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(entity.m_cardInfo.level);

        float oldValue = 0;
        float newValue = 0;
        if (currNeedExp == 0)   //满等级满经验
        {
            m_expLabel.text = Localization.Get("MAX_LEVEL");
            m_expSlider.value = 1;
        }
        else
        { 
                           //上一次的经验值
            float oldNeedExp = KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(entity.m_oldCardInfo.level);

            oldValue = (entity.m_oldCardInfo.exp/oldNeedExp);

            m_oldLv = entity.m_oldCardInfo.level;
            

            float value = (float)entity.m_cardInfo.exp / (float)currNeedExp;
            int leveledLv = entity.m_cardInfo.level;
            // Each level gained adds 1 to the value. For example, going from level 5 at 0.8 to
            // level 7 at 0.3 gives 0.3 + 2 = 2.3, so the animation fills the bar twice and then
            // stops at 0.3.
            value = value + (leveledLv - m_oldLv);  //防止一次升好几级


            if (value > 0)   //防止没有升级
            {
                StartCoroutine(DoExpUpdateAnim(oldValue, value));
            }
            else
            {
                m_expSlider.value = (float)entity.m_cardInfo.exp / (float)currNeedExp;
                oldValue = m_expSlider.value;
            }
        }

        
        // A value of -1 means intimacy is already full; zero or any other value leaves the label
        // as it is.
        if (intimacy>0)
        {
            m_intimacyLabel.text = string.Format("{0}+{1}", Localization.Get("INTIMACY_VALUE"), intimacy);
        }
        else if (intimacy == -1)
        {
            m_intimacyLabel.text = Localization.Get("INTIMACY_IS_FULL");
        }
    }

    IEnumerator DoExpUpdateAnim(float oldValue, float newValue)
    {
        float temp = oldValue;
        float temp2 = 0;
        int count = 1;

        bool isLvUp = false;

        m_expSlider.thumb.gameObject.SetActive(true);
        while (true)
        {
            // Moves 3 units per second, so one full level's bar fills in about a third of a
            // second.
            temp += Time.deltaTime * 3;

            if (temp>=newValue)
            {
                temp = newValue;
            }

            if (temp>1)
            {
                temp2 = temp - (int)temp;
            }
            else
            {
                temp2 = temp;
            }

            m_expSlider.value = temp2;

            // count holds the next whole level to pass, so each level-up fires only once.
            if (temp >= count)
            {
                isLvUp = true;
                count++;
                m_expSlider.value = temp - (int)temp;
            }

            if(isLvUp && m_oldLv<KKCharacterDataMgr.SharedInstance().m_maxLv)
            { 
                //LvUp Effect
                isLvUp = false;
                GameObject lvupEffect = KKEffectProperty.CreateUiEffect(this.transform, "Effects/UI/SH_Eff_BattleCompleteUI_CharacterLvUp");
                KKGOKillSelf.Create(lvupEffect, 3);

                m_currSlot.SetLvLabelText(++m_oldLv);
               
            }

            // This exact check works because temp was clamped to newValue above.
            if (temp == newValue)
            {
                break;
            }
            yield return null;
        }
        m_expSlider.thumb.gameObject.SetActive(false);
    }
}
