using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class ClippingItemManager : MonoBehaviour
{
    public GameObject[] itemsToSpawn;

    public List<Transform> itemLocations;

    private PhotonView photonView;

    public bool worldSpawned = false;
    


    // Start is called before the first frame update
    void Start()
    {
        photonView = GetComponent<PhotonView>();
        // Found locations are appended after any already assigned in the Inspector.
        ClipSpawnLocation[] tempItemLocation = FindObjectsOfType<ClipSpawnLocation>();

        foreach(ClipSpawnLocation c in tempItemLocation)
        {
            itemLocations.Add(c.GetComponent<Transform>());
        }


        // SpawnItems runs only on the master client; the first request spawns the items and later
        // clients' requests find worldSpawned set.
        photonView.RPC("SpawnItems", RpcTarget.MasterClient);

    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Y))
        {
            if(worldSpawned == false)
            {
            }
        }
    }

    [PunRPC]
    public void SpawnItems()
    {
        if (worldSpawned)
        {
            return;
        }
        worldSpawned = true;

        foreach (GameObject g in itemsToSpawn)
        {
            // Once locations run out, remaining items are skipped.
            if(itemLocations.Count < 1)
            {
                break;
            }
            
            int itemNumber = Random.Range(0, itemLocations.Count);



            // PhotonNetwork.Instantiate loads by prefab name, so each entry must be a prefab PUN
            // can find by that name.
            PhotonNetwork.Instantiate(g.name, itemLocations[itemNumber].position, itemLocations[itemNumber].rotation, 0);

            // Removing the used location keeps two items from sharing one point.
            itemLocations.RemoveAt(itemNumber);
        }
    }
}
