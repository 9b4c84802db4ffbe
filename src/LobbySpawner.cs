using UnityEngine;
using Photon.Pun;

public class LobbySpawner : MonoBehaviour
{
    public GameObject lobbyManager;

    // Start is called before the first frame update
    void Start()
    {
        // Each client running this creates its own networked lobby manager instance.
        PhotonNetwork.Instantiate(lobbyManager.name, transform.position, transform.rotation, 0);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
