// Stand-in for the Unity engine: navigation agents that move in straight lines, without a navmesh.
using System;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, HighQualityObstacleAvoidance }

    public enum NavMeshPathStatus { PathComplete, PathInvalid }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The path is the straight line [from, to].
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            // areaMask is ignored and the status is always PathComplete in this stub, unlike
            // Unity, whose navmesh search can give a partial or invalid path or return false.
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    // Moves straight toward its destination on its own height plane, turning toward the way it goes.
    public class NavMeshAgent : Behaviour
    {
        /// <summary>
        /// radius and obstacleAvoidanceType are stored but never read in this stub, while Unity's
        /// agent uses them to steer around other agents.
        /// </summary>
        public float speed = 3.5f, angularSpeed = 120f, stoppingDistance, radius = 0.5f;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool isStopped;
        Vector3 target;
        bool pathActive;

        public bool hasPath => pathActive;
        public float remainingDistance => pathActive ? Flat(target - transform.position).magnitude : 0f;

        bool Usable => enabled && gameObject != null && gameObject.activeInHierarchy;

        public bool SetDestination(Vector3 target)
        {
            if (!Usable) return false;
            this.target = target; pathActive = true;
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            if (!Usable || path == null || path.corners == null || path.corners.Length == 0) return false;
            target = path.corners[path.corners.Length - 1]; pathActive = true;
            return true;
        }

        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

        void Update()
        {
            if (!pathActive || isStopped) return;
            float stop = MathF.Max(stoppingDistance, 1e-4f);
            var to = Flat(target - transform.position);
            float dist = to.magnitude;
            if (dist <= stop) { pathActive = false; return; }
            var dir = to / dist;
            // Turn at most angularSpeed degrees this frame (as Quaternion.RotateTowards).
            var from = transform.rotation; var look = Quaternion.LookRotation(dir);
            float dot = MathF.Min(1f, MathF.Abs(from.x * look.x + from.y * look.y + from.z * look.z + from.w * look.w));
            float angle = 2f * MathF.Acos(dot) * (180f / MathF.PI);
            if (angle > 1e-3f) transform.rotation = Quaternion.Slerp(from, look, MathF.Min(1f, angularSpeed * Time.deltaTime / angle));
            float step = MathF.Min(speed * Time.deltaTime, MathF.Max(0f, dist - stoppingDistance));
            transform.position = transform.position + dir * step;
            if (dist - step <= stop) pathActive = false;
        }
    }
}
