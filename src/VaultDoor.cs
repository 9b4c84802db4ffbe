/*
 * When a Player-tagged object is within 3 units and E is pressed, raises the bank alarm at once.
 * After a five-second countdown, it sends a buffered OpenDoor RPC to every client, and each client
 * then swings the door over the following frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class VaultDoor : MonoBehaviourPun
{
    public Transform rotationPoint;
    PhotonView pView;
    bool rotate;

    GameObject player;
    public float playerDistance;
    int maxOpen;
    public bool opening;

    public BankManager bankManager;
    int countdown = 5;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        pView = GetComponent<PhotonView>();
    }

    // Update is called once per frame
    void Update()
    {
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
            if (player == null)
            {
                return;
            }
        }
        playerDistance = (player.transform.position - transform.position).magnitude;
        if (playerDistance < 3)
        {
            // opening is never cleared, so the countdown starts at most once for this door
            // instance.
            if (Input.GetKeyDown(KeyCode.E) && !opening)
            {
                //Starts Countdown, calls RPC with all clients
                opening = true;
                StartCoroutine(DoorCountdown());
            }
        }

        // The door turns 0.2 degrees per frame for 800 frames, 160 degrees in total, so its speed
        // follows the frame rate.
        if (rotate && maxOpen < 800)
        {
            transform.Rotate(Vector3.up, 0.2f);
            maxOpen += 1;
        }
    }

    /// <summary>
    /// Because the call is buffered, clients that join later also receive it and open the door.
    /// </summary>
    [PunRPC]
    public void OpenDoor()
    {
        rotate = true;
    }

    public IEnumerator DoorCountdown()
    {
        //Alarm activation
        bankManager.alarmActive = true;
        // countdown starts at 5 and is never reset, so the loop waits five one-second steps.
        while(countdown > 0)
        {
            countdown--;
            yield return new WaitForSeconds(1f);
        }
        //Turns rotate to true
        pView.RPC("OpenDoor", RpcTarget.AllBuffered);
    }
}
