// Stand-in of the Unity engine: NavMeshAgent walking straight toward its destination and facing
// it, NavMesh sampling once a surface has been built, and NavMeshSurface. No real nav mesh is
// baked. Own code.
using UnityEngine;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        internal static bool built;

        /// <summary>Finds the point itself, once a NavMeshSurface has built in this scene.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = built ? sourcePosition : Vector3.zero };
            return built;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        [SerializeField] private float agentSpeed = 3.5f;
        private Vector3? target;

        public float speed { get => agentSpeed; set => agentSpeed = value; }
        public Vector3 velocity { get; private set; }
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool updateUpAxis { get; set; } = true;

        public Vector3 destination
        {
            get => target ?? transform.position;
            set => SetDestination(value);
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            this.target = target;
            return true;
        }

        private void OnDisable() => velocity = Vector3.zero;

        /// <summary>
        /// Each frame an enabled agent that is not stopped walks straight toward its destination and,
        /// with updateRotation, faces where it walks, turning about y only.
        /// </summary>
        private void Update()
        {
            if (target == null || isStopped || Time.deltaTime <= 0)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 from = transform.position;
            Vector3 to = Vector3.MoveTowards(from, target.Value, speed * Time.deltaTime);
            velocity = (to - from) / Time.deltaTime;
            if (updatePosition) transform.position = to;
            Vector3 heading = new(velocity.x, 0, velocity.z);
            if (updateRotation && heading != Vector3.zero) transform.rotation = Quaternion.LookRotation(heading);
        }
    }
}

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : MonoBehaviour
    {
        public void BuildNavMesh() => UnityEngine.AI.NavMesh.built = true;
    }
}
