using UnityEngine;

public class GetRotation : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        Debug.LogError("eularAngles=" + transform.eulerAngles);
        Debug.LogError("localRotation=" +transform.localRotation);
        Debug.LogError("new eularAngles=" + transform.eulerAngles + new Vector3(360f - transform.eulerAngles.x, 180f - transform.eulerAngles.y, 0f));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
