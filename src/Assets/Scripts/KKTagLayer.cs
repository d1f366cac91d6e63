/*
 * Holds tag names as shared strings, so GameObject tags are compared against one spelling; most
 * are assignable static fields, and the last two are constants.
 */
using UnityEngine;

public class KKTagLayer
{
	public static string GroundTag = "Ground";
	public static string SlopeTag = "Slope";
	public static string GrassGroundTag = "GrassGround";
	public static string GrassTag = "Grass";
	public static string HouseTag = "House";
	public static string TreeTag = "Tree";
	public static string NpcTag = "Npc";
	public static string BornTag = "Born";
	public static string PortalTag = "Portal";
	public static string MainCamera = "MainCamera";
	public static string AirWallTag = "AirWall";
	public static string NpcEvent = "NpcEvent";
	public static string SceneEffectTag = "SceneEffect";
	public static string DoorTag = "Door";
	/// <summary>
	/// Being const, these two are inlined into callers and can serve as switch case labels.
	/// </summary>
	public const string BuildingShadow = "BuildingShadow";
	public const string FishTag = "Fish";
}
