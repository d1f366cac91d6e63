/*
 * Plays video.mp4 full screen on black, stretched to fill; any input cancels it.
 */
using UnityEngine;

public class KKPlayVideo
{
	public static void PlayGameStartVideo()
	{
		Handheld.PlayFullScreenMovie("video.mp4", UnityEngine.Color.black, FullScreenMovieControlMode.CancelOnInput,
		                             FullScreenMovieScalingMode.Fill);
	}
}
