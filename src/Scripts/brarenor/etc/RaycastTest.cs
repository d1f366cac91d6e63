/*
 * On each left click, casts a ray from the main camera through the cursor and draws it to the hit
 * point. It logs the hit object's name and destroys that object, logging an extra line for tag
 * "boot".
 */
using UnityEngine;

public class RaycastTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			RaycastHit hit;

			if(Physics.Raycast(ray, out hit))
			{
				Debug.DrawLine(ray.origin,hit.point);

				GameObject gameObject = hit.collider.gameObject;

				Debug.Log("click object name is " + gameObject.name);

				if(gameObject.tag == "boot")
				Debug.Log("pick up!");
				Destroy(gameObject);
			}
		}

	}
}
