using System.Collections.Generic;
using PelriVio.USK.Scripts;
using Photon.Pun;
using UnityEngine;

/// <summary>
/// Spawns the zombie waves. A wave begins at start and again once every zombie of the current
/// wave is dead; players and the world manager are told the new wave number first.
/// </summary>
public class ZombieSpawnManager : MonoBehaviour
{
    public WorldManager worldManager;
    public GameObject zombiePrefab;
    public int zombiesPerWave;
    public int waveNumber;
    List<TestAIController> zombies = new List<TestAIController>();

    // Start is called before the first frame update
    void Start()
    {
        NextWave();
    }

    // Update is called once per frame
    void Update()
    {
        foreach (TestAIController zombie in zombies)
        {
            if (zombie && zombie.currentState != TestAIController.AIStates.dead)
            {
                return;
            }
        }
        NextWave();
    }

    void NextWave()
    {
        waveNumber++;
        foreach (TestPlayerController player in FindObjectsOfType<TestPlayerController>())
        {
            player.waveNumber = waveNumber;
            player.UpdateWave();
        }
        worldManager.CompareWavesToEvent(waveNumber);

        zombies.Clear();
        for (int i = 0; i < zombiesPerWave; i++)
        {
            GameObject zombie = PhotonNetwork.Instantiate(zombiePrefab.name, transform.position, transform.rotation);
            zombies.Add(zombie.GetComponent<TestAIController>());
        }
    }
}
