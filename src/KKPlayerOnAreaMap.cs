/*
 * Moves this map marker each physics step to follow a target, converting the target's world
 * position into the home object's local space and mapping its x and z onto the marker's x and y.
 */
using UnityEngine;

/*
 *  挂在地图上作为角色标识
 */ 
public class KKPlayerOnAreaMap : MonoBehaviour {
	public Transform Target;
	
	public bool isMiniMap;
	
	private void FixedUpdate() {
		if(Target == null) {
			return;
		}
		
		Vector3 newPos = KKMiniMapMgr.Instance.HomePos.transform.InverseTransformPoint(Target.position);
		
		// The mini-map and the map window each supply their own scale, so the flag must match the
		// map this marker sits on.
		if(isMiniMap) {
			//把最近场景的pos转换到地图上
			transform.localPosition = new Vector3(newPos.x * KKMiniMapMgr.Instance.ScaleX, newPos.z * KKMiniMapMgr.Instance.ScaleY, 0);
		} else {
			//把最近场景的pos转换到地图上
			transform.localPosition = new Vector3(newPos.x * KKMapWindow.Instance.ScaleX, newPos.z * KKMapWindow.Instance.ScaleY, 0);
		}
		
	}
}
