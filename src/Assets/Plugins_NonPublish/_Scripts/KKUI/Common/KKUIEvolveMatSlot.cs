/*
 * Declares a slot type with no behavior beyond KKUIItemBaseSlot.
 */
using UnityEngine;

public class KKUIEvolveMatSlot : KKUIItemBaseSlot
{
	
}
