/// <summary>
/// Runs the battle loss screen: Start wires the buttons to the battle UI controller found on the
/// root transform and shows the button set for the current instance type. The back-to-map and
/// back-only buttons both lead to the same map return.
/// </summary>
public class KKBattleLostPanel : UnityEngine.MonoBehaviour {

    public UnityEngine.GameObject m_backToCityBtn;
    public UnityEngine.GameObject m_backToMapBtn;
    public UnityEngine.GameObject m_backOnlyBtn;
    public UnityEngine.GameObject m_normalInstanceBtns;
    public UnityEngine.GameObject m_otherInstanceBtn;
    private KKBattleUICtrl m_battleUICtrl;

    public KKBattleLostPanel() {
    }

    private void Start() {
        UIEventListener.Get(m_backToCityBtn).onClick = new UIEventListener.VoidDelegate(BackToCity);
        UIEventListener.Get(m_backToMapBtn).onClick = new UIEventListener.VoidDelegate(BackToMap);
        UIEventListener.Get(m_backOnlyBtn).onClick = new UIEventListener.VoidDelegate(BackToMap);
        // Both click handlers call this controller, so the root object needs a KKBattleUICtrl.
        m_battleUICtrl = base.transform.root.GetComponent<KKBattleUICtrl>();
        // Normal instances show the button group, the listed other types show the single button,
        // and any other type enables neither.
        switch (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type) {
        case KKInstanceType.E_TYPE_NORMAL:
            m_normalInstanceBtns.SetActive(true);
            break;
        case KKInstanceType.E_TYPE_DRAGON_CORRIDOR:
        case KKInstanceType.E_PVP:
        case KKInstanceType.E_PLUNDER:
        case KKInstanceType.E_PLUNDER_FIGHT_BACK:
        case KKInstanceType.E_STAR_PALACE:
            m_otherInstanceBtn.SetActive(true);
            break;
        }
    }

    private void BackToCity(UnityEngine.GameObject go) {
        m_battleUICtrl.BackToCity();
    }

    private void BackToMap(UnityEngine.GameObject go) {
        m_battleUICtrl.BackToMap();
    }
}
