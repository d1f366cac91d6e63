/*
 * Rotates the button between 0 and -45 degrees on each click, animated in Update.
 */
using UnityEngine;

public class KKUIButtonFold : MonoBehaviour {

	private bool m_foldOn; // on为打开
	private bool m_startFold; // 是否开始动画
	private float m_elapsedTime; // 注意，每一次动画都要初始化
	public float m_speed = 6f;


	void Start () {
	}
	
	private void OnClick() {
		// Resetting the elapsed time restarts the lerp from its start angle, even if a previous
		// animation is still running.
		m_elapsedTime = 0f;
		m_startFold = true;
		if (!m_foldOn) {
			m_foldOn = true;
		} else {
			m_foldOn = false;
		}
	}
	
	private void Update() {
		if (m_startFold) {
			if (m_foldOn) {
				// LerpAngle clamps t to 1, so at speed 6 the turn ends after about 1/6 s. Unity
				// reports -45 as 315, which is what the stop test checks.
				m_elapsedTime += Time.deltaTime * m_speed;
				transform.localEulerAngles = new Vector3(0f, 0f, -Mathf.LerpAngle(0f, 45f, m_elapsedTime));
				if(transform.localEulerAngles.z <= 315f) {
					m_startFold = false;
				}
			}
			else {
				m_elapsedTime += Time.deltaTime * m_speed;
				transform.localEulerAngles = new Vector3(0f, 0f, (-45f) + Mathf.LerpAngle(0f, 45f, m_elapsedTime)); // 应该是看起来0和360度的位置是一样的，所以下面判断从315到360再到0度的这个阶段
				if(transform.localEulerAngles.z == 0f) {
					m_startFold = false;
				}
			}
		}
	}
}
