/*
 * Fills and shows a panel describing a scene area and lets the player transmit there. Awake
 * registers the instance, wires the button and starts hidden; Show loads the area info, stores its
 * id and places the panel beside an anchor; the click handler then uses that stored id.
 */
using LocalDataProto;
using UnityEngine;

/**
 * 场景传送自动消失面板
 */ 
public class KKTransmitTips : MonoBehaviour {

	public static KKTransmitTips Instance {
		get;
		private set;
	}
    public UISprite areaIcon;
    public UILabel areaName;
    public UILabel areaDes;
    public GameObject transmitBtn;

    private int m_CurrentAreaId = 0;

	void Awake() {
		Instance = this;
        UIEventListener.Get(transmitBtn).onClick = BtnOnClickHandler;  
        gameObject.SetActive(false);
	}


    private void BtnOnClickHandler(GameObject go)
    {
        // Clicking before any successful Show uses area id 0; the current scene is refused with a
        // popup.
        if (m_CurrentAreaId == KKSceneDataMgr.SharedInstance().currentSceneId)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("UNABLE_TRANSMIT_TIPS"));
            return;
        }
        KKSceneDataMgr.npcId = 0;
        //传送
        KKSceneDataMgr.TransmitToTargetForSceneId(m_CurrentAreaId, 0);
    }

	public void Show(int areaId, Transform pos) {
        KKLocalPMAreaInfo areaInfo = KKSceneDataMgr.SharedInstance().GetAreaInfo(areaId);
        if (areaInfo == null) return;
        areaIcon.spriteName = areaInfo.m_areaIcon;
        areaName.text = areaInfo.m_areaName;
        areaDes.text = areaInfo.m_areaDescription;
        m_CurrentAreaId = areaId;

		int offsetX = 0;
		int offsetY = 0;
		
		// An anchor right of world x zero places the panel 230 to its left, a left one 280 to its
		// right, and zero directly on it.
		if( pos.transform.position.x > 0) {
			offsetX = -230;
		} else if(pos.transform.position.x < 0) {
			offsetX = 280;
		}
		
		//表现层处理
		transform.localPosition = new Vector3(pos.transform.localPosition.x + offsetX, pos.transform.localPosition.y + offsetY, pos.transform.localPosition.z);
		
		gameObject.SetActive(true);
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
}
