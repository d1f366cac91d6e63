// Stand-in for NGUI's UIPlayAnimation: plays the Animation on its object (or a child) when asked.
using UnityEngine;

public class UIPlayAnimation : MonoBehaviour
{
    // 播放默认（第一个）动画片段；替身的 Animation 只正向播放
    public void Play(bool forward, bool onlyIfDifferent)
    {
        Animation anim = GetComponentInChildren<Animation>();
        if (anim == null)
        {
            return;
        }
        foreach (AnimationState state in anim)
        {
            if (!onlyIfDifferent || !anim.IsPlaying(state.name))
            {
                anim.CrossFade(state.name);
            }
            break;
        }
    }
}
