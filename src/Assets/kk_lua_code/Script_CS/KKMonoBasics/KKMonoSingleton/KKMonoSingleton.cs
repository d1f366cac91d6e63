using UnityEngine;

/* A generic monosingleton as discussed here: http://wiki.unity3d.com/index.php/Singleton.
 * The difference with this one is that the singleton does not instantiate itself in
 * an Awake method, but in the Instance getter when accessing the instance. This means
 * that we won't have to deal with MonoBehaviour Awake methods being executed in non-deterministic
 * order.
 */
public abstract class KKMonoSingleton<T> : MonoBehaviour where T : KKMonoSingleton<T>
{
	private static T m_Instance = null;

	public static T Instance
	{
		get
		{
			if(m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof (T)) as T;
				if(m_Instance == null)
				{
					m_Instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
					// Make instance persistent even if we change scenes.
					DontDestroyOnLoad(m_Instance);
				}
			}

			return m_Instance;
		}
	}

	void OnApplicationQuit()
	{
		m_Instance = null;
	}
}
