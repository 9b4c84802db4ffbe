using UnityEngine;

namespace PelriVio.USK.Scripts
{
    /// <summary>
    /// Zombie behaviour: idle until told to chase a player, then moves toward it; dead once its
    /// health is gone.
    /// </summary>
    public class TestAIController : MonoBehaviour
    {
        public enum AIStates { idle, chasing, dead }
        public AIStates currentState;
        public float speed = 2;
        public TestHealth hp;
        GameObject target;

        // Start is called before the first frame update
        void Start()
        {
            hp = GetComponent<TestHealth>();
        }

        // Update is called once per frame
        void Update()
        {
            if (hp.health <= 0)
            {
                currentState = AIStates.dead;
                return;
            }
            if (currentState == AIStates.chasing)
            {
                transform.position = Vector3.MoveTowards(transform.position, target.transform.position, speed * Time.deltaTime);
            }
        }

        public void ChasePlayer(GameObject player)
        {
            target = player;
            currentState = AIStates.chasing;
        }
    }
}
