/*
 * While enabled, moves the object in local space toward m_endPos at m_speed units per second, and
 * jumps back to m_starPos on arrival, looping indefinitely.
 */
using UnityEngine;
using System.Collections;

public class KKLoopFlying : MonoBehaviour {

	public Vector3 m_starPos;
	public Vector3 m_endPos;
	public float m_speed = 20;

	void OnEnable()
	{
		StartCoroutine ("DoFlying");
	}

	IEnumerator DoFlying()
	{
		while(true){
			transform.localPosition = Vector3.MoveTowards(transform.localPosition,m_endPos,Time.deltaTime * m_speed);
			if(transform.localPosition == m_endPos){
				transform.localPosition = m_starPos;
			}
			yield return null;
		}
	}
}
