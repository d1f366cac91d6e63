/*
 * Moves a GameObject along an arc. Create attaches this component, and Move gives iTween a
 * three-point path through a raised midpoint, turning the object to face along the path.
 */
using UnityEngine;

public class KKParabolaMove : MonoBehaviour {

    /// 抛物线运动
    /// 子弹A＝From＝srcPos，子弹B＝To＝destPos
    public void Move(Vector3 srcPos, Vector3 destPos, float speed, float hight, iTween.EaseType easeType)
    {
        Vector3[] path = new Vector3[3];
        // A speed of zero or below becomes 1, so the travel time of 1/speed never divides by zero;
        // speed 4 gives a 0.25 s flight.
        float speedTemp = speed <= 0 ? 1 : speed;    

        path[0] = srcPos;
        path[2] = destPos;
        // The midpoint of src (0,0,0) and dest (4,0,0) with hight 2 is (2,2,0).
        path[1] = new Vector3((srcPos.x + destPos.x) / 2, (srcPos.y + destPos.y) / 2 + hight, (srcPos.z + destPos.z) / 2);
        iTween.MoveTo(gameObject, iTween.Hash("path", path, "movetopath", true, "orienttopath", true, "time", 1.0f/speedTemp, "easetype", easeType));

    }

    public static void Create(GameObject go, Vector3 srcPos, Vector3 destPos, float speed, float hight, iTween.EaseType easeType)
    {
        KKParabolaMove kkpm = go.AddComponent<KKParabolaMove>();
        kkpm.Move(srcPos, destPos, speed, hight, easeType);
    }

    public static void Create(GameObject go, Vector3 srcPos, Vector3 destPos, float speed)
    {
        KKParabolaMove kkpm = go.AddComponent<KKParabolaMove>();
        kkpm.Move(srcPos, destPos, speed, 2f, iTween.EaseType.linear);
    }
}
