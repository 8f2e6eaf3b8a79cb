// Stand-in for the Unity engine's navigation (UnityEngine.AI: NavMesh, NavMeshPath, NavMeshAgent, NavMeshObstacle, NavMeshSurface).
// Kept plain: every path is the straight segment and an agent walks straight to its destination at its speed.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public class NavMeshPath
    {
        internal Vector3[] path = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public Vector3[] corners => (Vector3[])path.Clone();
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// Always succeeds with a straight, two-point, complete path, whatever lies between; Unity
        /// searches the baked NavMesh and can fail or return a partial path.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.path = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        Vector3 target;
        bool hasTarget;

        public Vector3 velocity { get; private set; }
        public Vector3 destination { get => hasTarget ? target : transform.position; set => SetDestination(value); }
        public float remainingDistance => hasTarget ? Vector3.Distance(transform.position, target) : 0f;

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasTarget = true;
            return true;
        }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; hasTarget = false; velocity = Vector3.zero; return true; }

        /// <summary>
        /// The agent moves at full speed at once, turns instantly and avoids nothing; Unity's agent
        /// accelerates and steers along the mesh.
        /// </summary>
        void Update()
        {
            velocity = Vector3.zero;
            if (!hasTarget || isStopped || Time.deltaTime <= 0) return;
            Vector3 to = target - transform.position;
            if (to.magnitude <= stoppingDistance) return;
            Vector3 next = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            velocity = (next - transform.position) / Time.deltaTime;
            transform.position = next;
            if (new Vector3(to.x, 0, to.z) != Vector3.zero) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
        }
    }

    public class NavMeshObstacle : MonoBehaviour
    {
        // agents walk straight, so an obstacle only marks the object
    }

    public class NavMeshSurface : MonoBehaviour
    {
        // straight-line navigation needs no baked data
        public void BuildNavMesh() { }
    }
}
