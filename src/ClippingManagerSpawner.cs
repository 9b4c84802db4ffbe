using UnityEngine;
using Photon.Pun;

public class ClippingManagerSpawner : MonoBehaviour
{
    public GameObject clippingManager;

    // Start is called before the first frame update
    void Start()
    {
        // Every client running this spawns its own networked manager, then removes the spawner.
        PhotonNetwork.Instantiate(clippingManager.name, transform.position, transform.rotation, 0);
        Destroy(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
