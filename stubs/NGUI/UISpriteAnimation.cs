// Stand-in for NGUI's UISpriteAnimation: the frame rate of a sprite's frame animation (the frames are atlas art, which the stand-in has none of).
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
}
