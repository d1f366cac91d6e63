/*
 * Drives the mine building's UI: it shows the collected ore count, sends ore-collect requests, and
 * plays the effects for collecting. When enabled it polls the KKReceiveMineralNum component once a
 * second to update the count label and the max-value sign. Clicking the building or entering it
 * leads to CollectOreListen, which sends a request for the pending ore amount.
 * CollectOreFlyEffectMove spawns two lists of fly particles. The DelayFlyEffectMove coroutine then
 * uses both lists in step, scheduling explosion effects and an ore-icon pulse, and finally
 * clearing them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class KKBuildingMineItem : KKBuildingBaseItem
{
    public UILabel m_mineAmountLabel;
    public UILabel m_showCollectNum;    

    //进度条上最大值标签图
    public GameObject m_oreMaxSign;

    //矿井小红点
    public GameObject m_mineLogoRedPoint;

    //采集矿石时的飞行特效数组
    List<GameObject> m_flyEffectList = new List<GameObject>();
    /// <summary>
    /// Paired by index with m_flyEffectList: the coroutine activates and removes element 0 from
    /// both lists on the same tick, so both must hold the same count.
    /// </summary>
    List<GameObject> m_flyRightEffectList = new List<GameObject>();
    //爆炸动画播放的列表
    public List<GameObject> m_explodeEffect = new List<GameObject>();


    public override void Init()
    {
        // The same build id 10000002 is used by ShowMineralNum to look up the mine's level.
        m_buildId = 10000002;
        GameObject collectOre = GameObject.Find("CollectOre");
        if (collectOre != null)
        {
            collectOre.SetActive(true);
        }
        base.Init();
    }

    public override void Enable()
    {
        // After the base enable, ShowMineralNum is scheduled to repeat every 1 second, starting 2
        // seconds later.
        base.Enable();
        // 展示矿石收集数
        InvokeRepeating("ShowMineralNum", 2.0f, 1.0f);
    }

    public override void Deinit()
    {
        base.Deinit();
    }

    public void ShowMineralNum()
    {
        // A value of 0 means the mine function is open; CollectOre uses the same check and shows a
        // popup otherwise.
        if (KKFunctionOpen.GetInstance().m_isOpenMine == 0)
        {
            int mainLevel = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000002);
            // The ore cap comes from the mine's building level, and the max sign is shown only
            // when the count equals the cap exactly.
            int maxValue = KKMineDataMgr.GetInstance().GetMaxOreCount(mainLevel);
            //进度条最大值显示特效
            if (base.GetComponent<KKReceiveMineralNum>().m_meralNum == maxValue)
            {
                m_oreMaxSign.SetActive(true);
            }
            else
            {
                m_oreMaxSign.SetActive(false);
            }
            m_showCollectNum.text = base.GetComponent<KKReceiveMineralNum>().m_meralNum.ToString();
        }
    }

    public override void EnterBuildingEvent(GameObject go)
    {
        // Entering the building skips the open-function check that the click path goes through.
        CollectOreListen(go);

    }

    public override void OnClickHandler()
    {
        // The click path passes null, which CollectOreListen does not read.
        CollectOre(null);
    }

    /// <summary>
    /// 领取矿石
    /// </summary>
    private void CollectOre(GameObject go)
    {
        if (KKFunctionOpen.GetInstance().m_isOpenMine == 0)
        {
            CollectOreListen(go);
        }
        else
        {
            // The message is formatted with the level returned for function id 1007.
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("FUNCTION_NOTOPEN"), KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionLv(1007)));
        }
    }

    /// <summary>
    /// 领取矿石监听
    /// </summary>
    /// <param name="go"></param>
    private void CollectOreListen(GameObject go)
    {
        //判断是否从矿石定时器处获得矿
        if (KKMineralData.ShareInstance().GetMineralNum() > 0)
        {
            // A request is sent only when the pending ore count is above zero, and it asks for the
            // whole count at once.
            protocol.ReceiveMineralCS sendInstance = new protocol.ReceiveMineralCS();
            sendInstance.num = KKMineralData.ShareInstance().GetMineralNum();
            HttpMgr.HttpCmdRequest<protocol.ReceiveMineralCS>(KKNetworkProtocol.ProtocolId.E_RECEIVE_MINERAL_1162, sendInstance, true);
        }

    }

    //点击领取矿石，获得矿石的飞行特效
    public void CollectOreFlyEffectMove()
    {
        //生成四条抛物线状的飞行特效
        //左边，从下往上
        for (int i = 3; i >= 0; i--)
        {
            GameObject buildingArenaAssetObj = Resources.Load("Effects/UI/SH_Eff_UI_MineUI_MineFlyParticle") as GameObject;
            //先创建对象放在固定位置 一个个生成对象
            GameObject tmpFlyEffectOne = (GameObject)Object.Instantiate(buildingArenaAssetObj);
            // Each particle starts at x -4.08, with y picked at random from the range -2 to 0.2.
            tmpFlyEffectOne.transform.localPosition = new Vector3(-4.08f, Random.Range(-2,0.2f), 0);
            tmpFlyEffectOne.transform.localScale = Vector3.one;
            m_flyEffectList.Add(tmpFlyEffectOne);
            KKGOKillSelf.Create(tmpFlyEffectOne, 0.7f);
            List<Vector3> path = new List<Vector3>();
            path.Add(new Vector3(-4.41f, -1.52f, 0));
            // The two middle points rise by 0.8 per index: i=3 gives y 2.18 and 4.36, while i=0
            // gives -0.22 and 1.96, so the left arcs fan upward.
            path.Add(new Vector3(-2.1f, -0.22f + i * 0.8f, 0));
            path.Add(new Vector3(0.88f, 1.96f + i * 0.8f, 0));
            path.Add(new Vector3(3.08f, 3.57f, 0));

            // Each particle moves along the four points in 0.6 seconds at linear speed, ending at
            // (3.08, 3.57).
            iTween.MoveTo(tmpFlyEffectOne, iTween.Hash("path", path.ToArray(), "time", 0.6f, "easetype", iTween.EaseType.linear));
        }
        //右边，从上往下
        for (int i = 3; i >= 0; i-- )
        {
            GameObject buildingArenaAssetObj = Resources.Load("Effects/UI/SH_Eff_UI_MineUI_MineFlyParticle") as GameObject;
            //先创建对象放在固定位置 一个个生成对象
            GameObject tmpFlyEffectOne = (GameObject)Object.Instantiate(buildingArenaAssetObj);
            tmpFlyEffectOne.transform.localPosition = new Vector3(-4.08f, Random.Range(-2, 0.2f), 0);
            tmpFlyEffectOne.transform.localScale = Vector3.one;
            m_flyRightEffectList.Add(tmpFlyEffectOne);
            KKGOKillSelf.Create(tmpFlyEffectOne, 0.7f);
            List<Vector3> path = new List<Vector3>();
            path.Add(new Vector3(-4.41f, -1.52f, 0));
            // Here the offsets are subtracted: i=3 gives y -2.62 and -0.44, so the right arcs fan
            // downward.
            path.Add(new Vector3(-2.1f, -0.22f - i * 0.8f, 0));
            path.Add(new Vector3(0.88f, 1.96f - i * 0.8f, 0));
            path.Add(new Vector3(3.08f, 3.57f, 0));

            iTween.MoveTo(tmpFlyEffectOne, iTween.Hash("path", path.ToArray(), "time", 0.6f, "easetype", iTween.EaseType.linear));
        }
        
        //延迟执行，依次显示
        StartCoroutine("DelayFlyEffectMove");
    }

    /// <summary>
    /// Every 0.1 seconds one left/right pair is activated. With four pairs this takes four ticks,
    /// and each tick schedules an explosion and an icon pulse 0.6 seconds later, which matches the
    /// flight time.
    /// </summary>
    IEnumerator DelayFlyEffectMove()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if (m_flyEffectList.Count > 0)
            {
                //激发爆炸特效
                m_flyEffectList[0].SetActive(true);
                m_flyRightEffectList[0].SetActive(true);
                m_flyEffectList.Remove(m_flyEffectList[0]);
                m_flyRightEffectList.Remove(m_flyRightEffectList[0]);
                Invoke("InitExplodeEffect", 0.6f);
                Invoke("OreIconScale", 0.6f);
            }
            else
            { 
                //清理爆炸特效
                Invoke("ClearExplodeEffect", 2.6f);
                // Any OreIconScale calls not yet fired are cancelled, and _OreIconScale resets the
                // icon 0.6 seconds later.
                CancelInvoke("OreIconScale");
                Invoke("_OreIconScale", 0.6f);
                //停止协同程序
                StopCoroutine("DelayFlyEffectMove");
            }
        }
    }

    void InitExplodeEffect()
    {
        GameObject explodeAssetObj = Resources.Load("Effects/UI/SH_Eff_UI_MineUI_BarAbsorb") as GameObject;
        GameObject tmpExplodeEffect = (GameObject)Object.Instantiate(explodeAssetObj);
        // Placed under RichesPanel, so the position (206, -30) is in that panel's local space.
        tmpExplodeEffect.transform.parent = GameObject.Find("RichesPanel").transform;
        tmpExplodeEffect.transform.localPosition = new Vector3(206.0f, -30, 0);
        tmpExplodeEffect.transform.localScale = Vector3.one;
        m_explodeEffect.Add(tmpExplodeEffect);
    }

    //矿石图标变大
    void OreIconScale()
    {
        GameObject tmpObj = GameObject.Find("RichesPanel/OreSet/Icon");
        // Enabling the TweenScale starts the icon pulse; _OreIconScale later sets the scale back
        // to one and disables it.
        tmpObj.GetComponent<TweenScale>().enabled = true;
    }

    //正常化矿石图标
    void _OreIconScale()
    {
        GameObject tmpObj = GameObject.Find("RichesPanel/OreSet/Icon");
        tmpObj.transform.localScale = Vector3.one;
        tmpObj.GetComponent<TweenScale>().enabled = false;
    }
    void ClearExplodeEffect()
    {
        // Destroys every explosion created so far, and Clear empties the list for the next
        // collect.
        for (int i = 0; i < m_explodeEffect.Count; i++)
        {
            GameObject.Destroy(m_explodeEffect[i]);
        }
        m_explodeEffect.Clear();
    }
}
