/*
 * Destroys this component's whole GameObject lifetime seconds after Start runs.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public float lifetime;
    // Use this for initialization
    void Start()
    {
        Invoke("DestroyMe", lifetime);
    }

    void DestroyMe()
    {
        Destroy(this.gameObject);
    }
}
