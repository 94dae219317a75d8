// Stand-in for Unity's UnityEngine.SceneManagement and UnityEngine.AI, and for the Standard
// Assets script AICharacterControl (not Unity's code).
using UnityEngine.AI;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.sceneName }; }
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Engine.sceneToLoad = sceneName; }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves its object straight toward its destination at speed units a second.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        [System.NonSerialized] internal Vector3? destination;
        public Vector3 velocity { get; internal set; }
        public bool SetDestination(Vector3 target) { destination = target; return true; }

        internal void Move(float dt)
        {
            if (destination == null || dt <= 0f) { velocity = Vector3.zero; return; }
            var from = transform.position;
            transform.position = Vector3.MoveTowards(from, destination.Value, speed * dt);
            velocity = (transform.position - from) / dt;
        }
    }
}

namespace UnityStandardAssets.Characters.ThirdPerson
{
    using UnityEngine;

    /// <summary>Sets its agent's destination to the target's position each frame.</summary>
    public class AICharacterControl : MonoBehaviour
    {
        public Transform target;

        void Update()
        {
            if (target != null) GetComponent<NavMeshAgent>().SetDestination(target.position);
        }

        public void SetTarget(Transform target) { this.target = target; }
    }
}
