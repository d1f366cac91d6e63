/*
 * Scrolls a marquee text left by 2 units per frame until it passes 250 plus the label's width. It
 * then destroys itself and asks the marquee window to show the next queued message.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class KKMarqueeItem : MonoBehaviour {

	private float times;
	// Use this for initialization
	void Start ()
	{
		StartCoroutine("MarqueeMove");
	}

	IEnumerator MarqueeMove()
	{
		double range = 250 + gameObject.GetComponentInChildren<UILabel>().width;
		while (true)
		{
		transform.localPosition = new Vector3(transform.localPosition.x-2, transform.localPosition.y, 0);
	
		if(transform.localPosition.x <= -range){
			
			StopCoroutine("MarqueeMove");
			GameObject.Destroy(gameObject);
			//适用于跑马灯在屏幕内还没有完全消失就开始下一次跑动
			KKMarqueeWindow.GetInstance().SecondStartMarquee();
		}
		yield return null;
		}
	}
}
