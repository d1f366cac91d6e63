/*
 * Provides a difficulty selector built from copies of one item. The root item clones itself three
 * times as easy, normal and hard entries beside it, hidden at its own position, and clicking the
 * root slides them up or back down. Clicking an unlocked entry broadcasts the difficulty change,
 * while a locked entry shows a popup. The root listens for that broadcast, collapses the entries
 * and shows the chosen difficulty.
 */
using System.Collections.Generic;
using UnityEngine;

public class KKInstanceDifficultyItem : MonoBehaviour {
    public UILabel m_difficulyLabel;
    public Transform m_arrowSpriteTrans;
    public UISprite m_difficultyIcon;
    [HideInInspector]
    public KKInstanceDataMgr.Difficulty m_difficulty;
    [HideInInspector]
    public bool m_isRoot = true;

    bool m_foldBtnIsOn = false;

    List<GameObject> m_difficultyGoList = new List<GameObject>();

    void Start() {
        if (m_isRoot) {
            CreateDiffityItems();
            UIEventListener.Get(gameObject).onClick = OnBtnFoldProc;
            Messenger.AddListener<KKInstanceDataMgr.Difficulty>(KKMacro.CST_INSTANCE_DIFFICULTY_ON_CHANGE, DifficultyOnChange);
        } else {
            UIEventListener.Get(gameObject).onClick = DifficultyItemOnClick;
        }
    }

    void OnDestroy() {
        Messenger.RemoveListener<KKInstanceDataMgr.Difficulty>(KKMacro.CST_INSTANCE_DIFFICULTY_ON_CHANGE, DifficultyOnChange);
    }

    void DifficultyItemOnClick(GameObject go) {
        if (!m_isRoot) {
            // Difficulties compare by enum order, so an entry can be chosen when it is at or below
            // m_openDifficulty. A locked entry outside normal and hard falls into the default case
            // and shows nothing.
            if (KKInstanceDataMgr.SharedInstance().m_openDifficulty >= m_difficulty) {
                Messenger.Broadcast<KKInstanceDataMgr.Difficulty>(KKMacro.CST_INSTANCE_DIFFICULTY_ON_CHANGE, m_difficulty);
            } else {
                switch(m_difficulty) {
                    case KKInstanceDataMgr.Difficulty.E_NORMAL: {
                            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("DIFFICULTY_TIP_1"), Localization.Get("NORMAL")));
                            break;
                        }
                    case KKInstanceDataMgr.Difficulty.E_HARD: {
                            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("DIFFICULTY_TIP_1"), Localization.Get("HARD")));
                            break;
                        }
                    default: {
                            break;
                        }
                }
            }
        }
    }

    void DifficultyOnChange(KKInstanceDataMgr.Difficulty difficulty) {
        // All entries snap back to the root position and hide at once, without the slide-down, and
        // the fold state resets so the next root click opens the list.
        for (int i=0; i<m_difficultyGoList.Count; ++i) {
            m_difficultyGoList[i].transform.localPosition = Vector3.zero;
            m_difficultyGoList[i].SetActive(false);
        }
        if (m_difficulty != difficulty) {
            m_difficulty = difficulty;
            Show(m_difficulty);
        }
        m_foldBtnIsOn = false;
    }

    void OnBtnFoldProc(GameObject go) {
        if (!m_foldBtnIsOn) {
            m_foldBtnIsOn = true;
            ShowFoldBtnList();
        } else {
            m_foldBtnIsOn = false;
            HideFoldBtnList();
        }
    }

    void ShowFoldBtnList() {
        for (int i=0; i<m_difficultyGoList.Count; ++i) {
            m_difficultyGoList[i].SetActive(true);
            // Entry i slides to y = 60 * (i + 1), giving 60, 120 and 180 for easy, normal and
            // hard, with 8 times that height passed to KKMoveTowards (480, 960 and 1440).
            float y = 60 * (i + 1);
            KKMoveTowards.Create(m_difficultyGoList[i], 8 * (y), 0, new Vector3(0, y, 0), null, true);
        }
    }

    void HideFoldBtnFinished(GameObject go) {
        go.SetActive(false);
    }

    void HideFoldBtnList() {
        for (int i=0; i<m_difficultyGoList.Count; ++i) {
            // Entries are activated so the move can run; HideFoldBtnFinished is passed as the
            // callback that deactivates each one.
            m_difficultyGoList[i].SetActive(true);
            KKMoveTowards.Create(m_difficultyGoList[i], 8 * m_difficultyGoList[i].transform.localPosition.y, 0, Vector3.zero, HideFoldBtnFinished, true);
        }
    }

    void CreateDiffityItems() {
        // create easy, normal and hard items
        for (int i=0; i<3; ++i) {
            // Cloning copies this component with m_isRoot still true. Clearing it right after and
            // deactivating the clone means the clone's Start, which runs once it is first
            // activated, takes the non-root branch.
            GameObject go = GameObject.Instantiate(gameObject);
            go.transform.parent = transform.parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            KKInstanceDifficultyItem script = go.GetComponent<KKInstanceDifficultyItem>();
            script.Show((KKInstanceDataMgr.Difficulty)i);
            script.m_isRoot = false;
            script.m_arrowSpriteTrans.gameObject.SetActive(false);
            go.SetActive(false);
            m_difficultyGoList.Add(go);
        }
    }

    public void Show(KKInstanceDataMgr.Difficulty difficulty) {
        m_difficulty = difficulty;
        switch (difficulty) {
            case KKInstanceDataMgr.Difficulty.E_EASY: {
                    m_difficulyLabel.text = Localization.Get("EASY");
                    m_difficultyIcon.spriteName = "easy";
                    break;
                }
            case KKInstanceDataMgr.Difficulty.E_NORMAL: {
                    m_difficulyLabel.text = Localization.Get("NORMAL");
                    m_difficultyIcon.spriteName = "normal";
                    break;
                }
            case KKInstanceDataMgr.Difficulty.E_HARD: {
                    m_difficulyLabel.text = Localization.Get("HARD");
                    m_difficultyIcon.spriteName = "hard";
                    break;
                }
            default: {
                    Debug.LogError("Wrong difficulty type!!");
                    break;
                }
        }

        // The icon is resized to the native size of its new sprite after the sprite name changes.
        m_difficultyIcon.MakePixelPerfect();
    }
}
