/*
 * Tests for world behaviours, each built from fresh GameObjects whose fields are set by hand
 * before the GameTest host runs frames, with Host.Frames given a frame count and sometimes a time
 * step. The checks look at positions, angles, object counts found by name, material values and
 * logged text. Host.Frame is called before any input so the components have set up first, and each
 * step forward in time is chosen to land just before or just after a limit being tested.
 */
using System.Collections.Generic;
using System.Linq;
using EVP;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>
    /// Puts the tagged player at playerDistance along x from a door at the origin, so 2 is within
    /// the three-unit reach and 4 is beyond it.
    /// </summary>
    static VaultDoor Vault(float playerDistance)
    {
        new GameObject("Player") { tag = "Player" }.transform.position = new Vector3(playerDistance, 0, 0);
        VaultDoor door = new GameObject("VaultDoor").AddComponent<VaultDoor>();
        door.gameObject.AddComponent<PhotonView>();
        door.bankManager = new GameObject("Bank").AddComponent<BankManager>();
        // This frame lets the door and bank initialise before the test taps E.
        Host.Frame();
        return door;
    }

    [Fact]
    public void Vault_ENearbyRaisesTheAlarmAtOnceAndOpensTheDoorTo160AfterFiveSeconds()
    {
        VaultDoor door = Vault(2);
        Tap(KeyCode.E);
        Assert.True(door.bankManager.alarmActive);
        // 45 frames of 0.1 s make 4.5 s, under the five-second delay, so the door must still be
        // shut.
        Host.Frames(45, 0.1f);
        Assert.Equal(0, door.transform.eulerAngles.y, 3);
        // 900 more frames give the door far more time than it needs to reach 160 degrees and stop
        // there.
        Host.Frames(900, 0.1f);
        Assert.Equal(160, door.transform.eulerAngles.y, 0);
    }

    [Fact]
    public void Vault_EFartherThanThreeUnitsDoesNothing()
    {
        VaultDoor door = Vault(4);
        Tap(KeyCode.E);
        Assert.False(door.bankManager.alarmActive);
    }

    [Fact]
    public void SpawnPoint_KeepsOneAlarmBoxWhileTheAlarmIsOn()
    {
        SpawnPoint point = new GameObject("AlarmSpawn").AddComponent<SpawnPoint>();
        point.spawnPrefab = Prefab("AlarmBox");
        point.bankManager = new GameObject("Bank").AddComponent<BankManager>();
        Host.Frame();
        Assert.Equal(0, Count("AlarmBox(Clone)"));
        point.bankManager.alarmActive = true;
        // Raising the alarm must produce exactly one box, not one per frame.
        Host.Frames(3);
        Assert.Equal(1, Count("AlarmBox(Clone)"));

        // After the box is destroyed, two frames are enough for the point to replace it while the
        // alarm stays on.
        Object.Destroy(Object.FindObjectsOfType<Transform>().First(t => t.name == "AlarmBox(Clone)").gameObject);
        Host.Frames(2);
        Assert.Equal(1, Count("AlarmBox(Clone)"));
    }

    /// <summary>
    /// A clipping manager prefab with this many items, these spawn spots and the spawner, run.
    /// </summary>
    static void ClippingWorld(int items, Vector3[] spots)
    {
        GameObject manager = Prefab("ClipManager");
        manager.AddComponent<PhotonView>();
        // Each item is a prefab named Item0, Item1 and so on, and each gets its own material so
        // its fade can be read.
        manager.AddComponent<ClippingItemManager>().itemsToSpawn = Enumerable.Range(0, items).Select(i =>
        {
            GameObject item = Prefab("Item" + i);
            item.AddComponent<ClippingItem>().realMaterial = new Material();
            return item;
        }).ToArray();
        foreach (Vector3 spot in spots)
        {
            new GameObject("Spot").AddComponent<ClipSpawnLocation>().transform.position = spot;
        }
        new GameObject("ClipSpawner").AddComponent<ClippingManagerSpawner>().clippingManager = manager;
        // Two frames let the spawner create the manager and let the manager place its items.
        Host.Frames(2);
    }

    [Fact]
    public void Clipping_TheSpawnedManagerPutsEachItemAtItsOwnLocationUntilTheyRunOut()
    {
        Vector3[] spots = { new Vector3(0, 0, 5), new Vector3(5, 0, 0) };
        ClippingWorld(3, spots);

        // The spawner must be gone after its work, and only one manager may exist.
        Assert.Equal(0, Count("ClipSpawner"));
        Assert.Equal(1, Count("ClipManager(Clone)"));
        // Three items but two spots: only two items may appear. Ordering by x gives (0,0,5) then
        // (5,0,0), the order of the spots array.
        Assert.Equal(spots, Object.FindObjectsOfType<ClippingItem>().Select(i => i.transform.position).OrderBy(p => p.x));
    }

    [Fact]
    public void Clipping_ALaterClientsRequestSpawnsNoSecondSet()
    {
        ClippingWorld(1, new[] { new Vector3(0, 0, 5), new Vector3(5, 0, 0) });
        // A second SpawnItems request sent to the master after the first set must add nothing, so
        // one item on two spots still gives one item.
        Object.FindObjectOfType<ClippingItemManager>().GetComponent<PhotonView>().RPC("SpawnItems", RpcTarget.MasterClient);
        Assert.Single(Object.FindObjectsOfType<ClippingItem>());
    }

    [Fact]
    public void Clipping_TheItemFadesOutAndThePlaneMovesAlongItsUpAxis()
    {
        ClippingItem item = new GameObject("Item").AddComponent<ClippingItem>();
        item.realMaterial = new Material();
        item.appearSpeed = 0.5f;
        ClippingPlane plane = new GameObject("Plane").AddComponent<ClippingPlane>();
        plane.material = new Material();
        plane.speed = 2;
        Host.Frame(0.1f);
        // One 0.1 s frame at appearSpeed 0.5 lowers visibility from 1 to 0.95.
        Assert.Equal(0.95f, item.realMaterial.GetFloat("ObjectVisibility"), 3);

        plane.SetMoving(true);
        // 40 frames of 0.1 s at speed 2 move the plane 8 units up.
        Host.Frames(40, 0.1f);
        Assert.InRange(item.realMaterial.GetFloat("ObjectVisibility"), -0.151f, -0.0999f);
        plane.SetMoving(false);
        // One frame after stopping checks that the plane stays at 8 and writes its plane vector.
        Host.Frame(0.1f);
        Vector4 written = plane.material.GetVector("_Plane");
        Assert.Equal(8, plane.transform.position.y, 3);
        // The normal is the up axis (0,1,0), and w is minus its dot product with the position at y
        // 8, giving -8.
        Assert.Equal((0, 1, 0, -8), (written.x, written.y, written.z, (float)System.Math.Round(written.w, 3)));
    }

    [Fact]
    public void Spawners_TheLobbySpawnerSpawnsItsManagerAndDestroyOnTimerRemovesIt()
    {
        GameObject lobby = Prefab("LobbyManager");
        lobby.AddComponent<DestroyOnTimer>().timeToDestroy = 1;
        new GameObject("LobbySpawner").AddComponent<LobbySpawner>().lobbyManager = lobby;
        // Ten frames of 0.1 s reach exactly the one-second timer, and the manager must still
        // exist.
        Host.Frames(10, 0.1f);
        Assert.Equal(1, Count("LobbyManager(Clone)"));
        // At 1.2 s the timer has passed, so the clone must be gone.
        Host.Frames(2, 0.1f);
        Assert.Equal(0, Count("LobbyManager(Clone)"));
    }

    [Fact]
    public void Scenery_WorldSpawnSpawnsForASceneryColliderOnly()
    {
        WorldSpawn1 spawn = new GameObject("WorldSpawn").AddComponent<WorldSpawn1>();
        spawn.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        spawn.objsToSpawn = new[] { Prefab("Rock") };
        spawn.spawnLocation = new GameObject("RockSpot").transform;
        spawn.spawnLocation.position = new Vector3(4, 0, 0);
        // An untagged collider must not trigger a spawn.
        new GameObject("Bush").AddComponent<SphereCollider>();
        Host.Frame();
        Assert.Equal(0, Count("Rock(Clone)"));

        new GameObject("Hill") { tag = "Scenery" }.AddComponent<SphereCollider>();
        Host.Frame();
        // The rock appears at spawnLocation's position, not at the trigger's position.
        Assert.Equal(new Vector3(4, 0, 0), Object.FindObjectsOfType<Transform>().Single(t => t.name == "Rock(Clone)").position);
    }

    [Fact]
    public void CameraRoute_FliesItsWaypointsAndLoops()
    {
        CameraWaypoint route = new GameObject("RouteCamera").AddComponent<CameraWaypoint>();
        Host.SetField(route, "speed", 2f);
        Host.SetField(route, "proximity", 0.5f);
        route.waypoints = new[] { new Vector3(0, 0, 6), new Vector3(6, 0, 6) }.Select(p =>
        {
            Transform waypoint = new GameObject("Waypoint").transform;
            waypoint.position = p;
            return waypoint;
        }).ToArray();
        List<int> reached = new List<int>();
        // 600 frames of 0.05 s give 30 s. At speed 2, each six-unit leg takes 3 s, which is long
        // enough for several laps.
        for (int i = 0; i < 600; i++)
        {
            Host.Frame(0.05f);
            // Uses the camera's own proximity of 0.5, and a repeat of the last index is skipped so
            // one arrival counts once.
            int near = System.Array.FindIndex(route.waypoints, w => Vector3.Distance(w.position, route.transform.position) <= 0.5f);
            if (near >= 0 && (reached.Count == 0 || reached.Last() != near))
            {
                reached.Add(near);
            }
        }
        Assert.Equal(new[] { 0, 1, 0, 1 }, reached.Take(4));
    }

    [Fact]
    public void Vehicles_FollowHeadingAddsTheClampedSteerAndNitroPushesBelowMaxVelocity()
    {
        FollowHeading follow = new GameObject("Car").AddComponent<FollowHeading>();
        VehicleController vehicle = follow.GetComponent<VehicleController>();
        vehicle.maxSteerAngle = 30;
        follow.heading = 15;
        Host.Frame();
        // A heading of 15 against maxSteerAngle 30 gives 0.5.
        Assert.Equal(0.5f, vehicle.steerInput, 3);
        follow.heading = -90;
        Host.Frame();
        // A heading of -90 would be -3 before clamping, but is expected at -0.5.
        Assert.Equal(-0.5f, vehicle.steerInput, 3);

        VehicleNitro nitro = new GameObject("Kart").AddComponent<VehicleNitro>();
        Rigidbody body = nitro.GetComponent<Rigidbody>();
        nitro.mode = VehicleNitro.Mode.Impulse;
        Input.Press(KeyCode.N);
        Host.Frames(3);
        // Holding N for three frames in Impulse mode reaches 10 on z.
        Assert.Equal(10, body.velocity.z, 3);
        Input.Release(KeyCode.N);
        body.velocity = new Vector3(0, 0, 50);
        Tap(KeyCode.N);
        // Already at 50, a tap adds no push.
        Assert.Equal(50, body.velocity.z, 3);

        nitro.mode = VehicleNitro.Mode.Acceleration;
        body.velocity = Vector3.zero;
        Input.Press(KeyCode.N);
        Host.Frames(5, 0.1f);
        // Five frames of 0.1 s make 0.5 s. Reaching 5 means 10 units per second is gained each
        // second.
        Assert.Equal(5, body.velocity.z, 3);
    }

    [Fact]
    public void SmallBehaviours_CursorToggleLoggerOwnCameraTouchAndInventory()
    {
        new GameObject("CursorLock").AddComponent<CursorLockHide>();
        GameObject target = new GameObject("Target");
        Host.SetField(new GameObject("Toggle").AddComponent<ToggleGameObjectEnable>(), "_go", target);
        new GameObject("Wall").AddComponent<WhatIsThis>().gameObject.AddComponent<SphereCollider>();
        // The first player is owned by the local player and the second by player 2. Only the local
        // player's camera should turn on.
        GameObject[] cameras = new[] { PhotonNetwork.LocalPlayer, new Player(2) }.Select(owner =>
        {
            GameObject player = new GameObject("Player");
            player.AddComponent<PhotonView>().Owner = owner;
            GameObject camera = new GameObject("Camera");
            camera.SetActive(false);
            player.AddComponent<TestPlayerScript>().playerCam = camera;
            return camera;
        }).ToArray();
        new GameObject("Touch").AddComponent<MobileCamera>();
        Input.SetTouches(new Touch { phase = TouchPhase.Began });
        Host.Frame();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Assert.Equal(new[] { true, false }, cameras.Select(c => c.activeSelf));

        Tap(KeyCode.H);
        Assert.False(target.activeSelf);
        Tap(KeyCode.H);
        Assert.True(target.activeSelf);

        string log = Logged(() =>
        {
            new GameObject("Ball").AddComponent<SphereCollider>();
            Host.Frame();
        });
        Assert.Contains("Ball (UnityEngine.GameObject)", log);

        TestInventory inventory = new GameObject("Bag").AddComponent<TestInventory>();
        inventory.GatherStone(4);
        inventory.GatherStone(-1);
        // Gathering 4 and then -1 leaves 3.
        Assert.Equal(3, inventory.stone);
    }
}
