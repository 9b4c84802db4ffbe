/*
 * Drives one networked player from keyboard and mouse, mainly by writing Animator parameters that
 * also act as shared state. TestWeaponController reads "Sprint", and this class reads the
 * "isShooting" flag that the weapon controller sets, which sizes the sound bubble. Only the owning
 * client's copy handles input. Remote copies turn off their UI and camera in Start and return
 * early from Update. Gathering depends on ResourceNode's trigger setting nearGatherNode and
 * gatherNode before E is pressed; the ResourceGathering coroutine then pays into TestInventory.
 */
using Aura2API;
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelriVio.USK.Scripts
{
    public class TestPlayerController : MonoBehaviour
    {
        public Animator anim;
        public Rigidbody rb;
        public float jumpHeight;
        bool hasRifle;
        bool hasPistol;
        public GameObject[] characters;
        public bool extraController = true;

        public bool nearGatherNode;
        public ResourceNode gatherNode;
        public TestInventory inv;
        public TestUIManager ui;

        public GameObject weaponHolder;
        public int PlayerHealth = 100;
        public bool onNavMesh = true;

        public GameObject thisCamera;

        /// <summary>
        /// Eleven slots start as null and are meant to be filled from outside this class.
        /// </summary>
        public List<Transform> BodyParts = new List<Transform> { null, null, null, null, null, null, null, null, null, null, null };
        public Transform DirectionObject;
        public TestHealth hp;

        /// <summary>
        /// Noise levels that Update copies into the sound bubble's radius.
        /// </summary>
        public float currentVolume = 0;
        public float walkingVolume = 20;
        public float sprintingVolume = 40;
        public float shootingVolume = 60;
        public float idleVolume = 0;
        public SphereCollider soundBubble;

        public PhotonView photonView;
        public bool isDead = false;

        public Camera fpsCam;
        public Camera tpsCam;
        AuraCamera auraCam;

        TestWeaponController wepController;
        public int numPlayers = 0;
        public int waveNumber = 0;
        public GameObject[] characterOptions;
        PlayerSelection playerSelect;

        void Start()
        {
            wepController = GetComponent<TestWeaponController>();
            // Each instance that starts adds one to the counter on the object that
            // FindGameObjectWithTag returns for "Player", then copies the running total. The first
            // copy to start gets 1, the next gets 2, and so on.
            TestPlayerController thisPlayer = GameObject.FindGameObjectWithTag("Player").GetComponent<TestPlayerController>();
            thisPlayer.numPlayers = thisPlayer.numPlayers + 1;
            numPlayers = thisPlayer.numPlayers;
            photonView = GetComponent<PhotonView>();
            inv = GetComponent<TestInventory>();
            rb = GetComponent<Rigidbody>();
            anim = GetComponent<Animator>();
            playerSelect = FindObjectOfType<PlayerSelection>();
            auraCam = GetComponentInChildren<AuraCamera>();

            // The cursor is locked before the ownership check, so remote copies lock it too.
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            // For remote copies, turning off the UI and camera leaves only the local player's view
            // rendering.
            if (!photonView.IsMine)
            {
                ui.gameObject.SetActive(false);
                thisCamera.SetActive(false);
                return;
            }
            fpsCam.GetComponent<AuraCamera>().enabled = true;
            auraCam.enabled = true;
        }

        void Update()
        {
            if (!photonView.IsMine)
            {
                return;
            }

            // The "Death" flag is consumed on the first frame it is seen: isDead is latched and
            // the bubble is turned off. After that the isDead branch keeps returning, and nothing
            // here clears isDead.
            if (anim.GetBool("Death"))
            {
                isDead = true;
                anim.SetBool("Death", false);
                soundBubble.enabled = false;
                return;
            }
            else if (isDead)
            {
                return;
            }

            // Later checks override earlier ones, so shooting beats sprinting, sprinting beats
            // walking, and walking beats idle. For example, walking while shooting gives 60.
            currentVolume = idleVolume;

            if (anim.GetFloat("Verti") != 0 || anim.GetFloat("Horizon") != 0)
            {
                currentVolume = walkingVolume;
            }
            if (anim.GetBool("Sprint"))
            {
                currentVolume = sprintingVolume;
            }
            if (anim.GetBool("isShooting"))
            {
                currentVolume = shootingVolume;
            }

            // A larger radius lets the sphere collider reach colliders farther away.
            soundBubble.radius = currentVolume;
            

            if (Input.GetKeyDown(KeyCode.W))
            {
                anim.SetFloat("Verti", 1);
            }
            // On releasing one direction, a still-held opposite key takes over. Holding W then S
            // gives -1; releasing S with W still down gives 1. A and D follow the same rule for
            // "Horizon".
            if (Input.GetKeyUp(KeyCode.W))
            {
                anim.SetFloat("Verti", 0);
                if (Input.GetKey(KeyCode.S))
                {
                    anim.SetFloat("Verti", -1);
                }
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                anim.SetFloat("Verti", -1);
            }
            if (Input.GetKeyUp(KeyCode.S))
            {
                anim.SetFloat("Verti", 0);
                if (Input.GetKey(KeyCode.W))
                {
                    anim.SetFloat("Verti", 1);
                }
            }
            if (Input.GetKeyDown(KeyCode.D))
            {
                anim.SetFloat("Horizon", 1);
            }
            if (Input.GetKeyUp(KeyCode.D))
            {
                anim.SetFloat("Horizon", 0);
                if (Input.GetKey(KeyCode.A))
                {
                    anim.SetFloat("Horizon", -1);
                }
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                anim.SetFloat("Horizon", -1);
            }
            if (Input.GetKeyUp(KeyCode.A))
            {
                anim.SetFloat("Horizon", 0);
                if (Input.GetKey(KeyCode.D))
                {
                    anim.SetFloat("Horizon", 1);
                }
            }
            if (Input.GetKeyDown(KeyCode.LeftShift))
            {
                anim.SetBool("Sprint", true);
            }
            if (Input.GetKeyUp(KeyCode.LeftShift))
            {
                anim.SetBool("Sprint", false);
            }
            if (Input.GetKeyDown(KeyCode.C))
            {
                anim.SetBool("isCrouching", !anim.GetBool("isCrouching"));
            }
            if (Input.GetKeyDown(KeyCode.X))
            {
                anim.SetBool("isProne", !anim.GetBool("isProne"));
            }
            // No jumping while gathering. "Jump" is cleared either by landing on "Ground" or by
            // StopJump one second later, whichever comes first.
            if (Input.GetKeyDown(KeyCode.Space) && !anim.GetBool("isGathering"))
            {
                anim.SetBool("Jump", true);
                rb.AddForce(Vector3.up * jumpHeight);
                Invoke("StopJump", 1);
            }

            // The coroutine is started by name so the key-up branch can stop it by the same name.
            // Releasing E early cancels the gather and nothing is paid.
            if (Input.GetKeyDown(KeyCode.E) && nearGatherNode)
            {
                anim.SetBool("isGathering", true);
                StartCoroutine("ResourceGathering");
                weaponHolder.SetActive(false);
            }
            if (Input.GetKeyUp(KeyCode.E))
            {
                anim.SetBool("isGathering", false);
                StopCoroutine("ResourceGathering");
                weaponHolder.SetActive(true);
            }
            // The weapon controller's camera is swapped along with the view, so shots are raycast
            // from whichever camera is active.
            if (Input.GetKeyDown(KeyCode.V))
            {
                if (tpsCam.gameObject.activeSelf)
                {
                    tpsCam.gameObject.SetActive(false);
                    fpsCam.gameObject.SetActive(true);
                    wepController.playerCam = fpsCam;
                }
                else
                {
                    tpsCam.gameObject.SetActive(true);
                    fpsCam.gameObject.SetActive(false);
                    wepController.playerCam = tpsCam;
                }
            }
            // Only the master client's own player can send this. AllViaServer makes every client,
            // including the sender, run LoadLevel.
            if (Input.GetKeyDown(KeyCode.Return) && photonView.Owner.IsMasterClient)
            {
                photonView.RPC("LoadLevel", RpcTarget.AllViaServer);
            }

            // With extraController on, which is the default, the cursor keys, quitting and mouse
            // turning below are all skipped.
            if (extraController)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
                Application.Quit();
            }
            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }

            // Only yaw changes: the "Mouse X" axis value is added to the Y angle each frame.
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y +
                Input.GetAxis("Mouse X"), transform.eulerAngles.z);
        }
        public void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.tag == "Ground")
            {
                anim.SetBool("Jump", false);
            }
        }
        /// <summary>
        /// After the node's gather time, gives its amount to the inventory by the node's type and
        /// clears the gathering flag, even if E is still held.
        /// </summary>
        public IEnumerator ResourceGathering()
        {
            // gatherNode is read after the wait, so if the player has entered another node in the
            // meantime, that node's type and amount are used.
            yield return new WaitForSeconds(gatherNode.timeToGather);
            switch (gatherNode.nodeType)
            {
                case (ResourceNode.resourceTypes.metal):
                    inv.GatherMetal(gatherNode.amountToGive);
                    break;
                case (ResourceNode.resourceTypes.wood):
                    inv.GatherWood(gatherNode.amountToGive);
                    break;
                case (ResourceNode.resourceTypes.stone):
                    inv.GatherStone(gatherNode.amountToGive);
                    break;
            }
            anim.SetBool("isGathering", false);
        }
        public void UpdateWave()
        {
            ui.UpdateWave(waveNumber);
        }
        /// <summary>
        /// Each receiving client indexes with its own PlayerSelection's chosenCharacter, not a
        /// value sent with the call.
        /// </summary>
        [PunRPC]
        public void ChooseCharacter()
        {
            characterOptions[0].SetActive(false);
            characterOptions[playerSelect.chosenCharacter].SetActive(true);
        }
        [PunRPC]
        public void LoadLevel()
        {
            // Loads the scene at build index 2 through Photon.
            PhotonNetwork.LoadLevel(2);
        }
        public void OnTriggerEnter(Collider other)
        {
            // The AI is searched for in the parents of the entering collider. Dead AIs are
            // ignored.
            TestAIController ai = other.GetComponentInParent<TestAIController>();
            if (ai && ai.currentState != TestAIController.AIStates.dead)
            {
                ai.ChasePlayer(gameObject);
            }
        }
        /// <summary>
        /// Called by Invoke one second after a jump.
        /// </summary>
        public void StopJump()
        {
            anim.SetBool("Jump", false);
        }
    }
}
