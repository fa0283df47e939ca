// Stand-in for the FlowPathfinding flow-field package: points straight at the target instead of following a field.
using UnityEngine;

namespace FlowPathfinding
{
    /// <summary>Gives the ground-plane direction toward a target.</summary>
    public class Seeker : MonoBehaviour
    {
        public Transform target;

        /// <summary>Nothing to work out in advance; directions are computed when asked for.</summary>
        public void Initialize(Vector3 position)
        {
        }

        /// <summary>
        /// The normalized (x, z) direction from the position toward the target, or Vector2.zero
        /// without a target or when already on it.
        /// </summary>
        public Vector2 GetFlowValueFromPosition(Vector3 position)
        {
            if (target == null)
            {
                return Vector2.zero;
            }
            Vector3 targetPosition = target.position;
            var direction = new Vector2(targetPosition.x - position.x, targetPosition.z - position.z);
            return direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
        }
    }
}
