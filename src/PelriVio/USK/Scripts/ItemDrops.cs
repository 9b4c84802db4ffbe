using UnityEngine;

namespace PelriVio.USK.Scripts
{
    /// <summary>
    /// Picks a random index that goes unused, so nothing is spawned.
    /// </summary>
    public class ItemDrops : MonoBehaviour
    {
        public GameObject[] prefabsToDrop;

        void Start()
        {
            int randomItem = Random.Range(0, prefabsToDrop.Length);
        }
        void Update()
        {

        }
    }
}
