/*
 * Keeps the attached game object alive across scene loads by flagging it in Awake.
 */
using UnityEngine;

public class KKDontDestroyOnLoad : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
