/*
 * Creates a bullet object from a prefab in Resources and places it under the target's parent at
 * the start position. It sets the bullet's speed from the distance to the target, resizes its box
 * collider, and attaches an optional effect object. It also looks up a per-model firing offset
 * from a position list.
 */
using UnityEngine;
using System;
using LocalDataProto;
using System.Collections.Generic;

public class KKBulletManager : MonoBehaviour
{
    public static GameObject CreateBullet(GameObject bulletEff, Vector3 startPos, KKBullet.Info bulletInfo)
    {
        GameObject bulletObject = Instantiate(Resources.Load("Bullets/NoneSolidBullet")) as GameObject;
        // Parenting to the target's parent puts startPos and the target in the same local space;
        // m_targetEntity must be set.
        bulletObject.transform.parent = bulletInfo.m_targetEntity.transform.parent;
        bulletObject.transform.localPosition = startPos;
        KKBullet bullet = bulletObject.GetComponent<KKBullet>();


        float distance = Mathf.Abs(Vector3.Distance(startPos, bulletInfo.m_targetPos));
        if (distance > 0)
        {
            // Speed grows with distance, for example 3 units gives 9.99. At zero distance the
            // speed in bulletInfo is left as it was.
            bulletInfo.m_speed = distance * 3.33f;
        }
        bullet.SetInfo(bulletInfo);

        BoxCollider collider = bulletObject.GetComponent<BoxCollider>();

        if (string.IsNullOrEmpty(bulletInfo.m_colliderSize) == false)
        {
            Vector3 pos = KKUtils.ParseVector3(bulletInfo.m_colliderSize);
            if (pos == Vector3.zero)
            {
                // A size string that parses to zero falls back to a unit cube, so the collider is
                // never zero-sized.
                pos = Vector3.one;
            }
            collider.size = pos;
        }

        if (bulletEff != null)
        {
            bulletEff.transform.parent = bulletObject.transform;
            bulletEff.transform.localPosition = Vector3.zero;
            bulletEff.SetActive(true);
            if (bulletInfo.m_isLookAtTarget == true)
            {
                Vector3 direction = (bulletInfo.m_targetPos - startPos);
                Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, direction);
                bulletObject.transform.rotation = rotation;
                // Keeps only the negated local z angle, dropping the x and y tilt that
                // FromToRotation produced.
                bulletObject.transform.localEulerAngles = new Vector3(0, 0, -bulletObject.transform.localEulerAngles.z);
            }
        }

        return bulletObject;
    }

    /// <summary>
    /// 获取子弹发射点偏移
    /// </summary>
    /// <param name="modelName">
    /// 模型名
    /// </param>
    /// <param name="list">
    /// 特效位置列表
    /// </param>
    public static Vector3 GetBulletOffset(string modelName, List<KKCharacterEffectPositionInfo> list)
    {
        // The first entry whose name matches wins; later duplicates are ignored.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_characterName.Equals(modelName))
            {
                return KKUtils.PbVector3ToVector3(list[i].m_position);
            }
        }
        // A model with no entry fires from the origin, with no offset.
        return Vector3.zero;
    }
}//class end
