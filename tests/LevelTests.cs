/*
 * Plays the level scene through GameTest's menu path and checks spawning, the round timer, leaving
 * with P, wave progression and the world event. KillWave sets every zombie's health to zero and
 * runs two frames. The wave tests use it to end a wave, then read back the wave number, the zombie
 * count and the brute spawns.
 */
using System.Linq;
using PelriVio.USK.Scripts;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : GameTest
{
    static void KillWave()
    {
        foreach (TestAIController zombie in Object.FindObjectsOfType<TestAIController>())
        {
            zombie.GetComponent<TestHealth>().health = 0;
        }
        Host.Frames(2);
    }

    [Fact]
    public void LevelStart_SpawnsTheChosenCharacterAtSlotZeroLinksTheSpawnerTimesAndPLeaves()
    {
        TestPlayerController player = EnterLevel();
        WorldManager world = Object.FindObjectOfType<WorldManager>();
        Assert.Equal("Survivor(Clone)", player.name);
        Assert.Equal(Vector3.zero, player.transform.position);
        Assert.Equal("PlayerSpawn1", world.playerSpawns[0].name);
        Assert.Same(world, world.zombieSpawner.worldManager);

        // With maxTime 1 and twenty frames of 0.1 s, timePassed must end between 1 and 1.1 rather
        // than near 2, so the timer stops once it passes maxTime.
        world.maxTime = 1;
        Host.Frames(20, 0.1f);
        Assert.InRange(world.timePassed, 1f, 1.1f);

        // One frame with P down leaves the room and returns to build index 0.
        Tap(KeyCode.P);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(PhotonNetwork.CurrentRoom);
    }

    [Theory]
    [InlineData(2, 1, true)]
    [InlineData(4, 1, false)]
    [InlineData(2, 2, false)]
    public void LevelStart_ANewcomerTakesSlotNumPlayersOnlyWhileFewerThanFourPlayInWaveOne(int players, int wave, bool spawns)
    {
        TestPlayerController first = EnterLevel();
        // Building the level again brings in a newcomer that sees the first player's numPlayers
        // and waveNumber. With 2 players in wave 1 it lands at x = 2 × 3 = 6. With 4 players, or
        // in wave 2, the game is sent back to scene 0 instead.
        first.numPlayers = players;
        first.waveNumber = wave;
        Program.BuildLevel();
        Host.Frame();

        if (spawns)
        {
            TestPlayerController newcomer = Object.FindObjectsOfType<TestPlayerController>().Last();
            Assert.NotSame(first, newcomer);
            Assert.Equal(new Vector3(players * 3, 0, 0), newcomer.transform.position);
        }
        else
        {
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Fact]
    public void Waves_TheNextWaveBeginsOnceEveryZombieIsDead()
    {
        // The spawner prefab is changed before the level loads, so wave 1 starts with 2 zombies,
        // and wave 2 is expected to bring 4.
        Resources.Load("ZombieSpawner").GetComponent<ZombieSpawnManager>().zombiesPerWave = 2;
        TestPlayerController player = EnterLevel();
        TestAIController[] zombies = Object.FindObjectsOfType<TestAIController>();
        Assert.Equal(2, zombies.Length);
        Assert.Equal("Wave 1", player.ui.waveText.text);

        // Killing only one of the two zombies must leave the wave at 1.
        zombies[0].GetComponent<TestHealth>().health = 0;
        Host.Frames(2);
        Assert.Equal(1, player.waveNumber);
        KillWave();
        Assert.Equal(2, player.waveNumber);
        Assert.Equal("Wave 2", player.ui.waveText.text);
        Assert.Equal(4, Object.FindObjectsOfType<TestAIController>().Length);
    }

    [Fact]
    public void WorldEvent_SpawnsItsEnemiesAtTheBossSpawnAndLogsItsTextOnItsWaveOnly()
    {
        EnterLevel();
        // Two entries in the first slot make the event spawn two brutes, and both appear at (0, 0,
        // 30) when wave 1 is cleared, with the event text on the console.
        Object.FindObjectOfType<WorldEventManager>().amountToSpawn[0] = 2;
        Assert.Equal(0, Count("Brute(Clone)"));

        string log = Logged(KillWave);
        Assert.Contains("A brute breaks through the gate!", log);
        Transform[] brutes = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Brute(Clone)").ToArray();
        Assert.Equal(2, brutes.Length);
        Assert.All(brutes, b => Assert.Equal(new Vector3(0, 0, 30), b.position));

        // Clearing the next wave adds no brutes, so the event runs on its own wave only.
        KillWave();
        Assert.Equal(2, Count("Brute(Clone)"));
    }

    [Fact]
    public void WorldEvent_OnlyTheMasterClientStartsIt()
    {
        EnterLevel();
        // Actor number 2 makes the local player no longer the master client, so clearing the wave
        // spawns no brutes.
        PhotonNetwork.LocalPlayer.ActorNumber = 2;
        KillWave();
        Assert.Equal(0, Count("Brute(Clone)"));
    }
}
