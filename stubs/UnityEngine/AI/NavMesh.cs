// Stand-in for Unity's UnityEngine.AI.NavMesh and NavMeshAgent (plain: the mesh is the top of the Ground layer; an
// enabled agent stands on it and walks straight to its destination; see README.md "Stand-ins").
using System;

namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public static int pathfindingIterationsPerFrame { get; set; } = 100;

        internal static void ResetStandIn() => pathfindingIterationsPerFrame = 100;
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120f, stoppingDistance;
        public bool isStopped, updateRotation = true;
        Vector3 destination;

        public bool hasPath { get; private set; }

        public bool pathPending => false;

        public bool isOnNavMesh => isActiveAndEnabled;

        public Vector3 velocity { get; private set; }

        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                return false;
            }
            destination = OnMesh(target);
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        public bool Warp(Vector3 position)
        {
            transform.position = position;
            ResetPath();
            return true;
        }

        void OnDisable() => ResetPath();

        // The point of the mesh above or below p: the Ground layer's top; off the ground p stays as it is.
        static Vector3 OnMesh(Vector3 p)
        {
            return Physics.Raycast(new Vector3(p.x, 10000f, p.z), Vector3.down, out var hit, 20000f, 1 << LayerMask.NameToLayer("Ground"))
                ? new Vector3(p.x, hit.point.y, p.z) : p;
        }

        void Update()
        {
            transform.position = OnMesh(transform.position);
            var to = destination - transform.position;
            float dist = to.magnitude;
            if (!hasPath || isStopped || dist <= stoppingDistance || dist < 1e-4f)
            {
                velocity = Vector3.zero;
                hasPath &= dist >= 1e-4f;
                return;
            }
            float move = MathF.Min(speed * Time.deltaTime, dist - stoppingDistance);
            velocity = to / dist * speed;
            transform.position += to / dist * move;
            var flat = new Vector3(to.x, 0f, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
            }
        }
    }
}
