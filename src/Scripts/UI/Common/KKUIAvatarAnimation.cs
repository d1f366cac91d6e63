/*
 * Animates an avatar's face and body while it idles: OnEnable restarts two endless coroutines by
 * name and loops the idle clip. One blinks by setting the eye-closed emoji on the child skinned
 * meshes for 0.1 s every 3–6 s. The other plays speact every 6–10 s and returns to idle once the
 * clip ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using LocalDataProto;

// 人物avatar动画
public class KKUIAvatarAnimation : MonoBehaviour {
	private SkinnedMeshRenderer[] 					m_SMRendererArr;
	private List<KKCharacterEmojiInfo>				m_emojiList;
	private new Animation  							m_animation;

	void Awake() {
		if(m_SMRendererArr == null) {
			m_SMRendererArr = GetComponentsInChildren<SkinnedMeshRenderer>();
		}
		m_animation 	= GetComponent<Animation>();
	}

	// 开启
	void OnEnable() {
		// Stopping before starting keeps only one copy of each loop running if OnEnable runs
		// again.
		StopCoroutine("CheckAndDoBlink");
		StopCoroutine("CheckAndDoSpeact");
		StartCoroutine("CheckAndDoBlink");
		StartCoroutine("CheckAndDoSpeact");
		// 默认播放idle
		KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.0f, true);
	}

	// 是否开始或者结束眨眼睛
	public void StartOrStopBlink(bool isStart) {
		if(isStart) {
			StopCoroutine("CheckAndDoBlink");
			StartCoroutine("CheckAndDoBlink");
		} else {
			StopCoroutine("CheckAndDoBlink");
		}
	}

	// 眨眼睛
	private IEnumerator CheckAndDoBlink() {
		while(true) {
			yield return new WaitForSeconds(Random.Range(3f, 6f));
			KKCharacterDataMgr.SetEmoji(m_SMRendererArr, KKCharacterDataMgr.EmojiType.E_EYE_CLOSE);
			yield return new WaitForSeconds(0.1f);
			KKCharacterDataMgr.SetEmoji(m_SMRendererArr, KKCharacterDataMgr.EmojiType.E_NORMAL);
		}
	}

	// 每6～10秒进行一次说话
	private IEnumerator CheckAndDoSpeact() {
		while(true) {
			yield return new WaitForSeconds(Random.Range(6f, 10f));
			KKGameEntityUtils.PlayAnimation(m_animation, "speact", 0.2f, false);
			// Polls once per frame until speact finishes, so the next 6–10 s wait starts only
			// after the clip ends.
			while(true) {
				if(!m_animation.IsPlaying("speact")) {
					KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.0f, true);
					break;
				}
				yield return null;
			}
		}
	}

}
