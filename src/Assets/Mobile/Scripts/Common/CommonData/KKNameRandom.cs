/*
 * Builds a random name by joining the first column of one CSV row with the second column of a
 * different row. SharedInstance creates the single instance and loads the rows once, on first
 * access. GetRandName then samples pairs of rows until one passes its checks.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class KKNameRandom
{
    private static KKNameRandom m_self;
    private List<string[]> m_randNameList = new List<string[]>();

    public KKNameRandom()
    {
    }

    public static KKNameRandom SharedInstance()
    {
        if (m_self == null)
        {
            m_self = new KKNameRandom();
            m_self.LoadData();
        }
        return m_self;
    }

    private void LoadData()
    {
        KKFileUtils.ReadCSVFile(m_randNameList, "/Xml/RandomName/random_name.csv");
    }

    public string GetRandName(string oldName)
    {
        int nCnt = 0;
        // Makes at most 1000 attempts and returns null if none qualifies. With a single row both
        // indices are always 0, so every attempt is skipped and the result is null.
        for (; nCnt < 1000; ++nCnt)
        {
            var nIndex01 = UnityEngine.Random.Range(0, m_randNameList.Count);
            var nIndex02 = UnityEngine.Random.Range(0, m_randNameList.Count);
            if (nIndex01 == nIndex02)
            {
                continue;
            }
            var szName = string.Format("{0}{1}", m_randNameList[nIndex01][0], m_randNameList[nIndex02][1]);

            // The checks that the name differs from oldName and has at most 6 characters apply
            // only when oldName is non-empty. Otherwise the first pair of distinct rows is
            // returned, whatever its length.
            if (!string.IsNullOrEmpty(oldName))
            {
                if (!szName.Equals(oldName) && szName.Length <= 6)
                {
                    return szName;
                }
            }
            else
            {
                return szName;
            }
        }
        return null;
    }
}
