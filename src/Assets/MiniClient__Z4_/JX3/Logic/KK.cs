/*
 * Drives the elf-center training screen through coroutines started and stopped by string name on
 * this behaviour. The main loop ticks once a second: it adds per-second training experience to the
 * shared manager's counters and rewrites each training slot's progress bar and labels. A second
 * coroutine drains a given progress bar and then restarts that loop. The remaining three wait a
 * tenth of a second and call one refresh method on the manager. All state they share lives in two
 * singletons: the UI system's elf-center manager and the UI data manager.
 */
using UnityEngine;
using System.Collections;

public class ElfCenterRun : MonoBehaviour
{
   /// <summary>
   /// Progress bar drained by ElfCenterRuning1; only OpenElfCenterRun1 assigns it, so that call has
   /// to come before the coroutine runs.
   /// </summary>
   UIProgressBar m_UIProgressBar;

   void Awake()
   {
       
   }

   void OnEnable()
   {
      // When the object is re-enabled with the Body/MyComputer panel showing, the computer-data
      // refresh is stopped and then started, so only one delayed refresh is pending.
      if (gameObject.transform.Find("Body/MyComputer").gameObject.active)
      {
          CloseElfCenterRune4();
          OpenElfCenterRun4();
      }
   }

   #region 资源运行
   /// <summary>
   /// Starting by string name is what lets the matching Close method stop it with StopCoroutine by
   /// the same name; every Open/Close pair below follows this pattern.
   /// </summary>
   public void OpenElfCenterRun()
   {
       StartCoroutine("ElfCenterRuning");
   }
   public void CloseElfCenterRune()
   {
       StopCoroutine("ElfCenterRuning");
   }

   public void OpenElfCenterRun1(UIProgressBar ProgressBar)
   {
       this.m_UIProgressBar = ProgressBar;
       StartCoroutine("ElfCenterRuning1");
   }
   public void CloseElfCenterRune1()
   {
       StopCoroutine("ElfCenterRuning1");
   }

   public void OpenElfCenterRun2()
   {
       StartCoroutine("ElfCenterRuning2");
   }
   public void CloseElfCenterRune2()
   {
       StopCoroutine("ElfCenterRuning2");
   }

   public void OpenElfCenterRun3()
   {
       StartCoroutine("ElfCenterRuning3");
   }
   public void CloseElfCenterRune3()
   {
       StopCoroutine("ElfCenterRuning3");
   }

   public void OpenElfCenterRun4()
   {
       StartCoroutine("ElfCenterRuning4");
   }
   public void CloseElfCenterRune4()
   {
       StopCoroutine("ElfCenterRuning4");
   }
   #endregion

