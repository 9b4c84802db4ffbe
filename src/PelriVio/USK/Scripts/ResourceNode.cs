using UnityEngine;

namespace PelriVio.USK.Scripts
{
    public class ResourceNode : MonoBehaviour
    {
        public enum resourceTypes { metal, wood, stone }
        public float timeToGather;
        public resourceTypes nodeType;
        public int minAmount;
        public int maxAmount;
        public int amountToGive;

        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }
        public void OnTriggerEnter(Collider other)
        {
            TestPlayerController player = other.GetComponent<TestPlayerController>();
            if (player)
            {
                player.nearGatherNode = true;
                player.gatherNode = this;
                // The amount is rolled again every time a player enters, inclusive of maxAmount.
                amountToGive = Random.Range(minAmount, maxAmount + 1);
            }
        }
        public void OnTriggerExit(Collider other)
        {
            TestPlayerController player = other.GetComponent<TestPlayerController>();
            if (player)
            {
                player.nearGatherNode = false;
            }
        }
    }
}
