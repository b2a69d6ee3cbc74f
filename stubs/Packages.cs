// Stand-ins for the Asset Store packages MoreMountains.Feedbacks (MMF_Player) and Pathfinding
// (AIPath, AIDestinationSetter), and for Unity namespaces that the scripts name and use nothing from.
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMF_Player : Component
    {
        /// <summary>Logs which feedback played; nothing is shown or heard.</summary>
        public void PlayFeedbacks() => Debug.Log("Feedback played: " + name);
    }
}

namespace Pathfinding
{
    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;
    }

    /// <summary>Walks straight toward the destination at maxSpeed while canMove, never past it.</summary>
    public class AIPath : MonoBehaviour
    {
        public bool canMove = true;
        public float maxSpeed = 1;

        void Update()
        {
            var setter = GetComponent<AIDestinationSetter>();
            if (canMove && setter && setter.target)
            {
                Vector3 way = setter.target.position - transform.position;
                float step = maxSpeed * Time.deltaTime;
                transform.position = way.magnitude <= step ? setter.target.position : transform.position + way.normalized * step;
            }
        }
    }
}

namespace UnityEngine.AI
{
    class Unused { }
}

namespace UnityEngine.UIElements
{
    class Unused { }
}

namespace UnityEngine.Serialization
{
    class Unused { }
}
