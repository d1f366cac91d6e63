/*
 * Behavior-free Unity component carrying a string array and a single string.
 */
using UnityEngine;

public class SmrBoneInfo : MonoBehaviour {

    public string[] BoneInfo;
    public string MountBone;
}
