/*
 * Keeps the server's first-recharge event in one lazily created shared instance; SetFirstPay must
 * store it before the recharge window or IsShowFirstBtn reads it.
 */
using UnityEngine;

using protocol;

public class KKFirstRechargeData
{
	// 首冲充值面板数据
	public FristPayEventSC m_firstPaySC = null;

    	#region 单例
	private static KKFirstRechargeData m_self;
	public static KKFirstRechargeData GetInstance()
	{
		if (m_self == null)
		{
			m_self = new KKFirstRechargeData();
		}
		return m_self;
	}
	#endregion

	/// <summary>
	/// 设置管理器
	/// </summary>
	/// <param name="instance">FristPayEventSC数据</param>
	public void SetFirstPay(FristPayEventSC instance)
	{
        m_firstPaySC = instance;
	}

    /// <summary>
    /// 是否显示首充按钮
    /// </summary>
    /// <returns>ture显示，false隐藏</returns>
	public bool IsShowFirstBtn()
    {
        // Returns false only when the first three states are all finished; an earlier unfinished
        // state returns true, as do fewer than three finished states.
        for (int i = 0; i < m_firstPaySC.fristpay.Count; i++)
        {
            if (m_firstPaySC.fristpay[i] == (int)FisrtPayID.KOPT_GETAWARD_FINISH && i == 2)
            {
                return false;
            }
            else if (m_firstPaySC.fristpay[i] != (int)FisrtPayID.KOPT_GETAWARD_FINISH)
            {
                return true;
            }
        }
        return true;
    }
}
