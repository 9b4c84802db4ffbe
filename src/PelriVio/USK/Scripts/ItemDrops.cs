using Photon.Pun;
using UnityEngine;

namespace PelriVio.USK.Scripts
{
    /// <summary>
    /// Drops one of its prefabs, picked at random, at its own place over the network.
    /// </summary>
    public class ItemDrops : MonoBehaviour
    {
        public GameObject[] prefabsToDrop;

        void Start()
        {
            int randomItem = Random.Range(0, prefabsToDrop.Length);
            PhotonNetwork.Instantiate(prefabsToDrop[randomItem].name, transform.position, transform.rotation);
        }
        void Update()
        {

        }
    }
}
