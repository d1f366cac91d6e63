// Stand-in for the Unity engine: UnityEngine.Events (two game files import it; UnityAction is its basic callback type).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
