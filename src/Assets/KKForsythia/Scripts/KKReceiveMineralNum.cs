/*
 * Copies the shared mineral count into a field every frame.
 */
using UnityEngine;

public class KKReceiveMineralNum : MonoBehaviour
{
	[HideInInspector]
	public int m_meralNum;

	void Start () 
	{
	}

	void Update()
	{
		m_meralNum = KKMineralData.ShareInstance().GetMineralNum();
	}
}
