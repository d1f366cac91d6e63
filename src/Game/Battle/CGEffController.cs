/*
 * Holds nine effect-object arrays for each of two characters, numbered _1 to _9. Every array
 * starts empty, so an unassigned slot has length zero rather than null. It has no behaviour of its
 * own; the arrays are only data for another component to read.
 */
using UnityEngine;

// CG动画中两个角色各挂点的特效（由场景配置，CGAnimationController读取）
public class CGEffController : MonoBehaviour
{
    /// <summary>
    /// The first character's nine arrays; the suffix number matches the second character's arrays
    /// below.
    /// </summary>
    public GameObject[] firstCharacterEffObejcts_1 = new GameObject[0];
    public GameObject[] firstCharacterEffObejcts_2 = new GameObject[0];
    public GameObject[] firstCharacterEffObejcts_3 = new GameObject[0];
    public GameObject[] firstCharacterEffObejcts_4 = new GameObject[0];
    public GameObject[] firstCharacterEffObejcts_5 = new GameObject[0];
    public GameObject[] firstCharacterEffObejcts_6 = new GameObject[0];
    public GameObject[] firstCharacterEffObejcts_7 = new GameObject[0];
    public GameObject[] firstCharacterEffObejcts_8 = new GameObject[0];
    public GameObject[] firstCharacterEffObejcts_9 = new GameObject[0];

    /// <summary>
    /// The second character's arrays, named secoundCharacterEffObjects with the same _1 to _9
    /// numbering.
    /// </summary>
    public GameObject[] secoundCharacterEffObjects_1 = new GameObject[0];
    public GameObject[] secoundCharacterEffObjects_2 = new GameObject[0];
    public GameObject[] secoundCharacterEffObjects_3 = new GameObject[0];
    public GameObject[] secoundCharacterEffObjects_4 = new GameObject[0];
    public GameObject[] secoundCharacterEffObjects_5 = new GameObject[0];
    public GameObject[] secoundCharacterEffObjects_6 = new GameObject[0];
    public GameObject[] secoundCharacterEffObjects_7 = new GameObject[0];
    public GameObject[] secoundCharacterEffObjects_8 = new GameObject[0];
    public GameObject[] secoundCharacterEffObjects_9 = new GameObject[0];
}
