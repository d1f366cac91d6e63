using UnityEngine;

/// <summary>
/// 基础itemSlot
/// </summary>
public abstract class KKUIBaseSlot : MonoBehaviour
{

}
