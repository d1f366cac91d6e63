/*
 * Drives a screen of four entry slots and four tiers. Init creates the view, and InitData binds
 * every click handler, fills textures and labels from the activity rows, and counts how many tier
 * level requirements the player's level meets. That count becomes a tier stored in the shared
 * KKUIDataMgr. The stored tier picks which column of each activity row names the NPC:
 * SetFourKingsItem uses it to show that NPC's drops, and GoToGameFour and GoGame use it to pick
 * the opponent. Entering a slot checks the slot's lock label and the remaining count, and may ask
 * for a paid confirmation whose price and row wait in fields until GoGame runs.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;

/// <summary>
/// Registered with the UI system when constructed. Init must run before any handler or setter,
/// since all of them read m_KKFourkings, which is created only in Init.
/// </summary>
public class KKFourkingsMgr : KKBaseUIMgr
{
   /// <summary>
   /// View object created in Init. Its widget arrays m_Obj, m_Tran, m_Label, m_Texture and m_Sprite
   /// are indexed by fixed position throughout, and labels holding "1" or "0" act as open and
   /// locked flags that handlers read back.
   /// </summary>
   KKFourkings m_KKFourkings;
   /// <summary>
   /// Number of tier level requirements the player's level meets, counted in InitData. Values 1 to
   /// 4 map to a tier; any other value leaves the stored tier as it was.
   /// </summary>
   int MaxlV;
   /// <summary>
   /// Activity row index (0 to 3) of the slot waiting for a paid confirmation. GoToGameFour sets it
   /// and GoGame reads it.
   /// </summary>
   int m_Style;
   /// <summary>
   /// Price shown in the pending confirmation. GoGame passes it to OpenRechargeDiamond.
   /// </summary>
   int m_MoneyNum;
   /// <summary>
   /// Drop icons built by SetFourKingsItem, keyed by a running count that starts at 1, so they can
   /// be destroyed before the next rebuild.
   /// </summary>
   Dictionary<int, GameObject> m_DicFourkings = new Dictionary<int, GameObject>();

   public KKFourkingsMgr()
   {
       // Adding itself under KKFourkings.UIName makes this manager reachable through the UI
       // system's table as soon as it is constructed.
       KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKFourkings.UIName, this);
   }

   public override void Init()
   {
       // The view must exist before InitData, which binds handlers to its widgets.
       m_KKFourkings = new KKFourkings();
       InitData();
   }

   void InitData() 
   {
       // Reset so that a repeated Init counts the met requirements from zero instead of adding to
       // the last count.
       MaxlV = 0;
       // Slots m_Obj[0] to m_Obj[3] enter activity rows 0 to 3. m_Obj[4] and m_Obj[5] open and
       // close the tier panel m_Obj[6]. m_Obj[7] to m_Obj[10] are the four tier buttons, which
       // share one handler that tells them apart by GameObject name. m_Obj[11] opens the shop.
       UIEventListener.Get(m_KKFourkings.m_CloseButton).onClick = this.OnClickCloseButton;
       UIEventListener.Get(m_KKFourkings.m_Obj[0]).onClick = this.OnClicGoToGameOne;
       UIEventListener.Get(m_KKFourkings.m_Obj[1]).onClick = this.OnClicGoToGameTwo;
       UIEventListener.Get(m_KKFourkings.m_Obj[2]).onClick = this.OnClicGoToGameThree;
       UIEventListener.Get(m_KKFourkings.m_Obj[3]).onClick = this.OnClicGoToGameFour;
       UIEventListener.Get(m_KKFourkings.m_Obj[4]).onClick = this.OnClicChanggeLv;
       UIEventListener.Get(m_KKFourkings.m_Obj[5]).onClick = this.OnClicCloseLvUI;
       UIEventListener.Get(m_KKFourkings.m_Obj[7]).onClick = this.OnClicChanggeLvBtn;
       UIEventListener.Get(m_KKFourkings.m_Obj[8]).onClick = this.OnClicChanggeLvBtn;
       UIEventListener.Get(m_KKFourkings.m_Obj[9]).onClick = this.OnClicChanggeLvBtn;
       UIEventListener.Get(m_KKFourkings.m_Obj[10]).onClick = this.OnClicChanggeLvBtn;
       UIEventListener.Get(m_KKFourkings.m_Obj[11]).onClick = this.OnClicAddTimesBtn;
       // Each background is loaded by file name and then resized to its texture's native pixel
       // size.
       m_KKFourkings.m_Texture[0].mainTexture = KKFileUtils.CreateTextureFromFile("fourKings_bg01.png");
       m_KKFourkings.m_Texture[0].MakePixelPerfect();
       m_KKFourkings.m_Texture[1].mainTexture = KKFileUtils.CreateTextureFromFile("fourKings_bg02.png");
       m_KKFourkings.m_Texture[1].MakePixelPerfect();
       m_KKFourkings.m_Texture[2].mainTexture = KKFileUtils.CreateTextureFromFile("fourKings_bg03.png");
       m_KKFourkings.m_Texture[2].MakePixelPerfect();
       m_KKFourkings.m_Texture[3].mainTexture = KKFileUtils.CreateTextureFromFile("fourKings_bg04.png");
       m_KKFourkings.m_Texture[3].MakePixelPerfect();

       // Labels come in pairs per activity row: the even index takes XnlDate_2 and the odd index
       // takes XnlDate_8, for rows 0 to 3 in order.
       m_KKFourkings.m_Label[0].text = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[0].XnlDate_2;
       m_KKFourkings.m_Label[1].text = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[0].XnlDate_8;
       m_KKFourkings.m_Label[2].text = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[1].XnlDate_2;
       m_KKFourkings.m_Label[3].text = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[1].XnlDate_8;
       m_KKFourkings.m_Label[4].text = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[2].XnlDate_2;
       m_KKFourkings.m_Label[5].text = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[2].XnlDate_8;
       m_KKFourkings.m_Label[6].text = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[3].XnlDate_2;
       m_KKFourkings.m_Label[7].text = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[3].XnlDate_8;

       // Collects the level requirement of each unlock entry whose id matches one of the four tier
       // ids in columns XnlDate_9 to XnlDate_12 of row 0. Each match also writes its requirement
       // into that tier button's data1 label, which OnClicChanggeLvBtn later parses for the locked
       // message. An id matched by several entries adds one requirement per entry, and the label
       // keeps the last one written.
       List<int> mlistLV = new List<int>();
       for(int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml.Count; i++)
       {
           // The else-if chain means an entry is assigned to the first tier id it matches only, in
           // the order XnlDate_9, 10, 11, 12.
           if (KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml[i].XnlDate_1 == KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[0].XnlDate_9)
           {
               mlistLV.Add(KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml[i].XnlDate_2);
               m_KKFourkings.m_Obj[7].transform.Find("data1").GetComponent<UILabel>().text =
               KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml[i].XnlDate_2.ToString();
           }
           else if (KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml[i].XnlDate_1 == KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[0].XnlDate_10)
           {
               mlistLV.Add(KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml[i].XnlDate_2);
               m_KKFourkings.m_Obj[8].transform.Find("data1").GetComponent<UILabel>().text =
               KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml[i].XnlDate_2.ToString();

           }
           else if (KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml[i].XnlDate_1 == KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[0].XnlDate_11)
           {
               mlistLV.Add(KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml[i].XnlDate_2);
               m_KKFourkings.m_Obj[9].transform.Find("data1").GetComponent<UILabel>().text =
               KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml[i].XnlDate_2.ToString();
           }
           else if (KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml[i].XnlDate_1 == KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[0].XnlDate_12)
           {
               mlistLV.Add(KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml[i].XnlDate_2);
               m_KKFourkings.m_Obj[10].transform.Find("data1").GetComponent<UILabel>().text =
               KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml[i].XnlDate_2.ToString();
           }
       }
       // MaxlV counts the requirements met, not which ones. With requirements 10, 20, 30 and 40
       // and a player level of 25, MaxlV becomes 2.
       int PlayerLv = KKPlayer.sharedInstance().GetLv();
       for (int i = 0; i < mlistLV.Count; i++)
       {
           if (PlayerLv >= mlistLV[i])
           {
               MaxlV ++;
           }
       }
       // Only counts 1 to 4 choose a tier. With 0, or more than 4 when ids repeat, the tier
       // already in KKUIDataMgr is kept and is what SetFourKingsItem below shows.
       switch (MaxlV)
       {
           case 1:
          KKSingleton<KKUIDataMgr>.Instance.m_FourKingsLvStyle = FourKingsLvStyle.FOURKINGS_ONE;
        break;
           case 2:
        KKSingleton<KKUIDataMgr>.Instance.m_FourKingsLvStyle = FourKingsLvStyle.FOURKINGS_TWO;
        break;
           case 3:
        KKSingleton<KKUIDataMgr>.Instance.m_FourKingsLvStyle = FourKingsLvStyle.FOURKINGS_THREE;
        break;
           case 4:
        KKSingleton<KKUIDataMgr>.Instance.m_FourKingsLvStyle = FourKingsLvStyle.FOURKINGS_FOUR;
        break;
           default:
        break;

       }
       // The count is used as a position: the buttons after the first MaxlV are grayed and flagged
       // locked with a data label of "0". With MaxlV = 2, i runs 3 and 4, so m_Obj[9] and
       // m_Obj[10] change. At 0 or 4 nothing is grayed, and the data labels keep the text they
       // already had.
       if (MaxlV < 4 && MaxlV > 0)
       {
           for (int i = MaxlV + 1; i < 5; i++)
           {
               // Swapping the shader on the icon's texture grays the picture, and the enter sprite
               // is grayed separately.
               m_KKFourkings.m_Obj[6 + i].transform.Find("Icon").GetComponent<UITexture>().shader
               = Shader.Find("KK/UI/Transparent GrayColored");
               m_KKFourkings.m_Obj[6 + i].transform.Find("EnterButton").GetComponent<UISprite>().SetGray();
               m_KKFourkings.m_Obj[6 + i].transform.Find("data").GetComponent<UILabel>().text = "0";
           }
       }
       // The drop icons depend on the tier set just above, so this call must follow the switch.
       // The two web setters then mark open slots and fill the remaining-count label.
       SetFourKingsItem();
       SetWebUI1();
       SetWebUI2();
   }


   /// <summary>
   /// Marks open slots, then grays the ones still closed. Only the first six entries of openingIds
   /// are read, so the array needs at least six.
   /// </summary>
   public void SetWebUI1()
   {
       for (int i = 0; i < 6; i++)
       {
           // An id of 10 is skipped. Any other id is used directly as an index into m_Tran, and
           // that entry's data label becomes "1".
           if (KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.openingIds[i] != 10)
           {
               m_KKFourkings.m_Tran[KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.openingIds[i]].Find("data").GetComponent<UILabel>().text = "1";
           }
       }
       // Only entries 1 to 4 are checked. These are the four slot containers that SetFourKingsItem
       // fills as m_Tran[i + 1]. Labels are never set back to "0" here, so a slot marked open
       // stays ungrayed on a later call.
       for (int i = 1; i < 5; i++)
       {
           // A label still reading "0" means no opening id named this slot, so its icon, tip, both
           // sprites and enter button are grayed.
           if (m_KKFourkings.m_Tran[i].Find("data").GetComponent<UILabel>().text == "0")
           {
               m_KKFourkings.m_Tran[i].Find("Icon").GetComponent<UITexture>().shader
               = Shader.Find("KK/UI/Transparent GrayColored");
               m_KKFourkings.m_Tran[i].Find("Tip").GetComponent<UISprite>().SetGray();
               m_KKFourkings.m_Tran[i].Find("Sprite1").GetComponent<UISprite>().SetGray();
               m_KKFourkings.m_Tran[i].Find("Sprite").GetComponent<UISprite>().SetGray();
               m_KKFourkings.m_Tran[i].Find("EnterButton").GetComponent<UISprite>().SetGray();
           }
       }
   }

   /// <summary>
   /// Shows the free entries left, or, when none are left, another remaining count. The free
   /// allowance is capped at the total, and remainingBattleNum is subtracted from both, so the
   /// numbers shown fall as it rises.
   /// </summary>
   public void SetWebUI2()
   {
       int count=0;
       // count becomes the smaller of m_DrogTimes and m_DragonfreeTimes; when they are equal,
       // m_DrogTimes is taken, which gives the same value.
       if (KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DrogTimes > KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonfreeTimes)
       {
           count = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonfreeTimes;
       }
       else
       {
           count= KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DrogTimes;
       }
        // Example: a total of 5, free 3 and remainingBattleNum 1 give count 3 and i = 2, shown
        // after ACTIVITY_TITLE_146. With remainingBattleNum 4, i is -1 and is clamped to 0.
        int i= count-KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.remainingBattleNum;
        if (i <= 0)
        {
            i = 0;
        }
       
       if (i == 0)
       {
          int remainingBattleNum = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DrogTimes -
          KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.remainingBattleNum;

          // Once the free entries are used up, the label shows m_DrogTimes minus
          // remainingBattleNum instead. In the example above that is 5 - 4 = 1. This is the same
          // difference the slot handlers test before entering.
          m_KKFourkings.m_Label[9].text = Localization.Get("ACTIVITY_TITLE_179") + "  " +
          remainingBattleNum.ToString();
       }
       else
       {
          m_KKFourkings.m_Label[9].text = Localization.Get("ACTIVITY_TITLE_146") + "  " + i.ToString();
       }
      
   }


   /// <summary>
   /// Rebuilds the drop preview for the current tier. The four cases differ only in sprite name,
   /// heading key and which column (XnlDate_4 to XnlDate_7) of each activity row names the NPC.
   /// GoToGameFour and GoGame use the same tier-to-column mapping. Any other tier value removes the
   /// old icons and builds none.
   /// </summary>
   public void SetFourKingsItem()
   {

       // Keys are only read in this loop and the dictionary is cleared afterwards, so destroying
       // objects here does not change the collection being enumerated. The null check skips
       // entries Unity already reports as destroyed.
       foreach(int key in m_DicFourkings.Keys)
       {
         if(m_DicFourkings[key] != null)
         {
             GameObject.Destroy(m_DicFourkings[key]);
         }

       }
       m_DicFourkings.Clear();
       // Running key for m_DicFourkings. It is incremented before each store, so keys run from 1
       // up to at most 12: three icons for each of four rows.
       int Count=0;
       // The icon prefab is loaded once per rebuild and cloned for each drop shown.
       GameObject iconIns = Resources.Load("Windows/KKItemIcon") as GameObject;
       switch (KKSingleton<KKUIDataMgr>.Instance.m_FourKingsLvStyle)
       {


            case FourKingsLvStyle.FOURKINGS_ONE:
                {
                m_KKFourkings.m_Sprite[0].spriteName = "042";
                m_KKFourkings.m_Label[8].text = Localization.Get("ACTIVITY_TITLE_137");
                 KKLocalNpc[] m_LocalNpc = new KKLocalNpc[4];
                 KKLocalItemDrop[] m_KKItemDrop = new KKLocalItemDrop[4];

                // Row i's NPC supplies the drop list whose icons go under slot container m_Tran[i
                // + 1], so rows 0 to 3 fill containers 1 to 4.
                for (int i = 0; i < 4; i++)
                {
                    m_LocalNpc[i] = KKSceneDataMgr.SharedInstance().GetNpcInfo(KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[i].XnlDate_4);
                    m_KKItemDrop[i] = KKItemDataMgr.SharedInstance().GetDropInfo(m_LocalNpc[i].m_dropListId);

                    // Only the first three drops get an icon, at anchors Pos1, Pos2 and Pos3. The
                    // fourth pass breaks out, so a list of five drops shows three and an empty
                    // list shows none.
                    for (int j = 0; j < m_KKItemDrop[i].m_dropInfoList.Count; j++)
                    {

                        if (j == 0)
                        {
                            // After parenting, the clone is moved to the anchor's origin at unit
                            // scale and then built from the drop's item id. Its name label is
                            // hidden, and so is its amount label when the item icon set child
                            // exists.
                            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(iconIns, m_KKFourkings.m_Tran[i + 1].Find("Pos1").transform);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            KKRegnRun Run = go.transform.GetComponent<KKRegnRun>();
                            Run.Create(m_KKItemDrop[i].m_dropInfoList[j].m_itemId);
                            go.transform.Find("Name").gameObject.SetActive(false);
                            if (go.transform.Find("UIItemIconSet(Clone)"))
                            {
                                go.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            Count++;
                            // Stored under the incremented count, so the first icon built is key
                            // 1.
                            m_DicFourkings[Count] = go;
                        }
                        else if (j == 1)
                        {
                            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(iconIns, m_KKFourkings.m_Tran[i + 1].Find("Pos2").transform);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            KKRegnRun Run = go.transform.GetComponent<KKRegnRun>();
                            Run.Create(m_KKItemDrop[i].m_dropInfoList[j].m_itemId);
                            go.transform.Find("Name").gameObject.SetActive(false);
                            if (go.transform.Find("UIItemIconSet(Clone)"))
                            {
                                go.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            Count++;
                            m_DicFourkings[Count] = go;
                        }
                        else if (j == 2)
                        {
                            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(iconIns, m_KKFourkings.m_Tran[i + 1].Find("Pos3").transform);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            KKRegnRun Run = go.transform.GetComponent<KKRegnRun>();
                            Run.Create(m_KKItemDrop[i].m_dropInfoList[j].m_itemId);
                            go.transform.Find("Name").gameObject.SetActive(false);
                            if (go.transform.Find("UIItemIconSet(Clone)"))
                            {
                                go.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            Count++;
                            m_DicFourkings[Count] = go;
                        }
                        else
                        {
                            break;
                        }
                    }

                }
            }
                break;
            // Same as the first tier except for the sprite, the heading and the NPC column
            // XnlDate_5.
            case FourKingsLvStyle.FOURKINGS_TWO:
            {
                m_KKFourkings.m_Sprite[0].spriteName = "043";
                m_KKFourkings.m_Label[8].text = Localization.Get("ACTIVITY_TITLE_138");
                 KKLocalNpc[] m_LocalNpc = new KKLocalNpc[4];
                 KKLocalItemDrop[] m_KKItemDrop = new KKLocalItemDrop[4];
                for (int i = 0; i < 4; i++)
                {
                    m_LocalNpc[i] = KKSceneDataMgr.SharedInstance().GetNpcInfo(KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[i].XnlDate_5);
                    m_KKItemDrop[i] = KKItemDataMgr.SharedInstance().GetDropInfo(m_LocalNpc[i].m_dropListId);
                    for (int j = 0; j < m_KKItemDrop[i].m_dropInfoList.Count; j++)
                    {
                        if (j == 0)
                        {
                            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(iconIns, m_KKFourkings.m_Tran[i + 1].Find("Pos1").transform);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            KKRegnRun Run = go.transform.GetComponent<KKRegnRun>();
                            Run.Create(m_KKItemDrop[i].m_dropInfoList[j].m_itemId);
                            go.transform.Find("Name").gameObject.SetActive(false);
                            if (go.transform.Find("UIItemIconSet(Clone)"))
                            {
                                go.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            Count++;
                            m_DicFourkings[Count] = go;
                        }
                        else if (j == 1)
                        {
                            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(iconIns, m_KKFourkings.m_Tran[i + 1].Find("Pos2").transform);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            KKRegnRun Run = go.transform.GetComponent<KKRegnRun>();
                            Run.Create(m_KKItemDrop[i].m_dropInfoList[j].m_itemId);
                            go.transform.Find("Name").gameObject.SetActive(false);
                            if (go.transform.Find("UIItemIconSet(Clone)"))
                            {
                                go.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            Count++;
                            m_DicFourkings[Count] = go;
                        }
                        else if (j == 2)
                        {
                            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(iconIns, m_KKFourkings.m_Tran[i + 1].Find("Pos3").transform);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            KKRegnRun Run = go.transform.GetComponent<KKRegnRun>();
                            Run.Create(m_KKItemDrop[i].m_dropInfoList[j].m_itemId);
                            go.transform.Find("Name").gameObject.SetActive(false);
                            if (go.transform.Find("UIItemIconSet(Clone)"))
                            {
                                go.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            Count++;
                            m_DicFourkings[Count] = go;
                        }
                        else
                        {
                            break;
                        }
                    }

                }
            }
                break;
            // Same as the first tier except for the sprite, the heading and the NPC column
            // XnlDate_6.
            case FourKingsLvStyle.FOURKINGS_THREE:
            {
                m_KKFourkings.m_Sprite[0].spriteName = "044";
                 m_KKFourkings.m_Label[8].text = Localization.Get("ACTIVITY_TITLE_139");
                KKLocalNpc[] m_LocalNpc = new KKLocalNpc[4];
                KKLocalItemDrop[] m_KKItemDrop = new KKLocalItemDrop[4];
                for (int i = 0; i < 4; i++)
                {
                    m_LocalNpc[i] = KKSceneDataMgr.SharedInstance().GetNpcInfo(KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[i].XnlDate_6);
                    m_KKItemDrop[i] = KKItemDataMgr.SharedInstance().GetDropInfo(m_LocalNpc[i].m_dropListId);
                    for (int j = 0; j < m_KKItemDrop[i].m_dropInfoList.Count; j++)
                    {
                        if (j == 0)
                        {
                            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(iconIns, m_KKFourkings.m_Tran[i + 1].Find("Pos1").transform);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            KKRegnRun Run = go.transform.GetComponent<KKRegnRun>();
                            Run.Create(m_KKItemDrop[i].m_dropInfoList[j].m_itemId);
                            go.transform.Find("Name").gameObject.SetActive(false);
                            if (go.transform.Find("UIItemIconSet(Clone)"))
                            {
                                go.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            Count++;
                            m_DicFourkings[Count] = go;
                        }
                        else if (j == 1)
                        {
                            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(iconIns, m_KKFourkings.m_Tran[i + 1].Find("Pos2").transform);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            KKRegnRun Run = go.transform.GetComponent<KKRegnRun>();
                            Run.Create(m_KKItemDrop[i].m_dropInfoList[j].m_itemId);
                            go.transform.Find("Name").gameObject.SetActive(false);
                            if (go.transform.Find("UIItemIconSet(Clone)"))
                            {
                                go.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            Count++;
                            m_DicFourkings[Count] = go;
                        }
                        else if (j == 2)
                        {
                            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(iconIns, m_KKFourkings.m_Tran[i + 1].Find("Pos3").transform);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            KKRegnRun Run = go.transform.GetComponent<KKRegnRun>();
                            Run.Create(m_KKItemDrop[i].m_dropInfoList[j].m_itemId);
                            go.transform.Find("Name").gameObject.SetActive(false);
                            if (go.transform.Find("UIItemIconSet(Clone)"))
                            {
                                go.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            Count++;
                            m_DicFourkings[Count] = go;
                        }
                        else
                        {
                            break;
                        }
                    }

                }
            }
                break;
            // Same as the first tier except for the sprite, the heading and the NPC column
            // XnlDate_7.
            case FourKingsLvStyle.FOURKINGS_FOUR:
            {
                m_KKFourkings.m_Sprite[0].spriteName = "045";

                m_KKFourkings.m_Label[8].text = Localization.Get("ACTIVITY_TITLE_140");
                KKLocalNpc[] m_LocalNpc = new KKLocalNpc[4];
                KKLocalItemDrop[] m_KKItemDrop = new KKLocalItemDrop[4];

                for (int i = 0; i < 4; i++)
                {
                    m_LocalNpc[i] = KKSceneDataMgr.SharedInstance().GetNpcInfo(KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[i].XnlDate_7);
                    m_KKItemDrop[i] = KKItemDataMgr.SharedInstance().GetDropInfo(m_LocalNpc[i].m_dropListId);
                    for (int j = 0; j < m_KKItemDrop[i].m_dropInfoList.Count; j++)
                    {
                        if (j == 0)
                        {
                            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(iconIns, m_KKFourkings.m_Tran[i + 1].Find("Pos1").transform);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            KKRegnRun Run = go.transform.GetComponent<KKRegnRun>();
                            Run.Create(m_KKItemDrop[i].m_dropInfoList[j].m_itemId);
                            go.transform.Find("Name").gameObject.SetActive(false);
                            if (go.transform.Find("UIItemIconSet(Clone)"))
                            {
                                go.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            Count++;
                            m_DicFourkings[Count] = go;
                        }
                        else if (j == 1)
                        {
                            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(iconIns, m_KKFourkings.m_Tran[i + 1].Find("Pos2").transform);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            KKRegnRun Run = go.transform.GetComponent<KKRegnRun>();
                            Run.Create(m_KKItemDrop[i].m_dropInfoList[j].m_itemId);
                            go.transform.Find("Name").gameObject.SetActive(false);
                            if (go.transform.Find("UIItemIconSet(Clone)"))
                            {
                                go.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            Count++;
                            m_DicFourkings[Count] = go;
                        }
                        else if (j == 2)
                        {
                            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(iconIns, m_KKFourkings.m_Tran[i + 1].Find("Pos3").transform);
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            KKRegnRun Run = go.transform.GetComponent<KKRegnRun>();
                            Run.Create(m_KKItemDrop[i].m_dropInfoList[j].m_itemId);
                            go.transform.Find("Name").gameObject.SetActive(false);
                            if (go.transform.Find("UIItemIconSet(Clone)"))
                            {
                                go.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            Count++;
                            m_DicFourkings[Count] = go;
                        }
                        else
                        {
                            break;
                        }
                    }

                }
            }
                break;
            default:
                break;


        }
    }

   /// <summary>
   /// Opens the shop screen. This handler is bound only to m_Obj[11].
   /// </summary>
   private void OnClicAddTimesBtn(GameObject obj)
   {
       KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
   }

   /// <summary>
   /// Shared by the four tier buttons; the data label set in InitData decides the outcome. "1"
   /// makes the button selectable, "0" shows the level needed, and any other text does nothing.
   /// </summary>
   private void OnClicChanggeLvBtn(GameObject obj)
   {
       if (obj.transform.Find("data").GetComponent<UILabel>().text == "1")
       {
           // int.Parse throws a FormatException unless the button's GameObject name is an integer.
           // Names 1 to 4 choose the tier; any other number keeps the current tier, and the icons
           // are still rebuilt.
           int  index = int.Parse(obj.name);
           switch (index)
           {
               case 1:
                   KKSingleton<KKUIDataMgr>.Instance.m_FourKingsLvStyle = FourKingsLvStyle.FOURKINGS_ONE;
                   break;
               case 2:
                   KKSingleton<KKUIDataMgr>.Instance.m_FourKingsLvStyle = FourKingsLvStyle.FOURKINGS_TWO;
                   break;
               case 3:
                   KKSingleton<KKUIDataMgr>.Instance.m_FourKingsLvStyle = FourKingsLvStyle.FOURKINGS_THREE;
                   break;
               case 4:
                   KKSingleton<KKUIDataMgr>.Instance.m_FourKingsLvStyle = FourKingsLvStyle.FOURKINGS_FOUR;
                   break;
               default:
                   break;

           }
           SetFourKingsItem();
           // Hiding the tier panel after the rebuild returns the player to the slots showing the
           // new tier's drops.
           m_KKFourkings.m_Obj[6].SetActive(false);
       }
       else
       if (obj.transform.Find("data").GetComponent<UILabel>().text == "0")
       {
           // data1 holds the requirement written in InitData. It must parse as an integer, which
           // is then formatted into the locked-tier message.
           int needLV = int.Parse(obj.transform.Find("data1").GetComponent<UILabel>().text);

           KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_145"), needLV));
       }
   }


   /// <summary>
   /// Shows the tier panel. OnClicCloseLvUI, or a successful tier choice, hides it again.
   /// </summary>
   private void OnClicChanggeLv(GameObject obj)
   {
       m_KKFourkings.m_Obj[6].SetActive(true);
   }

   private void OnClicCloseLvUI(GameObject obj)
   {
       m_KKFourkings.m_Obj[6].SetActive(false);
   }

   /// <summary>
   /// Entry for activity row 0. A data label of "0" on the clicked slot shows the locked message.
   /// Otherwise, a positive m_DrogTimes minus remainingBattleNum leads to GoToGameFour; zero or
   /// less offers the diamond shop through a confirmation window whose confirm callback is
   /// GoToShopDiamond.
   /// </summary>
   private void OnClicGoToGameOne(GameObject obj)
   {
       int remainingBattleNum = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DrogTimes -
           KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.remainingBattleNum;

       if (obj.transform.Find("data").GetComponent<UILabel>().text == "0")
       {
           KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_141"));
       }
       else
       if (remainingBattleNum > 0)
       {
           GoToGameFour(0);
       }
       else
       {
           Callback onQueryCB = KKSingleton<KKUISystem>.Instance.GoToShopDiamond;

           KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), Localization.Get("ACTIVITY_TITLE_147"),
           Localization.Get("CONFIRM"), Localization.Get("CANCEL"), onQueryCB, null, false);
       }
   }


   /// <summary>
   /// Same flow as OnClicGoToGameOne for activity row 1, with its own locked message.
   /// </summary>
   private void OnClicGoToGameTwo(GameObject obj)
   {
       int remainingBattleNum = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DrogTimes -
           KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.remainingBattleNum;


       if (obj.transform.Find("data").GetComponent<UILabel>().text == "0")
       {
           KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_142"));
       }
       else if (remainingBattleNum > 0)
       {
           GoToGameFour(1);
       }
       else
       {
           Callback onQueryCB = KKSingleton<KKUISystem>.Instance.GoToShopDiamond;

           KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"),Localization.Get("ACTIVITY_TITLE_147"),
           Localization.Get("CONFIRM"), Localization.Get("CANCEL"), onQueryCB, null, false);
       }
   }
   /// <summary>
   /// Same flow as OnClicGoToGameOne for activity row 2, with its own locked message.
   /// </summary>
   private void OnClicGoToGameThree(GameObject obj)
   {
       int remainingBattleNum = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DrogTimes -
           KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.remainingBattleNum;


       if (obj.transform.Find("data").GetComponent<UILabel>().text == "0")
       {
           KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_143"));
       }
       else if (remainingBattleNum > 0)
       {
           GoToGameFour(2);
       }
       else
       {
           Callback onQueryCB = KKSingleton<KKUISystem>.Instance.GoToShopDiamond;

           KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), Localization.Get("ACTIVITY_TITLE_147"),
           Localization.Get("CONFIRM"), Localization.Get("CANCEL"), onQueryCB, null, false);
       }
   }

   /// <summary>
   /// Same flow as OnClicGoToGameOne for activity row 3, with its own locked message.
   /// </summary>
   private void OnClicGoToGameFour(GameObject obj)
   {
       int remainingBattleNum = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DrogTimes -
           KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.remainingBattleNum;


       if (obj.transform.Find("data").GetComponent<UILabel>().text == "0")
       {
           KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_144"));
       }
       else if (remainingBattleNum > 0)
       {
           GoToGameFour(3);
       }
       else
       {
           Callback onQueryCB = KKSingleton<KKUISystem>.Instance.GoToShopDiamond;
           KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), Localization.Get("ACTIVITY_TITLE_147"),
           Localization.Get("CONFIRM"), Localization.Get("CANCEL"), onQueryCB, null, false);

       }
   }
   /// <summary>
   /// Style is the activity row index passed by a slot handler, not the tier; the tier still comes
   /// from KKUIDataMgr. The entry is priced from the VIP table, and a price of zero starts the
   /// battle at once.
   /// </summary>
   void GoToGameFour(int Style)
   {

       int Money = 0;
       for (int i = 0; i < KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList.Count; i++)
       {
           // The loop looks for the row whose m_actionTimes equals remainingBattleNum + 1, and the
           // first match wins. Example: with remainingBattleNum 2 it looks for 3, and if that
           // row's m_eliteFourRaidPrice is 20, Money becomes 20. With no matching row, Money stays
           // 0.
           int index = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.remainingBattleNum + 1;
           if (index == KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList[i].m_actionTimes)
           {
               Money = KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList[i].m_eliteFourRaidPrice;
               break;
           }

       }
       // A positive price defers the battle. The price and row are kept in fields because the
       // confirmation callback takes no arguments, and GoGame reads them back. A second call
       // before the player confirms overwrites both fields.
       if (Money > 0)
       {

           int remainingBattleNum = KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DrogTimes -
               KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.remainingBattleNum;
           // The message is formatted with the price first and the remaining count second.
           string Message = string.Format(Localization.Get("ACTIVITY_TITLE_160"), Money, remainingBattleNum);
           m_MoneyNum = Money;
           m_Style = Style;
           Callback onQueryCB = GoGame;
           KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), Message,
          Localization.Get("CONFIRM"), Localization.Get("CANCEL"), onQueryCB, null, false);
       }
        else
        {
            // A free entry starts the battle at once, against the NPC named by row Style in the
            // current tier's column.
            switch (KKSingleton<KKUIDataMgr>.Instance.m_FourKingsLvStyle)
            {
                case FourKingsLvStyle.FOURKINGS_ONE:
                    {
                        KKLocalNpc m_LocalNpcDate = KKSceneDataMgr.SharedInstance().GetNpcInfo(KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[Style].XnlDate_4);
                        KKBattleManager.OnNpcBattle(m_LocalNpcDate);
                    }
                    break;
                case FourKingsLvStyle.FOURKINGS_TWO:
                    {
                        KKLocalNpc m_LocalNpcDate = KKSceneDataMgr.SharedInstance().GetNpcInfo(KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[Style].XnlDate_5);
                        KKBattleManager.OnNpcBattle(m_LocalNpcDate);
                    }
                    break;
                case FourKingsLvStyle.FOURKINGS_THREE:
                    {
                        KKLocalNpc m_LocalNpcDate = KKSceneDataMgr.SharedInstance().GetNpcInfo(KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[Style].XnlDate_6);
                        KKBattleManager.OnNpcBattle(m_LocalNpcDate);
                    }
                    break;
                case FourKingsLvStyle.FOURKINGS_FOUR:
                    {
                        KKLocalNpc m_LocalNpcDate = KKSceneDataMgr.SharedInstance().GetNpcInfo(KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[Style].XnlDate_7);
                        KKBattleManager.OnNpcBattle(m_LocalNpcDate);
                    }
                    break;
                default:
                    break;
            }

        }
   }

   /// <summary>
   /// Confirmation callback for a paid entry. OpenRechargeDiamond decides from m_MoneyNum whether
   /// to continue, and a false result returns with no battle. The tier is read when this callback
   /// runs, not when the query was shown.
   /// </summary>
   void GoGame()
   {
        if (!KKSingleton<KKUISystem>.Instance.OpenRechargeDiamond(m_MoneyNum))
        {
            return;
        }
               switch (KKSingleton<KKUIDataMgr>.Instance.m_FourKingsLvStyle)
                    {
                        case FourKingsLvStyle.FOURKINGS_ONE:
                            {
                                KKLocalNpc m_LocalNpcDate = KKSceneDataMgr.SharedInstance().GetNpcInfo(KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[m_Style].XnlDate_4);
                                KKBattleManager.OnNpcBattle(m_LocalNpcDate);
                            }
                            break;
                        case FourKingsLvStyle.FOURKINGS_TWO:
                            {
                                KKLocalNpc m_LocalNpcDate = KKSceneDataMgr.SharedInstance().GetNpcInfo(KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[m_Style].XnlDate_5);
                                KKBattleManager.OnNpcBattle(m_LocalNpcDate);
                            }
                            break;
                        case FourKingsLvStyle.FOURKINGS_THREE:
                            {
                                KKLocalNpc m_LocalNpcDate = KKSceneDataMgr.SharedInstance().GetNpcInfo(KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[m_Style].XnlDate_6);
                                KKBattleManager.OnNpcBattle(m_LocalNpcDate);
                            }
                            break;
                        case FourKingsLvStyle.FOURKINGS_FOUR:
                            {
                                KKLocalNpc m_LocalNpcDate = KKSceneDataMgr.SharedInstance().GetNpcInfo(KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_ActivityXml[m_Style].XnlDate_7);
                                KKBattleManager.OnNpcBattle(m_LocalNpcDate);
                            }
                            break;
                        default:
                            break;
                    }
   }

   private void OnClickCloseButton(GameObject obj)
   {
       CloseUI();
   }

   /// <summary>
   /// Removes this screen from the UI system under the name KKFourkings.
   /// </summary>
   public void CloseUI()
   {
       KKSingleton<KKUISystem>.Instance.DelUI("KKFourkings");
   }


   /// <summary>
   /// When m_GoActivityStyle is 1, the KKActivity screen is removed as well. The flag is reset to 0
   /// first, so later closes of this screen leave KKActivity alone unless the flag is set again.
   /// </summary>
   public override void Close()
   {
       if (KKSingleton<KKUIDataMgr>.Instance.m_GoActivityStyle == 1)
       {
           KKSingleton<KKUIDataMgr>.Instance.m_GoActivityStyle = 0;
           KKSingleton<KKUISystem>.Instance.DelUI("KKActivity");
       }

   }
}
