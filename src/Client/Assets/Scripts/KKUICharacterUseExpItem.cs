/*
 * Lets the player feed experience potions to one card by tapping or holding its row. Show stores
 * the card, the potion data and the experience per potion, then draws the icon, name, level and
 * bar. Each use calls LevelUp, redraws the level and bar from m_cardInfo, counts the use, lowers
 * the potion's bag count locally and shows the running total for one second. Holding for 0.3 s
 * uses one potion per frame until release or a drag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using protocol;

public class KKUICharacterUseExpItem : MonoBehaviour {

    public UISprite m_iconSprite;
    public UISprite m_bgFrameSprite;
    public UILabel m_nameLabel;
    public UILabel m_lvLabel;
    public UILabel m_amountLabel;
    public UISlider m_slider;
    public GameObject m_starRoot;
    public GameObject m_bgGo;

    public Card m_cardInfo;
    public LocalDataProto.KKLocalCharacterInfo m_localCharacter;
    public int m_eatAmount;

    private int m_expAmountPerPotion;
    private KKUIItemBaseItem m_expPotionData;

    private UIDragScrollView m_dragScrollView;

    void Start()
    {
        UIEventListener.Get(m_bgGo).onClick = UseExpPotion;


        UIEventListener.Get(m_bgGo).onPress = OnPressProc;
        UIEventListener.Get(m_bgGo).onDrag = OnDragProc;
        m_amountLabel.text = string.Empty;
        m_dragScrollView = m_bgGo.GetComponent<UIDragScrollView>();
    }

    public void Show(Card cardInfo, KKUIItemBaseItem expPotion, int exp)
    {
        m_expPotionData = expPotion;
        m_expAmountPerPotion = exp;
        m_cardInfo = cardInfo;
        m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardInfo.cardId);
        m_iconSprite.atlas = KKAtlasResMgr.SharedInstance().GetCharacterPortraitAtlas(m_localCharacter.m_isFlash, m_localCharacter.m_pokeIndexId);
        m_iconSprite.spriteName = m_localCharacter.m_modelName;
        m_iconSprite.MakePixelPerfect();

        m_nameLabel.text = m_localCharacter.m_name;
       

        UpdateLvExp();
    }

    private void UpdateLvExp()
    {
        m_lvLabel.text = "Lv." + m_cardInfo.level;
        int needExp = KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(m_cardInfo.level);
        // The bar is exp over the exp needed at the current level, so 150 of 600 gives 0.25.
        m_slider.value = (float)m_cardInfo.exp / (float)needExp;
    }

    private void UseExpPotion(GameObject go)
    {
        // With no potions left, nothing is used and a localized message replaces the count.
        if (m_expPotionData.m_pbItem.itemCount > 0)
        {
            KKCharacterDataMgr.SharedInstance().LevelUp(m_cardInfo.id, m_expAmountPerPotion);
            // 更新卡片的属性
            UpdateLvExp();
            m_eatAmount += 1;

            // 刷新扣减背包数据
            --m_expPotionData.m_pbItem.itemCount;
            m_amountLabel.text = "+" + m_eatAmount;
            // Cancelling first restarts the one-second timer, so the label clears a second after
            // the last use, not the first.
            this.CancelInvoke("HideAmountLabel");
            this.Invoke("HideAmountLabel", 1);
        }
        else
        {
            m_amountLabel.text = Localization.Get("EXP_POTION_CONSUME_OVER");
        }
    }

    void HideAmountLabel()
    {
        m_amountLabel.text = string.Empty;
    }

    void OnPressProc(GameObject go, bool isPress)
    {
        if (isPress)
        {
            // Stopped before starting so that only one long-press loop runs at a time.
            this.StopCoroutine("DoLongpressProc");
            this.StartCoroutine("DoLongpressProc");
        }
        else
        {
            this.StopCoroutine("DoLongpressProc");
            // Scrolling is turned back on only on release. A drag stops the loop but leaves
            // scrolling as it is.
            m_dragScrollView.enabled = true;
        }
    }

    void OnDragProc(GameObject go, Vector2 delta)
    {
        this.StopCoroutine("DoLongpressProc");
    }

    IEnumerator DoLongpressProc()
    {
        yield return new WaitForSeconds(0.3f);
        // After 0.3 s of holding, dragging the list is turned off and one potion is used every
        // frame. At 60 frames per second that is 60 uses per second.
        m_dragScrollView.enabled = false;

        while (true)
        {
            UseExpPotion(null);
            yield return null;
        }
    }
}
