/*
 * After m_delay seconds, stops whatever the Animation component is playing and crossfades over 0.2
 * seconds into m_animName, looping or playing once according to m_isLoop.
 */
using UnityEngine;

public class DelayToPlayAnimEx : MonoBehaviour
{
    private Animation m_animation;
    public string m_animName;
    public float m_delay;
    public bool m_isLoop;
    // Use this for initialization
    void Start()
    {
        m_animation = GetComponent<Animation>();

        Invoke("PlayAnim", m_delay);
    }


    void PlayAnim()
    {
        m_animation.Stop();
        m_animation.CrossFade(m_animName, 0.2f);
        m_animation.wrapMode = m_isLoop ? WrapMode.Loop : WrapMode.Once;
    }
}
