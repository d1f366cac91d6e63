/*
 * Holds a level and an experience amount as two public fields.
 */
using UnityEngine;

public class KKCharacterLvExpInfo1
{
    public int m_lv;
    public int m_exp;

    public KKCharacterLvExpInfo1()
    {
    }
}
