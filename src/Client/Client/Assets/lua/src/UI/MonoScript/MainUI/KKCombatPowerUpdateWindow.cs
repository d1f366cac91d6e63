/*
 * Pops up a counter that rolls the displayed combat power from an old value to a new one, shows
 * the signed difference, then fades the panel out and destroys it. Create ignores unchanged
 * values, loads the prefab when no instance exists, and otherwise reuses the live one in m_self.
 * Show resets alpha and stops any running count or fade, so a new change restarts the sequence.
 * The count coroutines and DoHideAnim share m_oldValue, m_newValue and m_currValue, and each count
 * starts the fade once it reaches the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protocol;


/// <summary>
/// 战力变化，消息窗口。
/// </summary>
public class KKCombatPowerUpdateWindow : MonoBehaviour {

    public UILabel m_currPowerLabel;

    public UILabel m_addPowerLabel;

    public UILabel m_subPowerLabel;

    public UIPanel m_uiPanel;


    private static KKCombatPowerUpdateWindow m_self;
    private int m_oldValue;
    private int m_newValue;
    private int m_currValue;
    //---------------------------------------------------------------------
    void Awake()
    {
        m_self = this;
    }
    //---------------------------------------------------------------------
    void OnDestroy()
    {
        m_self = null;
    }
    //---------------------------------------------------------------------

    public static void Create(int oldVal, int newVal)
    {
        if (oldVal == newVal)
        {
            return;
        }
        if (m_self == null)
        {
            GameObject go = Instantiate(Resources.Load("CommonWindows/CombatPowerUpdateWindow_UI Root")) as GameObject;
            go.transform.position = new Vector3(444f, 444f, 444f);
        }
        // Assumes the prefab's Awake has set m_self during Instantiate.
        m_self.Show(oldVal, newVal);
    }
    //--------------------------------------------------------------------- 
    private void Show(int oldVal, int newVal)
    {
        m_oldValue = oldVal;
        m_newValue = newVal;
        m_uiPanel.alpha = 1f;
        StopCoroutine("DoHideAnim");
        StopCoroutine("DoAddCounterAnim");
        StopCoroutine("DoSubCounterAnim");

        m_addPowerLabel.gameObject.SetActive(false);
        m_subPowerLabel.gameObject.SetActive(false);
        // A rise runs the add counter and shows "+diff"; a drop runs the sub counter and shows
        // "-diff".
        if (oldVal < newVal)
        {
            StartCoroutine("DoAddCounterAnim");
        }
        else
        {
            StartCoroutine("DoSubCounterAnim");
        }
    }
    //---------------------------------------------------------------------
    private IEnumerator DoAddCounterAnim()
    {
        m_currValue = m_oldValue;
        int sub = m_newValue - m_oldValue;
        // The step per frame grows with the gap. For example, a gap of 100 gives speed 1 + 100 /
        // 30 = 4 and reaches the target in 25 frames. Gaps of up to 30 step by 1.
        int speed = 1;
        if (sub > 30)
        {
            speed = 1 + sub / 30;
        }
        m_addPowerLabel.gameObject.SetActive(true);
        m_addPowerLabel.text = string.Format("+{0}", sub);
        m_currPowerLabel.text = m_currValue.ToString();
        do
        {
            yield return null;

            m_currValue += speed;
            // Clamps the last step so the label ends exactly on m_newValue.
            if (m_currValue > m_newValue)
            {
                m_currValue = m_newValue;
            }
            m_currPowerLabel.text = m_currValue.ToString();

        } while (m_currValue < m_newValue);

        StartCoroutine("DoHideAnim");

    }
    //---------------------------------------------------------------------
    private IEnumerator DoSubCounterAnim()
    {
        m_currValue = m_oldValue;
        // Abs gives the positive size of the drop, which is used for both the step and the "-"
        // label.
        int sub = Mathf.Abs(m_newValue - m_oldValue);
        int speed = 1;
        if (sub > 30)
        {
            speed = 1 + sub / 30;
        }
        m_subPowerLabel.gameObject.SetActive(true);
        m_subPowerLabel.text = string.Format("-{0}", sub);
        m_currPowerLabel.text = m_currValue.ToString();
        do
        {
            yield return null;
            m_currValue -= speed;
            if (m_currValue < m_newValue)
            {
                m_currValue = m_newValue;
            }
            m_currPowerLabel.text = m_currValue.ToString();

        } while (m_currValue > m_newValue);

        StartCoroutine("DoHideAnim");

    }
    //---------------------------------------------------------------------
    //渐隐 并且消失 动作
    //---------------------------------------------------------------------
    private IEnumerator DoHideAnim()
    {
        // After a 0.5 s pause, alpha falls by each frame's delta time, so a fully opaque panel
        // fades in about one second before the object is destroyed.
        yield return new WaitForSeconds(0.5f);
        do
        {
            m_uiPanel.alpha -= Time.deltaTime;
            yield return null;
        } while (m_uiPanel.alpha > 0f);

        Destroy(gameObject);
    }
    //---------------------------------------------------------------------
}
