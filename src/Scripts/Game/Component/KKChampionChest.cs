/*
 * Caches this object's Animation component in Start and plays a fixed chest animation clip through
 * KKGameEntityUtils on request, doing nothing if the object has none.
 */
using UnityEngine;

/// <summary>
/// KK championship chest.
/// </summary>
public class KKChampionChest : MonoBehaviour
{
    Animation chestAnimation;

    int m_index;

    void Start()
    {
        chestAnimation = GetComponent<Animation>();
    }

    public int Index
    {
        get { return m_index; }
        set { m_index = value; }
    }

    public void PlayChestAnimation()
    {
        if (chestAnimation != null)
        {
            KKGameEntityUtils.PlayAnimation(chestAnimation, "xiangzi@Anima03", 1.5f, false);
        }
    }
}
