/*
 * Map marker for one plunder target. Its fields are filled before Start, which records the marker
 * in the static m_selectTarget, places and shows the win flag or hides it, and loads city textures
 * for the building level. A click copies the target's name, ids, formation, rewards and defending
 * cards into the shared KKPlunderWindow and rebuilds that window's enemy team slots.
 * m_targetBuildingLevel drives both the texture names and the hand-tuned offsets, and those
 * offsets exist only for levels 1 to 5.
 */
using protocol;
using UnityEngine;
using System.Collections.Generic;

public class KKPlunderTarget : MonoBehaviour {
    public GameObject m_winedSprite;

    [HideInInspector]
	public int m_targetId;
    public int m_playerId;
    [HideInInspector]
    public string m_targetName;
    [HideInInspector]
    public int m_targetLevel;
    [HideInInspector]
    public string m_targetIconUrl;
    [HideInInspector]
    public int m_targetIconFrame;
    [HideInInspector]
    public int m_targetFighting;
    [HideInInspector]
    public int m_targetRanking;
    [HideInInspector]
    public int m_targetBuildingLevel;
    public protocol.Formation m_targetFormation;
    [HideInInspector]
    public List<protocol.Card> m_targetDefCards;

    /// <summary>
    /// Shared by all targets: each Start overwrites it, so it points at the last target to start,
    /// and any target's OnDestroy sets it to null.
    /// </summary>
    public static KKPlunderTarget m_selectTarget;
    [HideInInspector]
    public int m_targetRewardGoldNum;
    [HideInInspector]
    public int m_targetRewardOreNum;

    public bool m_isWinbol;                 //为true时显示胜利标记，为false时不显示
    public int m_lightId;                   //光点的层数

    public UITexture m_cityBackground;
    public UITexture m_cityCheckBg;

	// Use this for initialization
	void Start () {
        m_selectTarget = this;
        if (m_isWinbol)
        {
            FlagPos();
            // Each won target adds one to the window's winCount when it starts.
            KKPlunderWindow.GetInstance().winCount++;
        }
        else if (!m_isWinbol) {
            m_winedSprite.SetActive(false);
        }

        InitPlunderCityBg();
	}

    private void InitPlunderCityBg()
    {
        // The texture path is built from the level. For example, level 3 loads
        // Texture/Plunder/plunder_city_bg3 and plunder_check_bg3, and a missing resource gives
        // null through the as-cast.
        m_cityBackground.mainTexture = Resources.Load(string.Format("Texture/Plunder/{0}",
            "plunder_city_bg" + m_targetBuildingLevel.ToString())) as Texture2D;
        m_cityCheckBg.mainTexture = Resources.Load(string.Format("Texture/Plunder/{0}",
            "plunder_check_bg" + m_targetBuildingLevel.ToString())) as Texture2D;

        // Pixel-perfect sizing runs after the texture swap so that each level's image keeps its
        // own size.
        m_cityBackground.MakePixelPerfect();
        m_cityCheckBg.MakePixelPerfect();

        // Levels outside 1 to 5 keep the check background's prefab position.
        switch (m_targetBuildingLevel)
        {
            case 1:
                m_cityCheckBg.transform.localPosition = new Vector3(-43f, 23f, 0);
                break;
            case 2:
                m_cityCheckBg.transform.localPosition = new Vector3(-23f, 20f, 0);
                break;
            case 3:
                m_cityCheckBg.transform.localPosition = new Vector3(-27f, 17f, 0);
                break;
            case 4:
                m_cityCheckBg.transform.localPosition = new Vector3(-30f, 20f, 0);
                break;
            case 5:
                m_cityCheckBg.transform.localPosition = new Vector3(-45f, 18f, 0);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Places the win flag at an offset for building levels 1 to 5 and then activates it; other
    /// levels keep the flag's current position.
    /// </summary>
    public void FlagPos()
    {
        switch (m_targetBuildingLevel)
        {
            case 1:
                m_winedSprite.transform.localPosition = new Vector3(-29, -4f, 0);
                break;
            case 2:
                m_winedSprite.transform.localPosition = new Vector3(-9, -18, 0);
                break;
            case 3:
                m_winedSprite.transform.localPosition = new Vector3(-16f, -16, 0);
                break;
            case 4:
                m_winedSprite.transform.localPosition = new Vector3(-24f, -14, 0);
                break;
            case 5:
                m_winedSprite.transform.localPosition = new Vector3(-39f, -16, 0);
                break;
            default:
                break;
        }
        m_winedSprite.SetActive(true);
    }
	
    private void OnDestroy() {
        m_selectTarget = null;
    }

    private void OnClick() {
        KKPlunderWindow.m_plunderTargetName = m_targetName;
        KKPlunderWindow.m_lightId = m_lightId;
        KKPlunderWindow.GetInstance().m_IsWined = m_isWinbol;
        // The localized WHOSE_BUILDING text is used as a format string, with the target name as
        // its first argument.
        KKPlunderWindow.GetInstance().m_fortressNameLabel.text = string.Format(Localization.Get("WHOSE_BUILDING"), m_targetName);
        KKPlunderWindow.GetInstance().m_cityLevelLabel.text = "Lv" + m_targetBuildingLevel.ToString();
        KKPlunderWindow.GetInstance().m_plunderTargetId = m_targetId;
        KKPlunderWindow.m_playId = m_playerId;
        KKPlunderWindow.GetInstance().m_plunderTargetFormation = m_targetFormation;
        KKPlunderWindow.GetInstance().m_plunderTargetCard = m_targetDefCards;
        KKPlunderWindow.GetInstance().ShowCityIcon(m_targetBuildingLevel);

        KKPlunderWindow.GetInstance().m_goldRewardLabel.text = m_targetRewardGoldNum.ToString();
        KKPlunderWindow.GetInstance().m_oreRewardLabel.text = m_targetRewardOreNum.ToString();

        KKPlunderCharacterTeamSlot[] plunderTargetTeam = KKPlunderWindow.GetInstance().m_plunderTargetTeam;
        // Every slot is cleared and shown empty first, so cards from a target clicked earlier do
        // not remain.
        for (int i = 0; i < plunderTargetTeam.Length; i++)
        {
            plunderTargetTeam[i].Clear();
            plunderTargetTeam[i].ShowEmptySlot(true);
        }
        // Card i goes into slot i, so the defending card list must not be longer than the window's
        // slot array. A card id of 0 leaves that slot empty.
        for (int i = 0; i < m_targetDefCards.Count; i++)
        {
            int cardId = (int)m_targetDefCards[i].cardId;
            if (cardId != 0)
            {
                KKUICharacterBaseItem itemPara = new KKUICharacterBaseItem();
                itemPara.m_pbCharacter = m_targetDefCards[i];
                itemPara.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardId);
                plunderTargetTeam[i].m_itemData = itemPara;
                plunderTargetTeam[i].CreateIconSet();
                plunderTargetTeam[i].HideNameLabel(true);
                // After CreateIconSet the slot may still report itself empty, and in that case the
                // empty placeholder stays visible.
                if (!plunderTargetTeam[i].IsEmpty()) {
                    plunderTargetTeam[i].ShowEmptySlot(false);
                }
                else
                {
                    plunderTargetTeam[i].ShowEmptySlot(true);
                }
            }
        }
    }

}
