using UnityEngine;

public class FlipEffect : MonoBehaviour
{
    void Start()
    {
        transform.eulerAngles = new Vector3(360f - transform.eulerAngles.x, 180f - transform.eulerAngles.y, transform.eulerAngles.z);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
