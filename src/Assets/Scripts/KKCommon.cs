/*
 * Static helpers for building and styling UI GameObjects. Child handling takes a snapshot array of
 * direct children, so DestroyAllChildren can schedule each one for removal. CreateAwardView reads
 * a drop entry by id and creates one icon per listed item. It uses CreateAwardIcon for type 0 and
 * CreateAwardIcon1 for any other type, places each icon by a running index and parents it under a
 * new root object. SetAllSpriteGray and ResetAllSpriteGray walk every UISprite under an object,
 * optionally skipping one by name, to gray out or restore a whole widget.
 */
using System.IO;
using UnityEngine;

using LocalDataProto;

public class KKCommon
{
    /// <summary>
    /// Returns null rather than an empty array when the object has no children, so callers must
    /// check for null. Only direct children are listed, not deeper descendants.
    /// </summary>
    public static GameObject[] GetChildArray(GameObject obj)
    {
        int count = obj.transform.childCount;
        if (count <= 0)
        {
            return null;
        }

        GameObject[] arr = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            arr[i] = obj.transform.GetChild(i).gameObject;

        }
        return arr;
    }
    public static int DestroyAllChildren(GameObject obj)
    {
        // The snapshot is taken first because Destroy only schedules removal at the end of the
        // frame. The return value is how many children were scheduled, or 0 when there were none.
        GameObject[] arr = GetChildArray(obj);
        if (arr == null)
        {
            return 0;
        }

        for (int i = 0; i < arr.Length; i++)
        {
            GameObject.Destroy(arr[i]);
        }

        return arr.Length;
    }
    /// <summary>
    /// 通用奖励道具
    /// </summary>
    public static GameObject CreateAwardIcon(GameObject parent, int itemId, int itemCount, int depth)
    {
        UIAtlas atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas(itemId);
        KKLocalItemInfo item = KKItemDataMgr.SharedInstance().GetLocalItemInfo(itemId);

        //需要将资源加入resouce 可能会附加上iticon的脚本
        GameObject go = Resources.Load("Windows/KKItemIcon") as GameObject;
        // The prefab loaded from Resources is instantiated under parent, so the icon is already
        // attached when CreateAwardView later sets the same parent again.
        GameObject obj = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, parent.transform);
        // The prefab must carry a KKRegnRun component; without one, script is null and the Create
        // call throws.
        KKRegnRun script = obj.transform.GetComponent<KKRegnRun>();
        script.Create(itemId);

        //代表数量的UILabel
        UILabel label = obj.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>();
        label.text = itemCount.ToString();
        label.width = 80; //需要设置size 防止找不到资源文件
        return obj;
    }

    /// <summary>
    /// 通用奖励道具(用于任务窗口)
    /// </summary>
    public static GameObject CreateAwardIcon1(GameObject parent, int itemId, int itemCount, int depth)
    {
        UIAtlas atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas(itemId);
        KKLocalItemInfo item = KKItemDataMgr.SharedInstance().GetLocalItemInfo(itemId);

        // 创建空物体
        GameObject obj = new GameObject();
        obj.name = "taskIconSlot";
        // 添加脚本组件（拖动滚动）
        obj.AddComponent<UIDragScrollView>();
        // 添加脚本组件
        KKTaskItemSlot taskItemSlot = obj.AddComponent<KKTaskItemSlot>();
        // 设置参数
        taskItemSlot.Create(itemId);
        // The box gives the slot a 100 by 40 hit area whose centre sits 30 units right of its
        // origin.
        BoxCollider boxCollider = obj.AddComponent<BoxCollider>();
        boxCollider.size = new Vector3(100, 40, 1);
        boxCollider.center = new Vector3(30, 0, 0);

        // Relies on Create having set up m_taskIconSet and its amount label; a count of 5 is shown
        // as the text "5".
        taskItemSlot.m_taskIconSet.m_amountLabel.text = itemCount.ToString();

        // Only x and y shrink to 80 percent; z stays at 1.
        float iconScale = 0.8f;
        taskItemSlot.m_taskIconSet.transform.localScale = new Vector3(1.0f * iconScale, 1.0f * iconScale, 1.0f);
        return obj;
    }

    /// <summary>
    /// 物品掉落
    /// type 0 toolicon iconwidth 130
    /// type 1 take icon iconwidht 95
    /// </summary>
    public static GameObject CreateAwardView(int dropId, int iconWidth, int type = 0)
    {
        GameObject view = new GameObject();
        view.name = "awardView";
        //创建掉落物品
        KKLocalItemDrop drop = KKItemDataMgr.SharedInstance().GetDropInfo(dropId);

        // A missing drop entry gives a count of 0, so an empty awardView is returned.
        int dropCount = (drop != null) ? drop.m_dropInfoList.Count : 0;

        int realDropCount = dropCount;

        int realIndex = 0;

        for (int i = 0; i < dropCount; i++)
        {
            KKLocalItemDrop.DropInfo dropItem = drop.m_dropInfoList[i];
            GameObject iconView = null;
            if (type == 0)
            {
                iconView = CreateAwardIcon(view, dropItem.m_itemId, dropItem.m_amount, 100 + i);
                if (iconView == null)
                {
                    continue;
                }
                // Centres the row on x = 0: with 3 items and iconWidth 130 the positions are -130,
                // 0 and 130.
                iconView.transform.localPosition = new Vector3((realIndex + 0.5f - realDropCount * 0.5f) * iconWidth, 0, 0);
            }
            else
            {
                iconView = CreateAwardIcon1(view, dropItem.m_itemId, dropItem.m_amount, 100 + i);
                if (iconView == null)
                {
                    continue;
                }
                // Builds a left-aligned row starting half a width from the origin: with iconWidth
                // 95 the items sit at 47.5, 142.5 and 237.5.
                iconView.transform.localPosition = new Vector3((realIndex + 0.5f) * iconWidth, 0, 0);
            }

            if (iconView == null)
            {
                continue;
            }

            // This parenting is what attaches type 1 icons, which are created without a parent.
            // The icon then takes the view's local scale.
            iconView.transform.parent = view.transform;
            iconView.transform.localScale = view.transform.localScale;
            // realIndex advances only for icons that were placed, so positions stay consecutive.
            realIndex++;
        }
        return view;
    }
    
    // 置灰
    public static void SetAllSpriteGray(GameObject gameObject, string exclude = null)
    {
        // GetComponentsInChildren includes the object itself and, by default, only active
        // children.
        UISprite[] spriteList = gameObject.GetComponentsInChildren<UISprite>();
        int spriteCount = (spriteList != null) ? spriteList.Length : 0;
        for (int i = 0; i < spriteCount; i++)
        {
            UISprite sprite = spriteList[i];
            // The exclusion compares the sprite's GameObject name exactly, so passing "RedPoint"
            // keeps that badge in colour.
            if (exclude != null && sprite.name == exclude)
            {
                continue;
            }
            sprite.SetGray();
        }
    }
    // 恢复颜色
    public static void ResetAllSpriteGray(GameObject gameObject, string exclude = null)
    {
        // Mirrors SetAllSpriteGray with the same exclusion rule, but calls ResetOriginAtlas on
        // each sprite instead of SetGray.
        UISprite[] spriteList = gameObject.GetComponentsInChildren<UISprite>();
        int spriteCount = (spriteList != null) ? spriteList.Length : 0;
        for (int i = 0; i < spriteCount; i++)
        {
            UISprite sprite = spriteList[i];
            if (exclude != null && sprite.name == exclude)
            {
                continue;
            }
            sprite.ResetOriginAtlas();
        }
    }
}
