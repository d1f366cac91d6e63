/*
 * Static helpers that set a button's visual state by toggling child objects named state_00 to
 * state_03. The constants give the index meanings used by callers such as KKTaskPanel.
 */
using System;
using LocalDataProto;
using UnityEngine;

/// <summary>
/// 任务按钮
/// </summary>
class KKTaskBtn
{
    // 按钮状态 - 不可跳转
    public const int btnState_nojump = 0;
    // 按钮状态 - 普通正常
    public const int btnState_normat = 1;
    // 按钮状态 - 可领取
    public const int btnState_canGet = 3;
    // 按钮状态 - 已完成
    public const int btnState_ok = 2;
    // 档案面板按钮：未达成 / 可领取
    public const int ACCEPT = btnState_normat;
    /// <summary>
    /// ACCEPT and COMPLETE are the values 1 and 3 under other names.
    /// </summary>
    public const int COMPLETE = btnState_canGet;

    /// <summary>
    /// 按钮状态值
    /// </summary>
    /// <param name="btnObj"></param>
    /// <param name="stateIndex"></param>
    public static void setBtnActive(GameObject btnObj, int stateIndex)
    {
        // 0-nojump
        // 1-normat
        // 2-ok
        // 3-canGet
        for (int i = 0; i <= 3; ++i )
        {
            // Every state child is hidden first, so at most one ends up active; an index with no
            // matching child leaves them all hidden.
            GameObject stateObj = findStateSprite(btnObj, i);
            if (stateObj != null)
            {
                stateObj.SetActive(false);
            }
        }

        GameObject newObj = findStateSprite(btnObj, stateIndex);
        if (newObj != null)
        {
            newObj.SetActive(true);
        }

        // The ok state also disables the button's BoxCollider, which must exist, and grays the
        // Background child when it is present. The other states do not turn the collider back on.
        if (stateIndex == btnState_ok)
        {
            btnObj.transform.GetComponent<BoxCollider>().enabled = false;
            var back = btnObj.transform.Find("Background");
            if(back != null)
            {
                back.GetComponent<UISprite>().SetGray();
            }
            
        }
    }

    public static GameObject findStateSprite(GameObject btnObj, int stateIndex)
    {
        // The index is zero-padded to two digits, so 3 gives "state_03"; only direct children are
        // searched.
        string stateName = String.Format("state_{0:D2}", stateIndex);
        Transform stateTran = btnObj.transform.FindChild(stateName);
        if (stateTran != null)
        {
            return stateTran.gameObject;
        }
        else
        {
            return null;
        }
    }
}
