/*
 * Pops up a tip beside a map marker, showing a pet's character slot and one arrow sprite; clicking
 * it opens a quest tips window naming that pet. Create instantiates the prefab and calls Show.
 * Show reparents the tip, builds the slot, then SetShowDir places the tip and turns on its arrow.
 */
using UnityEngine;

public class KKMythicalAnimalsTips : MonoBehaviour {

    public GameObject baseSprite;

    public GameObject upSprite;

    public GameObject downSprite;

    public GameObject leftSprite;

    public GameObject rightSprite;

    public KKUICharacterBaseSlot characterSlot;

    private Vector3 m_ParentPos;
    private int m_PetId;

    /// <summary>
    /// Gap, in the parent's local units, between the marker and the tip.
    /// </summary>
    private int m_Distance = 90;

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick = OnClickTips;
    }

    private void OnClickTips(GameObject go)
    {
        // Uses the pet id stored by Show, so clicks before Show look up id 0.
        LocalDataProto.KKLocalCharacterInfo petInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_PetId);

        KKQuestTipsWindow.ShowQuestTipsWindow(Localization.Get("QUESR_MYTHICAL_ANIMALS_TIPS"),
            string.Format(Localization.Get("QUESR_MYTHICAL_ANIMALS_CONTENT"),petInfo.m_name));
    }

    private void Show(Transform parent, int dir,int petId)
    {
        m_PetId = petId;

        // The tip becomes the marker's sibling, so the marker's localPosition is in the tip's own
        // space and can be offset directly.
        transform.parent = parent.parent;
        m_ParentPos = parent.localPosition;

        // This scale and the zero position are overridden by SetShowDir for dir values 0 to 3.
        transform.localScale = Vector3.one * 1.2f;
        transform.localPosition = Vector3.zero;

        characterSlot.Create(petId);
        characterSlot.HideLvLabel(true);
        characterSlot.HideNameLabel(true);

        SetShowDir(dir);
    }

    /// <summary>
    /// 实例化提示控件
    /// </summary>
    /// <param name="dir"></param>
    public static void Create(Transform parent, int dir,int petId)
    {
        GameObject obj = Instantiate(Resources.Load("Prefabs/Map/MythicalAnimalsTips")) as GameObject;

        if (obj == null)
        {
            return;
        }

        obj.GetComponent<KKMythicalAnimalsTips>().Show(parent, dir,petId);
    }

    private void SetShowDir(int dir)
    {
        // 0 places the tip above, 1 below, 2 left with the right arrow, 3 right with the left
        // arrow. E.g. a marker at (100, 50) with dir 2 gives (10, 50, 0). Any other value leaves
        // the tip at local zero with no arrow shown.
        switch (dir)
        {
            case 0:
                upSprite.gameObject.SetActive(true);

                transform.localPosition = new Vector3(m_ParentPos.x,m_ParentPos.y + m_Distance,0f);
                break;
            case 1:
                downSprite.gameObject.SetActive(true);

                transform.localPosition = new Vector3(m_ParentPos.x, m_ParentPos.y - m_Distance, 0f);
                break;
            case 2:
                rightSprite.gameObject.SetActive(true);

                transform.localPosition = new Vector3(m_ParentPos.x - m_Distance, m_ParentPos.y, 0f);
                break;
            case 3:
                leftSprite.gameObject.SetActive(true);

                transform.localPosition = new Vector3(m_ParentPos.x + m_Distance, m_ParentPos.y, 0f);
                break;
        }
    }
    
}