   #region 协调
   /// <summary>
   /// Runs until stopped. For each slot key found both in the manager's slot objects and in the
   /// training data, it computes the current and maximum experience, then updates that slot's UI.
   /// </summary>
   private IEnumerator ElfCenterRuning()
   {
       while (true)
       {
           foreach (int i in KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.m_ElfCenterTraniningObj.Keys)
           {
               foreach (int j in KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining.Keys)
               {
                   if (i == j)
                   {
                       long NowExp = 10;
                       long AllEXP = 10;

                       NowExp =  KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[j].exp;

                       protocol.Card card = KKCharacterDataMgr.SharedInstance().GetPbCard(KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[j].petId);
                       // Looks for the training config whose key is one less than the slot's
                       // training level, so level 3 uses key 2, and break stops at the first
                       // match. If there is no match or no card, NowExp keeps the stored exp and
                       // AllEXP keeps 10.
                       foreach (int i2 in KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.Keys)
                       {
                           if (i2 + 1 == KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[j].level && card != null)
                           {
                               // 判断玩家等级比自己的精灵等级大  
                               if (KKPlayer.sharedInstance().GetLv() > card.level)
                               {
                                   // Adds this tick's gain to the manager's per-slot counter,
                                   // which keeps growing across ticks and is added on top of the
                                   // stored exp.
                                   KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.m_ElfCenterTraniningExp[i] += KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[i2].m_ExpPerSecond;
                                   NowExp = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[j].exp + KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.m_ElfCenterTraniningExp[i];
                                   // Sums the level requirements from the card's level through the
                                   // player's level, inclusive, onto the starting 10, then
                                   // subtracts the card's exp. For example, needs of 100, 150 and
                                   // 200 for levels 3 to 5 with card exp 40 give 10 + 450 - 40 =
                                   // 420.
                                   for (int Itor = card.level; Itor <= KKPlayer.sharedInstance().GetLv(); Itor++)
                                   {
                                       AllEXP += KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(Itor);
                                   }

                                   AllEXP -= card.exp;
                               }
                               else
                               {
                                   // 如果精灵经验比玩家继承的最大经验还大的话
                                   if (card.exp >= KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(KKPlayer.sharedInstance().GetLv()))
                                   {
                                       // The card already meets the requirement for the player's
                                       // level, so the bar is forced to 0 of 100.
                                       NowExp = 0;
                                       AllEXP = 100;
                                   }
                                   else
                                   {
                                       KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.m_ElfCenterTraniningExp[i] += KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[i2].m_ExpPerSecond;
                                       NowExp = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[j].exp + KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.m_ElfCenterTraniningExp[i];
                                       for (int Itor = card.level; Itor <= KKPlayer.sharedInstance().GetLv(); Itor++)
                                       {
                                           AllEXP += KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(Itor);
                                       }

                                       AllEXP -= card.exp;
                                   }
                               }

                               break;
                           }
                       }

                       // 如果当前的经验已经超出了最大经验就将当前经验变为和最大经验经验一样的  
                       if (NowExp >= AllEXP)
                       {
                           NowExp = AllEXP;
                       }

                       // NowExp * 100 / AllEXP is long integer division, so the bar moves in whole
                       // percents: 50 of 420 gives 5000 / 420 = 11, which becomes 0.11.
                       float ExpNext = (NowExp * 100 / AllEXP) * 0.01f;
                       KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.m_ElfCenterTraniningObj[i].transform.Find("Exp").GetComponent<UIProgressBar>().value = ExpNext;


                       GameObject NowExpObj = KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.m_ElfCenterTraniningObj[i].transform.Find("Exp/NowExp").gameObject;
                       GameObject MaxExpObj = KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.m_ElfCenterTraniningObj[i].transform.Find("Exp/MaxExp").gameObject;
                       GameObject LabelObj = KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.m_ElfCenterTraniningObj[i].transform.Find("Exp/Label").gameObject;
                       GameObject TipObj = KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.m_ElfCenterTraniningObj[i].transform.Find("Exp/Tip").gameObject;
                       // Label visibility mirrors the branches above. A card at the cap shows only
                       // the tip text; any other card shows current and max numbers through
                       // localized format strings.
                       if (card != null)
                       {
                           // 判断玩家等级比自己的精灵等级大  
                           if (KKPlayer.sharedInstance().GetLv() > card.level)
                           {
                               NowExpObj.SetActive(true);
                               MaxExpObj.SetActive(true);
                               LabelObj.SetActive(true);
                               TipObj.SetActive(false);
                               NowExpObj.GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_96"), NowExp);
                               MaxExpObj.GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_97"), AllEXP);
                           }
                           else
                           {
                               // 如果精灵经验比玩家继承的最大经验还大的话
                               if (card.exp >= KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(KKPlayer.sharedInstance().GetLv()))
                               {
                                   NowExpObj.SetActive(false);
                                   MaxExpObj.SetActive(false);
                                   LabelObj.SetActive(false);
                                   TipObj.SetActive(true);
                                   TipObj.GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_85");
                               }
                               else
                               {
                                   NowExpObj.SetActive(true);
                                   MaxExpObj.SetActive(true);
                                   LabelObj.SetActive(true);
                                   TipObj.SetActive(false);
                                   NowExpObj.GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_96"), NowExp);
                                   MaxExpObj.GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_97"), AllEXP);
                               }
                           }
                       }
                   }
               }
           }

           // This one-second wait sets the tick rate, which is why m_ExpPerSecond is added once
           // per pass.
           yield return new WaitForSeconds(1.00f);
       }
   }

   /// <summary>
   /// Lowers the bar by 0.1 every 0.1 s and clamps it at 0. From 0.35 it goes 0.25, 0.15, 0.05,
   /// then clamps to 0 and leaves the loop. Afterwards the main loop is stopped and started, so
   /// only one instance runs.
   /// </summary>
   private IEnumerator ElfCenterRuning1()
   {
       do
       {
           m_UIProgressBar.value = m_UIProgressBar.value - 0.1f;
           if (m_UIProgressBar.value <= 0)
           {
               m_UIProgressBar.value = 0;
           }
           yield return new WaitForSeconds(0.10f);
       }
       while (m_UIProgressBar.value > 0);
       {
           CloseElfCenterRune();
           OpenElfCenterRun();
       }
   }

   /// <summary>
   /// Waits 0.1 s and then calls SetOtherUIs once. ElfCenterRuning3 and ElfCenterRuning4 do the
   /// same for the reset award UI (argument 1) and the computer data.
   /// </summary>
   private IEnumerator ElfCenterRuning2()
   {
       yield return new WaitForSeconds(0.10f);
       KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.SetOtherUIs();
   }

   private IEnumerator ElfCenterRuning3()
   {
       yield return new WaitForSeconds(0.10f);
       KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.SetResetAwardUI(1);
   }

   private IEnumerator ElfCenterRuning4()
   {
       yield return new WaitForSeconds(0.10f);
       KKSingleton<KKUISystem>.Instance.m_ElfCenterMgr.SetComputerUIData();
   }
   #endregion
}
