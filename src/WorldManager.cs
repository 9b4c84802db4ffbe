using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using PelriVio.USK.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
// Manages event spawns and player spawns
public class WorldManager : MonoBehaviour
{
    public float timePassed;
    public int maxTime;
    WorldEventManager worldEvent;
    int selectedEvent;
    public Transform bossSpawnLocation;
    public bool eventOccured;
    public ZombieSpawnManager zombieSpawner;
    public Transform[] waypoints;
    public GameObject playerPrefab;
    public List<Transform> playerSpawns;
    public GameObject spawnerPrefab;
    PlayerSelection playerSelect;
    // Start is called before the first frame update
    void Start()
    {
        playerSelect = FindObjectOfType<PlayerSelection>();
        // Spawns the character chosen in the menu; a PlayerSelection object must exist in this
        // scene.
        playerPrefab = playerSelect.characterOptions[playerSelect.chosenCharacter];
        //Gets World Event Script
        worldEvent = GetComponent<WorldEventManager>();
        //Selects Event randomly at start of game
        SelectEvent();
        //Timer
        StartCoroutine(Timer());

        //Player Spawns
        GameObject otherPlayer = GameObject.FindGameObjectWithTag("Player");
        TestPlayerController playerController = null;
        if (otherPlayer)
        {
            Debug.Log("Other Existed");
            playerController = otherPlayer.GetComponent<TestPlayerController>();
        }
        if (playerController)
        {
            Debug.Log("Other Player Existed");
            // An existing player supplies the count and the wave. The newcomer takes the spawn
            // slot at the current player count; with 2 players it uses playerSpawns[2]. Joining a
            // full game, or one after wave 1, sends this client back to scene 0.
            if (playerController.numPlayers < 4 && playerController.waveNumber == 1)
            {
                Debug.Log("Player number is below 4 and wave number is 1");
                PhotonNetwork.Instantiate(playerPrefab.name, playerSpawns[playerController.numPlayers].position, playerSpawns[playerController.numPlayers].rotation);
            }
            else
            {
                Debug.Log("Can not spawn");
                SceneManager.LoadScene(0);
            }
        }
        else
        {
            
            Debug.Log("Default Spawn");
            // The first player takes slot 0, which is then removed from this client's list.
            PhotonNetwork.Instantiate(playerPrefab.name, playerSpawns[0].position, playerSpawns[0].rotation);
            playerSpawns.RemoveAt(0);
        }
        //Zombie Spawner
        zombieSpawner = PhotonNetwork.Instantiate(spawnerPrefab.name, transform.position, transform.rotation).GetComponent<ZombieSpawnManager>();
        // Each client instantiates its own spawner here and links it back to this manager.
        zombieSpawner.worldManager = this;
    }

    // Update is called once per frame
    void Update()
    {
        // P leaves the network session and returns to the menu scene.
        if (Input.GetKeyDown(KeyCode.P))
        {
            PhotonNetwork.Disconnect();
            SceneManager.LoadScene(0);
        }
    }

    public IEnumerator Timer()
    {
        while(timePassed < maxTime)
        {
            timePassed += Time.deltaTime;
            yield return null;
        }
    }

    //Selects the event to be occured
    void SelectEvent()
    {
        // One event is chosen per game at start. The upper bound is exclusive, so any event index
        // can be picked.
        selectedEvent = Random.Range(0, worldEvent.enemyToSpawn.Length);
    }

    //Starts event, spawns the enemies and logs the text
    [PunRPC]
    void StartEvent()
    {
        eventOccured = true;
        // All amountToSpawn[selectedEvent] enemies appear at the boss spawn point.
        for (int i = 0; i < worldEvent.amountToSpawn[selectedEvent]; i++)
        {
            //Spawns enemy from selectedEvent variable
            PhotonNetwork.Instantiate(worldEvent.enemyToSpawn[selectedEvent].name, bossSpawnLocation.position, bossSpawnLocation.rotation);
        }
        Debug.Log(worldEvent.textToAppear[selectedEvent]);
    }

    //After each wave checks if event needs start, starts it if so
    public void CompareWavesToEvent(int waveNumber)
    {
        // Fires only when the wave equals the required number exactly, so the event starts on that
        // single wave. Only the master client starts its event; the enemies are network objects,
        // so every client shares that one event.
        if (waveNumber == worldEvent.wavesRequired[selectedEvent] && PhotonNetwork.IsMasterClient)
        {
            StartEvent();
        }
    }
}
