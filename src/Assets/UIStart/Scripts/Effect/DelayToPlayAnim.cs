/*
 * Keeps the assigned Animator disabled from Start until m_delay seconds have passed, then enables
 * it so its animation starts late.
 */
using UnityEngine;

public class DelayToPlayAnim : MonoBehaviour
{
	
    public Animator m_animator;
    public float m_delay;
	void Start ()
    {
        if (m_animator != null)
        {
            m_animator.enabled = false;
        }
        
        Invoke("PlayAnim", m_delay);
	}
	

    void PlayAnim()
    {
        if (m_animator != null)
        {
            m_animator.enabled = true;
        }
    }
}
