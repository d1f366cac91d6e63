// Stand-in for the Unity engine: NavMeshAgent, NavMeshPath, NavMeshPathStatus (no nav mesh: everywhere is walkable, paths are straight lines).
using System.Collections.Generic;

namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        private bool m_hasPath;
        private Vector3 m_destination;

        public float speed = 3.5f;

        /// <summary>
        /// Always PathComplete here, since paths ignore obstacles; Unity reports partial or invalid
        /// paths for targets it cannot fully reach.
        /// </summary>
        public NavMeshPathStatus pathStatus
        {
            get { return NavMeshPathStatus.PathComplete; }
        }

        public float remainingDistance
        {
            get { return m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; }
        }

        public Vector3 pathEndPosition
        {
            get { return m_hasPath ? m_destination : transform.position; }
        }

        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            m_hasPath = true;
            return true;
        }

        /// <summary>
        /// Always succeeds with a two-corner straight line; Unity's version searches the nav mesh
        /// and can return false.
        /// </summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.m_corners = new List<Vector3> { transform.position, targetPosition };
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            if (path.m_corners.Count == 0)
            {
                return false;
            }
            return SetDestination(path.m_corners[path.m_corners.Count - 1]);
        }

        // 每帧按速度朝目标走，并面向行进方向
        internal void Step(float deltaTime)
        {
            if (!m_hasPath || !isActiveAndEnabled)
            {
                return;
            }
            Vector3 pos = transform.position;
            Vector3 dir = new Vector3(m_destination.x - pos.x, 0f, m_destination.z - pos.z);
            transform.position = Vector3.MoveTowards(pos, m_destination, speed * deltaTime);
            if (dir.sqrMagnitude > 1e-6f)
            {
                transform.rotation = Quaternion.LookRotation(dir);
            }
            if (transform.position == m_destination)
            {
                m_hasPath = false;
            }
        }
    }

    public class NavMeshPath
    {
        internal List<Vector3> m_corners = new List<Vector3>();
    }

    // 取值与 Unity 相同
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathInvalid = 2
    }
}
