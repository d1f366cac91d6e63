/*
 * Holds one static string key, SocalKeyRedPoint, for shared use.
 */
using KKNetworkProtocol;
using UnityEngine;

public class KKPerferKeys
{
    static public string SocalKeyRedPoint = "scoalkey";
}
