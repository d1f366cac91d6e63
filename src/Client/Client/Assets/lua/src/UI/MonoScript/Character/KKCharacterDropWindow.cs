/*
 * Shows a full-screen window for a single character card: its avatar plays a "speact" animation
 * and then loops "idle", alongside the name, a row of stars and a salvage tip taken from the
 * card's drop data. The static Create overloads load the window prefab and call Show. The finished
 * callback passed in is stored and run when the confirm button or the background is clicked, just
 * before the window destroys itself.
 */
using UnityEngine;
using System.Collections;
using LocalDataProto;
using protocol;
public class KKCharacterDropWindow : MonoBehaviour
{
    //瞬间抽卡展示的窗口
    public GameObject m_confirmBtn;
    public Transform m_avatarRootTrans;
    public GameObject m_bgCollider;
    public UILabel m_nameLabel;
    public UILabel m_tipLabel;
    public UIGrid m_starGrid;
    public GameObject m_starSprite;
    GameObject m_avatar;

    Callback m_closeWindowCB;
    void Awake()
    {
        UIEventListener.Get(m_confirmBtn).onClick = CloseWindow;
        UIEventListener.Get(m_bgCollider).onClick = CloseWindow;
    }
    void CloseWindow(GameObject go)
    {
        // The caller's callback runs before Destroy; with no callback the window simply closes.
        if (m_closeWindowCB != null)
        {
            m_closeWindowCB();
        }
        Destroy(gameObject);
    }
    //抽卡窗口

    //这个暂时是瞬间抽卡专用
    public void Show(KKLocalCharacterInfo info, Callback finishedCB)
    {
        m_closeWindowCB = finishedCB;
        // The avatar is reparented under m_avatarRootTrans and reset to local origin and unit
        // scale so it sits at the prefab's avatar anchor.
        m_avatar = KKAvatarMgr.SharedInstance().CreateAvatarAndPlaySpeact(info.m_modelName, info.m_isFlash);
        m_avatar.transform.parent = m_avatarRootTrans;
        m_avatar.transform.localPosition = Vector3.zero;
        m_avatar.transform.localScale = Vector3.one;
        m_nameLabel.text = KKCharacterDataMgr.GetNameByQuality(info);

        KKLocalItemDrop itemDrop = KKItemDataMgr.SharedInstance().GetDropInfo(info.m_salvageDropId);
        // The tip shows only the amount of the first entry in the card's salvage drop list, so
        // that list needs at least one entry.
        string tip = string.Format(Localization.Get("SALVAGE_CARD_TIP"),itemDrop.m_dropInfoList[0].m_amount);
        m_tipLabel.text = tip;

        int starAmount = info.m_summonStar;
        // A star count of 0 is logged and treated as one star.
        if (starAmount == 0)
        {
            Debug.LogError("wrong star amount, is 0.......");
            starAmount = 1;
        }
        for (int i = 0; i < starAmount; i++)
        {
            // m_starSprite is a template: each copy is parented to the grid and activated, and
            // repositionNow then lays the copies out.
            GameObject go = (GameObject)Instantiate(m_starSprite);
            go.transform.parent = m_starGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
        }
        m_starGrid.repositionNow = true;
        StartCoroutine("CheckAnimation");
        KKLockScreenWindow.Hide();
    }
    public void SetTip(string tip)
    {
        m_tipLabel.text = tip;
    }
    IEnumerator CheckAnimation()
    {
        Animation anim = m_avatar.GetComponent<Animation>();
        // Polls every frame until "speact" stops playing, then switches the avatar to a looping
        // "idle".
        while (true)
        {
            if (!KKGameEntityUtils.AnimationIsPlaying(anim, "speact"))
            {
                break;
            }
            yield return null;
        }

        KKUtils.PlayAnimation(m_avatar, "idle", true);
    }
    public static void Create(int cardId)
    {
        KKLocalCharacterInfo info = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardId);
        Create(info, null);
    }
    public static void Create(KKLocalCharacterInfo info)
    {
        Create(info, null);
    }
    public static KKCharacterDropWindow Create(KKLocalCharacterInfo info, Callback finishedCB)
    {
        // Cards with m_type 5 get no window: null is returned and finishedCB is not called.
        if (info.m_type == 5)
        {
            return null;
        }
        GameObject go = Instantiate(Resources.Load("CommonWindows/CharacterDropWindow_UI Root")) as GameObject;
        go.transform.position = new Vector3(1212f, -444f, 0f);
        go.name = "CharacterDropWindow_UI Root";

        KKCharacterDropWindow win = go.GetComponent<KKCharacterDropWindow>();
        win.Show(info, finishedCB);
        return win;
    }



    public static void Create(LotteryMsg lottery, Callback finishedCB)
    {
        // Only positive card ids open a window; otherwise finishedCB is not run. The lambda checks
        // finishedCB for null before calling it.
        if (lottery.cardId > 0)
        {
            KKLocalCharacterInfo localCharInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(lottery.cardId);

            KKCharacterDropWindow window = Create(localCharInfo,
                () =>
                {
                    if (finishedCB != null)
                    {
                        finishedCB();
                    }
                });
        }

    }
}
