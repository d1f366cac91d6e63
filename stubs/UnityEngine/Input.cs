// Stand-in for the Unity engine: Input (no touches, no keys, no mouse buttons pressed) and KeyCode.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }

    // 取值与 Unity 相同
    public enum KeyCode
    {
        Escape = 27,
        Menu = 319
    }
}
