/*
 * Enables playerCam only on the client that owns this PhotonView, so each client sees through its
 * own player.
 */
using UnityEngine;
using PelriVio.USK.Scripts;
using Photon.Pun;

public class TestPlayerScript : MonoBehaviourPun
{
    public GameObject playerCam;
    private void Awake()
    {
        if (photonView.IsMine)
        {
            playerCam.SetActive(true);
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }

}
