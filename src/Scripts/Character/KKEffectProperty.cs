/*
 * Static helpers show or hide the GameObjects held by a list of effect entries, and one helper
 * instantiates a UI effect under a parent. Each entry carries a direction, a skill id, a
 * pre-action flag and a name, and the helpers filter on some of these before calling SetActive.
 * Most filters accept an entry if its direction equals the requested one or is E_COMMON. The Left
 * and Right overloads only fix the direction and forward to the general methods.
 */
using System;
using UnityEngine;
using LocalDataProto;
using System.Collections.Generic;

public class KKEffectInfo : KKCharacterProfEffectInfo
{
}

public class KKEffectProperty
{
	public const string CST_UI_EFFECT_DIR = "Effects/UI/";

	public enum DirectionType
	{
		E_COMMON = 0,
		E_LEFT,
		E_RIGHT
	}
	
	public DirectionType m_direction;
	public GameObject m_instance;
	public string m_effectName;
	/// <summary>
	/// Splits entries into two groups; ActiveEffList turns on one group and forces the other off.
	/// </summary>
	public bool m_isPreActions; 
	public int m_belongSkillId;


	public static void ActiveEffList (List<KKEffectProperty> effList, bool active)
	{
		// Skill id 0 here means only entries whose m_belongSkillId is 0 are touched.
		ActiveEffList (effList, active, DirectionType.E_COMMON, 0, false);
	}

	public static void ActiveEffList (List<KKEffectProperty> effList, bool active, DirectionType direction, int skillId, bool preEffect = false)
	{
		for (int i = 0; i < effList.Count; i++) 
		{
			// Asking for E_LEFT matches E_LEFT and E_COMMON entries, but asking for E_COMMON
			// matches only E_COMMON entries.
			if (effList [i].m_direction == direction || effList [i].m_direction == DirectionType.E_COMMON) 
			{
				if (skillId == effList [i].m_belongSkillId) {
					// The group not selected is always switched off whatever active is: with
					// preEffect false and active true, normal entries turn on and pre-action
					// entries turn off.
					if (preEffect) 
					{
						if (effList [i].m_isPreActions == true) 
						{
							effList [i].m_instance.SetActive (active);
						} else 
						{
							effList [i].m_instance.SetActive (false);
						}
					} else 
					{
						if (effList [i].m_isPreActions == true) 
						{
							effList [i].m_instance.SetActive (false);
						} else 
						{
							effList [i].m_instance.SetActive (active);
						}
					} 
				}
			}
		}
	}

	public static void ActiveEffListByName (List<KKEffectProperty> effList, string name, Boolean active, DirectionType direction)
	{
		for (int i = 0; i < effList.Count; i++) 
		{
			if (effList [i].m_direction == direction || effList [i].m_direction == DirectionType.E_COMMON) 
			{
				// Substring match, so every entry whose name contains name is toggled, not just an
				// exact one; an empty name matches all entries.
				if (effList [i].m_effectName.Contains (name)) 
				{
					effList [i].m_instance.SetActive (active);
				}
			}
		}
	}

	public static void ActiveEffListLeft (List<KKEffectProperty> effList, bool active)
	{
		ActiveEffList (effList, active, DirectionType.E_LEFT, 0, false);
	}

	public static void ActiveEffListLeft (List<KKEffectProperty> effList, bool active, int skillId, bool preEffect = false)
	{
		ActiveEffList (effList, active, DirectionType.E_LEFT, skillId, preEffect);
	}

	public static void ActiveEffListRight (List<KKEffectProperty> effList, bool active)
	{
		ActiveEffList (effList, active, DirectionType.E_RIGHT, 0, false);
	}

	public static void ActiveEffListRight (List<KKEffectProperty> effList, bool active, int skillId, bool preEffect= false)
	{
		ActiveEffList (effList, active, DirectionType.E_RIGHT, skillId, preEffect);
	}

	public static void UnactiveEffList (List<KKEffectProperty> effList)
	{
		for (int i = 0; i < effList.Count; i++) 
		{
			effList [i].m_instance.SetActive (false);
		}
	}

	/// <summary>
	/// Ignores direction and pre-action flag; every entry of this skill is hidden.
	/// </summary>
	public static void UnactiveEffList (List<KKEffectProperty> effList, int skillId)
	{
		for (int i = 0; i < effList.Count; i++) 
		{
			if (skillId == effList [i].m_belongSkillId) {
				effList [i].m_instance.SetActive (false);
			}
		}
	}

	public static void ActiveEffListLeftByName (List<KKEffectProperty> effList, string name, bool active)
	{
		ActiveEffListByName (effList, name, active, DirectionType.E_LEFT);
	}

	public static void ActiveEffListRightByName (List<KKEffectProperty> effList, string name, bool active)
	{
		ActiveEffListByName (effList, name, active, DirectionType.E_RIGHT);
	}

	/// <summary>
	/// Ignores skill id, and entries that are not pre-actions are left as they are.
	/// </summary>
	public static void ActivePreEffList (List<KKEffectProperty> effList, bool active, DirectionType direction)
	{
		for (int i = 0; i < effList.Count; i++) 
		{
			if (effList [i].m_direction == direction || effList [i].m_direction == DirectionType.E_COMMON) 
			{
				if (effList [i].m_isPreActions == true) 
				{
					effList [i].m_instance.SetActive (active);
				}
			}
		}
	}

	public static void ActivePreEffListLeft (List<KKEffectProperty> effList, bool active)
	{
		ActivePreEffList (effList, active, DirectionType.E_LEFT);
	}

	public static void ActivePreEffListRight (List<KKEffectProperty> effList, bool active)
	{
		ActivePreEffList (effList, active, DirectionType.E_RIGHT);
	}

	/// <summary>
	/// Returns the transform of the first matching entry in list order, or null when none matches.
	/// </summary>
	public static Transform GetEffTransByName (List<KKEffectProperty> effList, String name, DirectionType direction)
	{
		for (int i = 0; i < effList.Count; i++) 
		{
			if (effList [i].m_direction == direction || effList [i].m_direction == DirectionType.E_COMMON) 
			{
				if (effList [i].m_effectName.Contains (name)) 
				{
					return effList [i].m_instance.transform;
				}
			}
		}
		return null;
	}

	public static Transform GetLeftEffTransByName (List<KKEffectProperty> effList, String name)
	{
		return GetEffTransByName (effList, name, DirectionType.E_LEFT);
	}

	public static Transform GetRightEffTransByName (List<KKEffectProperty> effList, String name)
	{
		return GetEffTransByName (effList, name, DirectionType.E_RIGHT);
	}
	
	public static GameObject CreateUiEffect(Transform parent, string effPath)
	{
		GameObject go = GameObject.Instantiate(Resources.Load(effPath)) as GameObject;
		// Setting parent keeps the world position, so local position and scale are reset
		// afterwards to place the effect at the parent's origin at unit scale.
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}
}
