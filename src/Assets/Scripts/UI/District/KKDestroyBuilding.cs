using UnityEngine;
using System.Collections.Generic;
using protocol;

/// <summary>
/// Spawns and tracks the visuals for a damaged city building: a damage effect prefab and a repair
/// button that carries the building id. It also records one repair countdown value taken from the
/// building data manager. A single lazily created instance holds that value.
/// </summary>
public class KKDestroyBuilding 
{
    private static KKDestroyBuilding m_self;
    public int m_repairRemainTime;
    public float m_lastTime;
    //防止报拒绝提示重复显示
    private bool isMineRepair = false;
    private bool isTrainingRepair = false;
    private bool isTradingRepair = false;
    public static KKDestroyBuilding GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKDestroyBuilding();
        }
        return m_self;
    }
    //生成损伤效果
    public GameObject CreateBuildingDamageEff(GameObject parent, Vector3 pos)
    {
        // Loads the damage effect prefab from Resources and parents it under the given object with
        // local position and unit scale.
        GameObject DamagAssetObj = Resources.Load("Effects/UI/SH_Eff_UI_Common_BuildingDestroy") as GameObject;
        GameObject DamageEff = (GameObject)GameObject.Instantiate(DamagAssetObj);
        DamageEff.transform.parent = parent.transform;
        DamageEff.transform.localPosition = pos;
        DamageEff.transform.localScale = Vector3.one;
        return DamageEff;
    }
    /// <summary>
    /// Walks the whole list and keeps overwriting the field, so the last building with a positive
    /// remaining recover time wins. If no building has one, the previous value stays.
    /// </summary>
    public void SetRepairBuildRemainTime(List<Building>buildList)
    {
        for(int i=0;i<buildList.Count;i++)
        {
            if(KKCityBuildingDataMgr.SharedInstance().GetPbBuildingRemainingRecoverTime(buildList[i].id)>0)
            {
                m_repairRemainTime = KKCityBuildingDataMgr.SharedInstance().GetPbBuildingRemainingRecoverTime(buildList[i].id);
            }
        }        
    }

    public int GetRepairBuildRemainTime()
    {
        return m_repairRemainTime;
    }

    //生成修理按钮
    public GameObject CreateBuildingRepairBtn(GameObject parent, Vector3 pos, int buildId)
    {
        GameObject buildingRepairAssetObj = Resources.Load("Buildings/BuildingRepair/BuildingRepairBtn") as GameObject;
        GameObject RepairBtn = (GameObject)GameObject.Instantiate(buildingRepairAssetObj);
        RepairBtn.transform.parent = parent.transform;
        RepairBtn.transform.localPosition = pos;
        RepairBtn.transform.localScale = Vector3.one;
        // The prefab must carry KKBuildingRepairBtnItem. The id set here is what its click later
        // passes to KKRepairBuildingPanel.Create.
        RepairBtn.GetComponent<KKBuildingRepairBtnItem>().m_buildingId = buildId;
        return RepairBtn;
    }

    //创建损毁建筑
    public void CreateBuildingDestroy(KKBuildingBaseItem baseItem, int buildId, GameObject parent, Vector3 effPos, Vector3 repairBtnPos)
    {
        if (baseItem.m_plunderEff == null)
        {
            baseItem.m_plunderEff = CreateBuildingDamageEff(parent, effPos);
        }
        if (baseItem.m_plunderDestroy == null)
        {
            baseItem.m_plunderDestroy = CreateBuildingRepairBtn(parent, repairBtnPos, buildId);
        }
    }
    //更新损毁建筑的状态
    public void UpdateBuildingDestroyState(int buildId)
    {
    }
}
