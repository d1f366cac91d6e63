/*
 * Holds the character exchange state in one shared, lazily created instance. It keeps the server's
 * exchangeInfo, which carries a remaining shining count and three typed static-exchange items. It
 * also keeps two config lists, one for exchange costs and one for static exchanges. Callers store,
 * patch or clear the server info, look up the item for a reset type, and filter target ids by
 * change type. The methods that read or write m_exchangeInfo need SetExchangeInfo to have been
 * called first.
 */
using UnityEngine;
using protocol;
using System.Collections.Generic;
using LocalDataProto;

/// <summary>
/// 保存静态兑换的数据
/// </summary>
public class KKCharacterExchangeData
{
    /// <summary>
    /// The values match the type field of staticExchangeItem, so GetResetCardInfo can compare them
    /// to it after an int cast.
    /// </summary>
    public enum ResetType
    {
        E_FLICKER_RESET = 1,
        E_MIDDLE_RESET = 2,
        E_HIGH_RESET = 3,
    }

    private static KKCharacterExchangeData m_self;

    //动态数据部分
    public exchangeInfo m_exchangeInfo;                              // 精灵交换主要信息保存
    public ResetType m_resetType;                                    // 重置类型

    //静态数据部分
    public List<KKLocalPmStaticExchangeConfig> m_exchangeCostDataList = new List<KKLocalPmStaticExchangeConfig>();        // 静态兑奖花费配置数据
    public List<KKLocalPmStaticExchange> m_staticExchangeDataList = new List<KKLocalPmStaticExchange>();                // 静态兑换配置数据

    /// <summary>
    /// The instance is created on the first call, and later calls return that same object, so every
    /// caller sees the same data.
    /// </summary>
    public static KKCharacterExchangeData GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKCharacterExchangeData();
        }

        return m_self;
    }

    // 储存精灵交换信息
    public void SetExchangeInfo(exchangeInfo instance)
    {
        m_exchangeInfo = instance;
    }

    public void ClearExchangeInfo()
    {
        m_exchangeInfo = null;
    }

    /// <summary>
    /// 改变闪光次数
    /// </summary>
    /// <param name="times"></param>
    public void ChangeShiningLeftTimes(int times)
    {
        m_exchangeInfo.shiningLeftTimes = times;
    }

    /// <summary>
    /// 改变静态交换
    /// </summary>
    /// <param name="item"></param>
    public void ChangeStaticExchangeItem(staticExchangeItem item)
    {
        // The item's type picks the slot: 1 goes to cardType1Items, 2 goes to cardType2Items, and
        // any other value, such as 0 or 4, goes to cardType3Items.
        if (item.type == 1)
        {
            m_exchangeInfo.cardType1Items = item;
        }
        else if (item.type == 2)
        {
            m_exchangeInfo.cardType2Items = item;
        }
        else
        {
            m_exchangeInfo.cardType3Items = item;
        }
    }

    /// <summary>
    /// 得到相应的重置数据
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public staticExchangeItem GetResetCardInfo(ResetType type)
    {
        // Each case returns its slot only if the stored type matches the requested one. A mismatch
        // falls through to null.
        switch (type)
        {
            case ResetType.E_FLICKER_RESET:
                {
                    if (m_exchangeInfo.cardType1Items.type == (int)ResetType.E_FLICKER_RESET)
                    {
                        return m_exchangeInfo.cardType1Items;
                    }
                }
                break;

            case ResetType.E_MIDDLE_RESET:
                {
                    if (m_exchangeInfo.cardType2Items.type == (int)ResetType.E_MIDDLE_RESET)
                    {
                         return  m_exchangeInfo.cardType2Items;
                    }
                }
                break;

            case ResetType.E_HIGH_RESET:
                {
                    if (m_exchangeInfo.cardType3Items.type == (int)ResetType.E_HIGH_RESET)
                    {
                        return m_exchangeInfo.cardType3Items;
                    }
                }
                break;
        }

        return null;
    }

    public List<int> GetTargetIdList(int type)
    {
        List<int> tempList = new List<int>();

        // The result keeps config order. For example, rows with change types 1, 2, 1 and a
        // requested type of 1 yield the first and third target ids. If nothing matches, the result
        // is an empty list.
        for (int i = 0; i < m_staticExchangeDataList.Count; ++i)
        {
            if (m_staticExchangeDataList[i].m_changeType == type)
            {
                tempList.Add(m_staticExchangeDataList[i].m_targetPetId);
            }
        }

        return tempList;
    }

    public void ClearExchangeData()
    {
        // Only the config lists are cleared here; m_exchangeInfo is left unchanged.
        m_exchangeCostDataList.Clear();
        m_staticExchangeDataList.Clear();
    }
}
