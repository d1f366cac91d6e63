/*
 * Plays the looping idle animation with a 0.2 fade each time the object is enabled.
 */
using UnityEngine;

public class KKPetAnimationRecovery : MonoBehaviour
{
    void OnEnable()
    {
        Animation anim = gameObject.GetComponent<Animation>();
        KKGameEntityUtils.PlayAnimation(anim, "idle", 0.2f, true);
    }
}
