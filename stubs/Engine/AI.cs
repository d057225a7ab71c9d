// Stand-in for Unity's navigation (flat world): NavMeshAgent walks straight to its destination; NavMesh.SamplePosition.
using System.Linq;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public static class NavMesh
    {
        /// <summary>The world is one flat walkable area, so every point is its own nearest navmesh point.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public bool isStopped;
        public Vector3 velocity;
        Vector3 dest;
        bool path;

        public Vector3 destination { get => path ? dest : transform.position; set => SetDestination(value); }
        public bool hasPath => path;
        public bool pathPending => false;
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public float remainingDistance => path ? Vector3.Distance(transform.position, dest) : 0f;
        public Vector3 desiredVelocity => path && !isStopped && remainingDistance > stoppingDistance ? (dest - transform.position) / remainingDistance * speed : Vector3.zero;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            dest = target; path = true;
            return true;
        }
        public void ResetPath() { path = false; velocity = Vector3.zero; }
        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;

        /// <summary>Each frame: walks straight toward the destination at speed, stopping within stoppingDistance.</summary>
        internal static void MoveAll(float dt)
        {
            foreach (NavMeshAgent a in Engine.Live<NavMeshAgent>())
            {
                if (!a.enabled) continue;
                a.velocity = a.desiredVelocity;
                float remaining = a.remainingDistance;
                if (remaining <= a.stoppingDistance || a.velocity.sqrMagnitude == 0) continue;
                // Goes just inside the stopping distance (or exactly onto the destination) so arrival reads as reached.
                float move = System.Math.Min(a.speed * dt, remaining - a.stoppingDistance + 1e-3f);
                a.transform.position = move >= remaining ? a.dest : a.transform.position + a.velocity * (move / a.speed);
                if (a.updateRotation) a.transform.rotation = Quaternion.LookRotation(new Vector3(a.velocity.x, 0, a.velocity.z));
            }
        }
    }
}
