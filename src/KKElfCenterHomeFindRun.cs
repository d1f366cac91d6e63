/*
 * Shows a detail panel for the pet whose id is held in KKUIDataMgr.m_ElfHomeFindid. The panel
 * shows the pet's portrait, name, index number and element types, plus a scrolling list of scene
 * areas linked to the enemy ids for that pet. Each time the panel is enabled, it destroys the
 * portrait and scroll view made on the previous showing and rebuilds them. Areas whose scene is
 * not recorded are greyed and only show a lock popup. Recorded areas keep their id in a label and,
 * after a confirm dialog, close ElfCenter and transmit to that scene. Clicking the panel's root
 * hides it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalDataProto;


public class KKElfCenterHomeFindRun : MonoBehaviour
{
    /// <summary>
    /// Set when a recorded area is clicked and read by GotoScreen once the dialog is confirmed.
    /// </summary>
    private int m_SceenId;
    private GameObject[] m_Obj = new GameObject[5];
    private UILabel[] m_Label = new UILabel[5];
    private UISprite[] m_Sprite = new UISprite[3];
    /// <summary>
    /// Holds the pet portrait under key 0. m_DicObjIcon2 holds the scroll view, which AddScrollView
    /// fills.
    /// </summary>
    private Dictionary<int, GameObject> m_DicObjIcon1 = new Dictionary<int, GameObject>();//用来存储实例化的对象
    private Dictionary<int, GameObject> m_DicObjIcon2 = new Dictionary<int, GameObject>();

    void Awake()
    {
        m_Obj[0] = gameObject.transform.Find("Body/IcionPos").gameObject;
        m_Obj[1] = gameObject.transform.Find("Body/Bg/Property1").gameObject;
        m_Obj[2] = gameObject.transform.Find("Body/Bg/Property2").gameObject;
        m_Obj[3] = gameObject.transform.Find("Body/Bg/Property3").gameObject;

        m_Label[0] = gameObject.transform.Find("Body/Lable/Name").GetComponent<UILabel>();
        m_Label[1] = gameObject.transform.Find("Body/Lable/PropertyBlue").GetComponent<UILabel>();
        m_Label[2] = gameObject.transform.Find("Body/Lable/PropertyRed").GetComponent<UILabel>();
        m_Label[3] = gameObject.transform.Find("Body/Lable/PropertyBlue1").GetComponent<UILabel>();
        m_Label[4] = gameObject.transform.Find("Body/Lable/Num").GetComponent<UILabel>();

        m_Sprite[0] = m_Obj[1].GetComponent<UISprite>();
        m_Sprite[1] = m_Obj[2].GetComponent<UISprite>();
        m_Sprite[2] = m_Obj[3].GetComponent<UISprite>();

        // The click handler sits on the panel's root object, and clicking it hides the panel.
        UIEventListener.Get(gameObject).onClick = OnClickCloseBtn;
    }

    void OnEnable()
    {
        InitUIData();
    }

    private void InitUIData()
    {
        // Clears the previous showing first, so re-enabling the panel does not stack a second
        // portrait or list.
        foreach (int key in m_DicObjIcon1.Keys)
        {
            if (m_DicObjIcon1[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicObjIcon1[key]);
            }
        }
        m_DicObjIcon1.Clear();
        foreach (int key in m_DicObjIcon2.Keys)
        {
            if (m_DicObjIcon2[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicObjIcon2[key]);
            }
        }
        m_DicObjIcon2.Clear();
        //无数据提示
        gameObject.transform.Find("Body/Tip").gameObject.SetActive(false);


        //角色
        LocalDataProto.KKLocalCharacterInfo petInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(KKSingleton<KKUIDataMgr>.Instance.m_ElfHomeFindid);
        // This card is built here only to create the portrait slot, with level, quality and star
        // set to 1.
        protocol.Card card = new protocol.Card();
        card.cardId = KKSingleton<KKUIDataMgr>.Instance.m_ElfHomeFindid;
        card.level = 1;
        card.locked = false;
        card.quality = 1;
        card.star = 1;
        GameObject iconObj = KKUICharacterReviewSlot.CreateByCardInfo(card, true);
        iconObj.transform.parent = m_Obj[0].transform;
        iconObj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        iconObj.transform.localPosition = new Vector3(12, 0, 0);
        // A quality-0 background or frame sprite is replaced by its quality-1 version.
        if (iconObj.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName == "quality_bg_0")
        {
            iconObj.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_1";
        }
        if (iconObj.transform.Find("BgSprite").GetComponent<UISprite>().spriteName == "quality_frame_0")
        {
            iconObj.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_1";
        }
        iconObj.GetComponent<KKUICharacterReviewSlot>().SetStatusSprite(null);
        // Stored so that the next InitUIData destroys it.
        m_DicObjIcon1[0] = iconObj;
        m_Obj[1].SetActive(false);
        m_Obj[2].SetActive(false);
        m_Obj[3].SetActive(false);
        m_Label[1].text = m_Label[3].text = m_Label[2].text = m_Label[1].text = string.Empty;
        m_Label[0].text = petInfo.m_name;
        m_Label[4].text = "No." + petInfo.m_pokeIndexId;
        //属性
        if (petInfo.m_elementType1 >= 0)
        {
            if (petInfo.m_elementType2 >= 0)
            {
                m_Obj[1].SetActive(true);
                m_Obj[2].SetActive(true);
                m_Sprite[0].spriteName = "element_type_" + petInfo.m_elementType1;
                m_Sprite[1].spriteName = "element_type_" + petInfo.m_elementType2;
                m_Label[1].text = Localization.Get("ELEMENT_TYPE_EX_" + petInfo.m_elementType1);
                m_Label[2].text = Localization.Get("ELEMENT_TYPE_EX_" + petInfo.m_elementType2);
            }
            else
            {
                m_Obj[3].SetActive(true);
                m_Sprite[2].spriteName = "element_type_" + petInfo.m_elementType1;
                m_Label[3].text = Localization.Get("ELEMENT_TYPE_EX_" + petInfo.m_elementType1);

            }
        }
        //地区
        List<int> idList = KKCharacterDataMgr.SharedInstance().GetEnemyIdByPetId(KKSingleton<KKUIDataMgr>.Instance.m_ElfHomeFindid);
        Vector3 scrollPos = new Vector3(22, -118, 0);
        Vector4 clipPos = new Vector4(-23, 10, 404, 360);
        Vector3 offectPos = new Vector3(0, 120, 0);

        // The lines below read key 0 of m_DicObjIcon2, so this call must have stored the new
        // scroll view there.
        KKSingleton<KKUISystem>.Instance.AddScrollView(1, gameObject.transform.Find("Body").transform, scrollPos, clipPos, offectPos, 1, 70, 100, m_DicObjIcon2);
        Transform grid = m_DicObjIcon2[0].transform.Find("Grid").transform;
        m_DicObjIcon2[0].GetComponent<UIPanel>().depth = 130;//设置层级
        GameObject KKRegnAppeared = Resources.Load("Windows/ElfCenterHomeIcon") as GameObject;
        // j counts only the areas actually shown. Ids with no area are skipped, so Tip appears
        // when nothing was shown even if idList was not empty.
        int j = 0;
        for (int i = 0; i < idList.Count; i++)
        {
            KKLocalPMAreaInfo areaInfo = KKSceneDataMgr.SharedInstance().GetEnemyAppearArea(idList[i]);
            if (areaInfo != null)
            {
                GameObject tempIcon = KKSingleton<KKUISystem>.Instance.InstantiateObject(KKRegnAppeared, grid);
                tempIcon.transform.Find("NameLabel").GetComponent<UILabel>().text = areaInfo.m_areaName;
                tempIcon.transform.Find("Portrait/Icon").GetComponent<UISprite>().spriteName = areaInfo.m_areaIcon;
                if (!KKSceneDataMgr.SharedInstance().CheckRecordScene(areaInfo.m_id))
                {
                    tempIcon.transform.Find("Bg").GetComponent<UISprite>().SetGray();
                    tempIcon.transform.Find("Portrait/Bg").GetComponent<UISprite>().SetGray();
                    tempIcon.transform.Find("Portrait/Icon").GetComponent<UISprite>().SetGray();
                    UIEventListener.Get(tempIcon).onClick = OnClickNoMapBtn;
                }
                else
                {
                    // The area id is kept as label text and parsed back by OnClickGotoMapBtn.
                    tempIcon.transform.Find("data").GetComponent<UILabel>().text = areaInfo.m_id.ToString();
                    UIEventListener.Get(tempIcon).onClick = OnClickGotoMapBtn;
                }
                j++;
            }
        }

        if (j == 0)
        {
            gameObject.transform.Find("Body/Tip").gameObject.SetActive(true);
        }
    }

    private void OnClickGotoMapBtn(GameObject obj)//跳转到地图
    {
        int updateId = int.Parse(obj.transform.Find("data").GetComponent<UILabel>().text);
        m_SceenId = updateId;

        // GotoScreen runs only on confirm; the cancel callback is null.
        Callback delegateInfoA = new Callback(GotoScreen);
        KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), Localization.Get("ACTIVITY_TITLE_206"), Localization.Get("CONFIRM"), Localization.Get("CANCEL"), delegateInfoA, null, false);
    }

    private void GotoScreen()
    {
        // ElfCenter is closed before transmitting to the stored scene.
        KKSingleton<KKUISystem>.Instance.DelUI("ElfCenter");
        KKSceneDataMgr.TransmitToTargetForSceneId(m_SceenId, 0);
    }

    private void OnClickNoMapBtn(GameObject obj)
    {
        KKPopupWindow.ShowPopupWindow(Localization.Get("LOCK_CHAPTER"));
    }

    private void OnClickCloseBtn(GameObject obj)
    {
        gameObject.SetActive(false);
    }

}
