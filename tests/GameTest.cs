using System;
using System.IO;
using System.Linq;
using PelriVio.USK.Scripts;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one process-wide host, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh host with the start's prefabs and scenes registered.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Reset();
        UnityEngine.Random.InitState(7);
        Program.AddPrefabs();
        Host.AddScene(0, Program.BuildMenu);
        Host.AddScene(1, Program.BuildLevel);
    }

    /// <summary>
    /// The menu loaded, connected and in the lobby.
    /// </summary>
    protected static void OpenMenu()
    {
        SceneManager.LoadScene(0);
        Host.Frames(3);
    }

    /// <summary>
    /// Through the menu into the level with the second character; returns the spawned player.
    /// </summary>
    protected static TestPlayerController EnterLevel()
    {
        OpenMenu();
        Program.menu.ChangeCharacter(true);
        Program.menu.SetLevel(1);
        Program.createRoomText.text = "Room";
        Program.menu.OnClick_CreateRoom();
        Host.Frames(3);
        return Object.FindObjectOfType<TestPlayerController>();
    }

    /// <summary>
    /// A player spawned over the network as WorldManager spawns it, after its Start.
    /// </summary>
    protected static TestPlayerController Spawn()
    {
        GameObject player = PhotonNetwork.Instantiate("Soldier", Vector3.zero, Quaternion.identity);
        Host.Frame();
        return player.GetComponent<TestPlayerController>();
    }

    protected static GameObject Zombie(Vector3 position) => PhotonNetwork.Instantiate("Zombie", position, Quaternion.identity);

    protected static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        Resources.Add(prefab);
        return prefab;
    }

    /// <summary>
    /// Presses the key for one frame and lets it go.
    /// </summary>
    protected static void Tap(KeyCode key)
    {
        Input.Press(key);
        Host.Frame();
        Input.Release(key);
    }

    protected static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    protected static string Logged(Action run)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
