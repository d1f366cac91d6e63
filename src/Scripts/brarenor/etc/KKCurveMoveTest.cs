/*
 * On Start, launches five copies of an effect prefab from this object's position along curved
 * iTween paths. Four go to targets 1.94 to either side on x and 3 forward or back on z, and one
 * goes back to the start position. TestMove picks one of four point sets by the sign of the
 * target's x and z offsets, then appends the target itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKCurveMoveTest : MonoBehaviour {

	private List<Vector3> m_path = new List<Vector3>(); 

	void Start () {
		TestMove(new Vector3(transform.position.x + 1.94f, transform.position.y, transform.position.z + 3));
		TestMove(new Vector3(transform.position.x + 1.94f, transform.position.y, transform.position.z - 3));
		TestMove(new Vector3(transform.position.x - 1.94f, transform.position.y, transform.position.z + 3));
		TestMove(new Vector3(transform.position.x - 1.94f, transform.position.y, transform.position.z - 3));
		TestMove(transform.position);
	}

	/// <summary>
	/// A target with an equal x or z falls into the else branches, so the fifth call, aimed at the
	/// object's own position, uses the last point set.
	/// </summary>
	private void TestMove(Vector3 targetPos)
	{
		GameObject obj = Instantiate(Resources.Load("Effects/Heroes/SH_Eff_Bard_Male/SH_Eff_Bard_Male_SpecialSkill_02")) as GameObject;
		obj.transform.position = transform.position;
		obj.transform.localScale = Vector2.one;

		List<Vector3> path = new List<Vector3>();
		if(targetPos.x > transform.position.x)
		{
			if(targetPos.z > transform.position.z)
			{

				// The first point's x is half the x offset and its y is 1.5, used as absolute
				// values, e.g. 0.97 for a target 1.94 away. Its z sits 3 on the side opposite the
				// target.
				path.Add(new Vector3((targetPos.x - transform.position.x) * 0.5f, 1.5f, transform.position.z - 3));
				// The next points swing 3 past the target on x and rise to 6 above the start over
				// the target. The path then drops to 3.5 on the start's side before landing.
				path.Add(new Vector3(targetPos.x + 3,transform.position.y + 2.5f,transform.position.z));
				path.Add(new Vector3(targetPos.x + 1.5f,transform.position.y + 4,targetPos.z - 1f));
				path.Add(new Vector3(targetPos.x,transform.position.y + 6,targetPos.z));
				path.Add(new Vector3(targetPos.x - 1.5f,transform.position.y + 3.5f,targetPos.z));
			}
			else
			{
				path.Add(new Vector3((targetPos.x - transform.position.x) * 0.5f, 1.5f, transform.position.z + 3));
				path.Add(new Vector3(targetPos.x + 3,transform.position.y + 2.5f,transform.position.z));
				path.Add(new Vector3(targetPos.x + 1.5f,transform.position.y + 4,targetPos.z + 1f));
				path.Add(new Vector3(targetPos.x,transform.position.y + 6,targetPos.z));
				path.Add(new Vector3(targetPos.x - 1.5f,transform.position.y + 3.5f,targetPos.z));
			}
		}
		else
		{
			if(targetPos.z > transform.position.z)
			{
				path.Add(new Vector3(-(targetPos.x - transform.position.x) * 0.5f, 1.5f, transform.position.z - 3));
				path.Add(new Vector3(targetPos.x - 3,transform.position.y + 2.5f,transform.position.z));
				path.Add(new Vector3(targetPos.x - 1.5f,transform.position.y + 4,targetPos.z - 1f));
				path.Add(new Vector3(targetPos.x,transform.position.y + 6,targetPos.z));
				path.Add(new Vector3(targetPos.x + 1.5f,transform.position.y + 3.5f,targetPos.z));
			}
			else
			{
				path.Add(new Vector3(-(targetPos.x - transform.position.x) * 0.5f, 1.5f, transform.position.z + 3));
				path.Add(new Vector3(targetPos.x - 3,transform.position.y + 2.5f,transform.position.z));
				path.Add(new Vector3(targetPos.x - 1.5f,transform.position.y + 4,targetPos.z + 1f));
				path.Add(new Vector3(targetPos.x,transform.position.y + 6,targetPos.z));
				path.Add(new Vector3(targetPos.x + 1.5f,transform.position.y + 3.5f,targetPos.z));
			}
		}
		
		path.Add(targetPos);

		// iTween passes through every point in order, over 1.5 seconds with linear easing.
		iTween.MoveTo(obj, iTween.Hash("path", path.ToArray(), "time", 1.5f, "easetype", iTween.EaseType.linear));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
