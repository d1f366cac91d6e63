// Stand-in for the Unity engine: Physics (no colliders to hit: every ray misses), Ray, RaycastHit, LayerMask.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class LayerMask
    {
        // Unity 内置的层
        private static readonly string[] CST_LAYERS = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Only Unity's built-in layer names are listed, so a user layer defined in a project gives
        /// -1 here, unlike Unity.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int index = Array.IndexOf(CST_LAYERS, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : index;
        }
    }
}
