using UnityEngine;

public class Timed : MonoBehaviour 
{
	public Material m_Mat;

	public float m_fTime = 0;

	public float m_fDestruktionSpeed = 0.1f;

	// Use this for initialization
	void Start ()
	{
		m_Mat = GetComponent<Renderer>().material;
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_fTime += Time.deltaTime * m_fDestruktionSpeed;

		if( m_fTime >= 1.5f )
		{
			m_fTime = 0;
		}

		m_Mat.SetFloat("_Amount", m_fTime);
	}
}
