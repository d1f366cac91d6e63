/*
 * Fills one badge row from a server BadgeInfo. It looks up the local badge and its unlock
 * condition by badgeId through KKBadgeDataMgr, then sets the name, the icon texture from Resources
 * "Texture/Badge", the description and a progress/target label. Finally it styles the finish
 * button and the icon as finished or unfinished.
 */
using UnityEngine;

public class KKBadgeItem : MonoBehaviour {

    public UILabel m_nameLabel;
    public UITexture m_icon;
    public UILabel m_badgeDecLabel;
    public GameObject m_finishBtn;
    public UILabel m_progressLabel;

    public void Show(protocol.BadgeInfo info)
    {
        LocalDataProto.KKBadgeInfo badgeInfo = KKBadgeDataMgr.GetInstance().GetLocalBadgeInfo(info.badgeId);
        LocalDataProto.KKBadgeConditionInfo badgeConInfo = KKBadgeDataMgr.GetInstance().GetLocalBadgeConditionInfo(info.badgeId);

        m_nameLabel.text = badgeInfo.m_badgeName;
        m_icon.mainTexture = Resources.Load(string.Format("Texture/Badge/{0}", badgeInfo.m_badgeRes)) as Texture;
        m_icon.MakePixelPerfect();
        m_badgeDecLabel.text = badgeInfo.m_badgeDes;
        // For example, progress 3 with m_unLockArges_1 of 10 shows "3/10"; the finished branch
        // below wraps the same text in the localized COLLECT_PROGRESS format.
        m_progressLabel.text = info.progress + "/" + badgeConInfo.m_unLockArges_1;

        if (KKBadgeDataMgr.GetInstance().IsFinishBadge(info.badgeId))
        {
            m_finishBtn.GetComponentInChildren<UILabel>().text = Localization.Get("GETED"); 
            m_progressLabel.text = string.Format(Localization.Get("COLLECT_PROGRESS"), info.progress + "/" + badgeConInfo.m_unLockArges_1);
        }
        else
        {
            m_finishBtn.GetComponentInChildren<UILabel>().text = Localization.Get("UN_FINISH");
            // An unfinished badge gets a grayed button sprite, a white button label and an icon
            // dimmed to 30% brightness.
            m_finishBtn.GetComponentInChildren<UISprite>().SetGray();
            m_finishBtn.GetComponentInChildren<UILabel>().color = new Color(1, 1, 1);
            m_icon.color = new Color(0.3f, 0.3f, 0.3f);
        }
    }

}
