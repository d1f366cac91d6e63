/*
 * On start, passes its own GameObject to KKParabolaMove.Create to travel from its position to a
 * point 5 units along world x, using the inspector speed, hight and easeType; Update does nothing.
 */
using UnityEngine;

public class KKParabolaMoveTest : MonoBehaviour {

    public float speed = 1.0f;
    public float hight = 2.0f;
    public iTween.EaseType easeType = iTween.EaseType.linear;
    void Start()
    {
        KKParabolaMove.Create(this.gameObject, transform.position, transform.position + new Vector3(5, 0, 0), speed, hight, easeType);
    }
	void Update () {
	
	}


}
