/*
 * Lists every item the player holds of type EQUIPMENT_FORGING as a clone of the BeastItem template
 * in a grid. The list is rebuilt from scratch each time the object is enabled. When the player
 * holds no such item, the empty-contract panel shows instead. The close button removes the
 * "KKBeastDetect" UI, and the other button opens "KKBeastCompound".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using protocol;
using LocalDataProto;

public class BeastFind : MonoBehaviour
{
    public GameObject NullContractPanel;
    public BeastItem BeastItemModel;
    public UIGrid BeastGrid;
    public GameObject GoCompoundBtn;
    public GameObject CloseBtn;

    void Start()
    {
        UIEventListener.Get(GoCompoundBtn).onClick = GoCompoundClick;
        UIEventListener.Get(CloseBtn).onClick = CloseBtnClick;
    }

    void OnEnable()
    {
        Init();
    }

    void CloseBtnClick(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.DelUI("KKBeastDetect");
    }

    void GoCompoundClick(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKBeastCompound");
    }

    void Reset()
    {
        NullContractPanel.SetActive(false);
        // Old rows are destroyed first, so a rebuild on each enable does not duplicate entries.
        NGUITools.DestroyChildren(BeastGrid.transform);
    }

    public void Init()
    {
        Reset();
        List<ItemMsg> list = KKItemDataMgr.GetItemMsgByType((int)ItemType.EQUIPMENT_FORGING);
        if (list.Count <= 0)
        {
            NullContractPanel.SetActive(true);
            return;
        }
        for (int i = 0; i < list.Count; ++i)
        {
            GameObject obj = NGUITools.AddChild(BeastGrid.gameObject, BeastItemModel.gameObject);
            // The clone is activated explicitly, so it shows whatever the template's own active
            // state is.
            obj.SetActive(true);

            // Row names follow list order, for example BeastItem0, BeastItem1.
            obj.name = "BeastItem" + i;
            BeastItem item = obj.GetComponent<BeastItem>();
            item.Init(list[i]);
        }
        // The grid lays out the newly added children on its next update.
        BeastGrid.repositionNow = true;
    }
}
