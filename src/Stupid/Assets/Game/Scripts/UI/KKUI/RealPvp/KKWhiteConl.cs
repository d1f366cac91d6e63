/*
 * Holds two GameObject references that Unity serializes and shows in the inspector.
 */
using UnityEngine;

public class KKWhiteConl : MonoBehaviour {

    public GameObject m_whitePoint;
    public GameObject m_grayPoint;

    void Start()
    {

    }

    void Update()
    {

    }
}
