/*
 * A list entry that shows an NPC's portrait, name, function icons and an open-or-locked
 * description, and sends the player toward that NPC when its Go button is clicked.
 */
using UnityEngine;
using LocalDataProto;

public class KKNpcNavigationItem : MonoBehaviour
{
    public UISprite headIcon;   //头像
    public UISprite funcIcon;   //功能图标
    public UISprite funcNameIcon;   //功能名称图片
    public UILabel npcName;     //npc名字
    public UILabel npcDes;      //描叙

    public GameObject m_GoBtn;  //前往按纽

    public KKLocalNpc npc;

    /// <summary>
    /// Instantiates the item prefab from Resources under parent and fills it at once; returns null
    /// if no object was created.
    /// </summary>
    public static KKNpcNavigationItem Create(GameObject parent, KKLocalNpc npc)
    {
        GameObject obj = NGUITools.AddChild(parent, Resources.Load("PvePrepareWindow/NpcNavigationItem") as GameObject);
        if (obj == null) return null;
        KKNpcNavigationItem item = obj.GetComponent<KKNpcNavigationItem>();
        item.Show(npc);
        return item;
    }

	void Start () {

        UIEventListener.Get(m_GoBtn).onClick = OnClickGo;

	}

    public void Show(KKLocalNpc _npc)
    {
        npc = _npc;
        headIcon.spriteName = npc.m_NpcResName;
        npcName.text = _npc.m_name;

        // Picks the description by whether GetActivityOpenLv reports this function type as open.
        bool isOpen = KKSingleton<KKUIDataMgr>.Instance.GetActivityOpenLv(_npc.m_funcType);
        //功能是否开启
        if (isOpen)
        {
            npcDes.text = "Npc功能详细介绍";
        }
        else
        {
            npcDes.text = "等级未达到参与活动要求";  //等级未达到，功能未开启
        }
        KKSceneDataMgr.SetNpcFuncSprite(funcNameIcon, funcIcon, (OpenUIStyle)_npc.m_funcType);

    }

    private void OnClickGo(GameObject go)
    {
        if (npc == null) return;
        // Starts seeking the NPC by id, then closes the map window if one is open.
        KKSceneDataMgr.SeekNpc(npc.m_id);
        
        if (KKMapWindow.Instance != null)
        {
            KKMapWindow.Instance.CloseWindow();
        }
    }
}
