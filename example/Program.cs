// The start: plays Unity's part for the game's scripts. It builds the scenes the scene files would
// hold, puts the prefabs into the stand-in's Resources and runs frames with a player's inputs.
using System;
using Aura2API;
using Michsky.UI.Zone;
using PelriVio.USK.Scripts;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives one whole session in order: menu, name, character, room, level, a fought wave, gathering
/// and leaving. Each step reads the state the steps before it left, so reordering them breaks the
/// later checks.
/// </summary>
public static class Program
{
    // The menu's parts that the player types into and looks at.
    public static TestMenuManager menu;
    /// <summary>
    /// BuildMenu fills these in, and it only runs when the host handles the scene load at the end
    /// of a frame. They stay null until Main has run a frame, which is why every read of them comes
    /// after an Until or Frame call.
    /// </summary>
    public static GameObject usernameScreen, connectScreen, confirmButton, characterScreen;
    public static TMP_InputField createRoomText, joinRoomText;

    public static void Main()
    {
        // AddPrefabs has to run before the first frame, because BuildMenu and BuildLevel fetch
        // prefabs by name with Resources.Load, and a missing name gives null.
        AddPrefabs();
        Host.AddScene(0, BuildMenu);
        Host.AddScene(1, BuildLevel);
        // This only records the index. Nothing is built until Until runs its first frame.
        SceneManager.LoadScene(0);

        // The condition is checked after each frame, so the count includes the frame that built
        // the menu. BuildMenu leaves the screen hidden, so it shows only once the menu's own code
        // turns it on.
        int frames = Until(() => usernameScreen.activeSelf);
        Debug.Log("Username screen shown after " + frames + " frames");

        // Writes the name into the field, then calls the change handler directly, as typing would.
        // The log shows whether the confirm button came on.
        menu.usernameInput.text = "Ash";
        menu.OnNameField_Changed();
        Debug.Log("Name typed: Ash, confirm button shown: " + confirmButton.activeSelf);
        menu.OnClick_CreateNameBtn();
        Debug.Log("NickName " + PhotonNetwork.NickName + ", connect screen shown: " + connectScreen.activeSelf);

        menu.ChangeCharacter(true);
        PlayerSelection select = menu.playerSelect;
        // BuildMenu fills characterOptions with the Soldier and Survivor prefabs in that order, so
        // index 0 prints Soldier and index 1 prints Survivor.
        Debug.Log("Character chosen: " + select.characterOptions[select.chosenCharacter].name);

        // Build index 1 is where BuildLevel is registered. Room callbacks are delivered a frame
        // after the call, and the scene swaps only at the end of a frame, so Until waits until the
        // active index reads 1.
        menu.SetLevel(1);
        createRoomText.text = "Room1";
        menu.OnClick_CreateRoom();
        Until(() => SceneManager.GetActiveScene().buildIndex == 1);
        Debug.Log("Joined room " + PhotonNetwork.CurrentRoom.Name + ", level " + SceneManager.GetActiveScene().buildIndex + " loaded");

        // The level's scripts get Awake and OnEnable at the end of the loading frame, but Start
        // runs only at the beginning of the next frame. This frame is needed before the player and
        // its HUD can be read.
        Host.Frame(0.1f);
        // FindObjectOfType returns the first match among active objects, in creation order.
        // Prefabs handed to Resources are out of the scene and are never found.
        TestPlayerController player = UnityEngine.Object.FindObjectOfType<TestPlayerController>();
        TestWeaponController weapons = player.GetComponent<TestWeaponController>();
        Debug.Log("Spawned " + player.name + " at " + player.transform.position + "; HUD: " + player.ui.waveText.text);

        // Press marks the key as held and makes GetKeyDown true for exactly the next frame,
        // because each frame moves the pressed keys into the down set and starts an empty pressed
        // set. W stays held until its Release below.
        Input.Press(KeyCode.W);
        Host.Frames(2, 0.1f);
        Debug.Log("Walking: Verti " + player.anim.GetFloat("Verti") + ", sound radius " + player.soundBubble.radius);

        Input.Press(KeyCode.Alpha2);
        Host.Frame(0.1f);
        Debug.Log("Rifle taken; ammo " + player.ui.ammoText.text);

        // Only the spawned clone can be found, because the Zombie prefab left the scene when
        // AddPrefabs gave it to Resources.
        TestAIController zombie = UnityEngine.Object.FindObjectOfType<TestAIController>();
        // Fire stays held across frames until the zombie reads dead. TestAIController switches
        // itself to dead in its Update once its health is 0 or less.
        Input.Press(KeyCode.Mouse0);
        Until(() =>
        {
            Debug.Log("Ammo " + player.ui.ammoText.text + ", zombie health " + zombie.hp.health);
            return zombie.currentState == TestAIController.AIStates.dead;
        });
        Input.Release(KeyCode.Mouse0);
        Input.Release(KeyCode.W);
        // With one zombie a wave, ZombieSpawnManager starts the next wave in the first Update
        // where that zombie is dead or destroyed. NextWave writes the new number into every active
        // TestPlayerController.
        Until(() => player.waveNumber == 2);
        Debug.Log("HUD: " + player.ui.waveText.text + ", ammo " + weapons.ammoInClip + " / " + weapons.ammoReserve);

        // Twelve frames of 0.1 s holds E for 1.2 s, more than the timeToGather of 1 that
        // BuildLevel gives the wood node. GetKeyUp is true only in the frame after Release, hence
        // the extra frame before the inventory is read.
        Input.Press(KeyCode.E);
        Host.Frames(12, 0.1f);
        Input.Release(KeyCode.E);
        Host.Frame(0.1f);
        Debug.Log("Gathered: wood " + player.inv.wood + ", stone " + player.inv.stone + ", metal " + player.inv.metal);

        Input.Press(KeyCode.P);
        Host.Frame(0.1f);
        Debug.Log("Left the game; back to scene " + SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Runs frames of 0.1 s until done, 200 at most; returns how many ran.
    /// </summary>
    static int Until(Func<bool> done)
    {
        // The condition is tested after each frame, never before the first one. A condition that
        // already holds still costs one frame and returns 1.
        for (int i = 1; i <= 200; i++)
        {
            Host.Frame(0.1f);
            if (done())
            {
                return i;
            }
        }
        // The limit of 200 frames of 0.1 s is 20 s of game time.
        throw new TimeoutException("the game did not get there");
    }

    static T Child<T>(GameObject parent, string name, Vector3 localPosition) where T : Component
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent.transform);
        // This is set after SetParent because SetParent keeps the new object at the world origin.
        // Without it, the child would sit at the parent's position reversed, in local terms.
        g.transform.localPosition = localPosition;
        return g.AddComponent<T>();
    }

    /// <summary>
    /// The prefabs PUN finds by name: two player characters, a zombie, the spawner and the event's
    /// enemy.
    /// </summary>
    public static void AddPrefabs()
    {
        // Resources keys each prefab by its object name, so these names are the ones that
        // PhotonNetwork.Instantiate and Resources.Load must use. Add also takes the prefab out of
        // the scene, so it never wakes or updates.
        Resources.Add(Player("Soldier"));
        Resources.Add(Player("Survivor"));

        GameObject zombie = new GameObject("Zombie");
        zombie.AddComponent<PhotonView>();
        BodyPartCollider body = Child<BodyPartCollider>(zombie, "Body", new Vector3(0, 1.5f, 0));
        body.gameObject.AddComponent<SphereCollider>();
        // The Body part points at the root's TestHealth. Instantiate redirects references that
        // stay inside the cloned hierarchy, so each spawned zombie's Body damages that zombie and
        // not the prefab.
        body.hp = zombie.AddComponent<TestHealth>();
        body.damageMultiplayer = 2;
        zombie.AddComponent<TestAIController>();
        Resources.Add(zombie);

        ZombieSpawnManager spawner = new GameObject("ZombieSpawner").AddComponent<ZombieSpawnManager>();
        // ZombieSpawnManager spawns by zombiePrefab.name, which must match the Resources key
        // Zombie.
        spawner.zombiePrefab = zombie;
        spawner.zombiesPerWave = 1;
        Resources.Add(spawner.gameObject);

        GameObject boss = new GameObject("Brute");
        boss.AddComponent<PhotonView>();
        // Public fields are copied when cloning, so every Brute spawned from this prefab starts at
        // 500 health instead of 100.
        boss.AddComponent<TestHealth>().health = 500;
        Resources.Add(boss);
    }

    /// <summary>
    /// A player character as its prefab holds it.
    /// </summary>
    public static GameObject Player(string name)
    {
        // CloneTree copies the tag, so a spawned player can still be found by the Player tag.
        GameObject p = new GameObject(name) { tag = "Player" };
        p.AddComponent<PhotonView>();
        p.AddComponent<Animator>();
        p.AddComponent<Rigidbody>();
        p.AddComponent<AudioSource>();
        p.AddComponent<SphereCollider>();
        p.AddComponent<TestInventory>();
        TestHealth health = p.AddComponent<TestHealth>();
        TestPlayerController pc = p.AddComponent<TestPlayerController>();
        TestWeaponController wc = p.AddComponent<TestWeaponController>();
        pc.extraController = wc.extraController = false;
        pc.jumpHeight = 300;
        pc.hp = health;
        pc.soundBubble = Child<SphereCollider>(p, "SoundSphere", Vector3.zero);
        pc.soundBubble.isTrigger = true;

        pc.tpsCam = Child<Camera>(p, "ThirdPersonCamera", new Vector3(0, 1.5f, -2));
        pc.fpsCam = Child<Camera>(p, "FirstPersonCamera", new Vector3(0, 1.6f, 0.2f));
        pc.tpsCam.gameObject.AddComponent<AuraCamera>();
        pc.fpsCam.gameObject.AddComponent<AuraCamera>();
        // Only the third-person camera starts active, and both thisCamera and the weapon
        // controller's playerCam point at it.
        pc.fpsCam.gameObject.SetActive(false);
        pc.thisCamera = pc.tpsCam.gameObject;
        wc.playerCam = pc.tpsCam;

        pc.weaponHolder = Child<Transform>(p, "WeaponHolder", new Vector3(0.3f, 1.2f, 0.4f)).gameObject;
        wc.rifleObject = Child<Transform>(pc.weaponHolder, "Rifle", Vector3.zero).gameObject;
        wc.pistolObject = Child<Transform>(pc.weaponHolder, "Pistol", Vector3.zero).gameObject;
        wc.rifleFlashLocation = Child<MuzzleFlashLocation>(wc.rifleObject, "RifleFlash", new Vector3(0, 0, 0.8f)).transform;
        wc.pistolFlashLocation = Child<MuzzleFlashLocation>(wc.pistolObject, "PistolFlash", new Vector3(0, 0, 0.3f)).transform;
        wc.rifleFlashLocation.gameObject.SetActive(false);
        wc.pistolFlashLocation.gameObject.SetActive(false);
        wc.rifleObject.SetActive(false);
        wc.pistolObject.SetActive(false);
        wc.rifleShot = new AudioClip { name = "RifleShot" };
        wc.pistolShot = new AudioClip { name = "PistolShot" };
        wc.rifleReload = new AudioClip { name = "RifleReload" };
        wc.pistolReload = new AudioClip { name = "PistolReload" };
        wc.reloadTime = 1;
        // These are the clip and reserve sizes of each weapon. Through TestUIManager.UpdateAmmo, a
        // full rifle reads "30 / 60" and a full pistol "12 / 24".
        wc.rifleAmmoInClip = 30;
        wc.rifleReserve = 60;
        wc.pistolAmmoInClip = 12;
        wc.pistolReserve = 24;

        // The HUD is a child of the player, so each spawned player gets its own copy. Cloning
        // points both controllers of that clone at it.
        pc.ui = wc.ui = Child<TestUIManager>(p, "HUD", Vector3.zero);
        pc.ui.ammoText = Child<Text>(pc.ui.gameObject, "AmmoText", Vector3.zero);
        pc.ui.waveText = Child<Text>(pc.ui.gameObject, "WaveText", Vector3.zero);
        return p;
    }

    /// <summary>
    /// Scene 0: the menu with its screens and fields, the character choice and the lobby flag.
    /// </summary>
    public static void BuildMenu()
    {
        GameObject canvas = new GameObject("Canvas");
        usernameScreen = Child<Transform>(canvas, "UsernameScreen", Vector3.zero).gameObject;
        connectScreen = Child<Transform>(canvas, "ConnectScreen", Vector3.zero).gameObject;
        characterScreen = Child<Transform>(canvas, "CharacterSelectScreen", Vector3.zero).gameObject;
        confirmButton = Child<Transform>(usernameScreen, "CreateNameButton", Vector3.zero).gameObject;
        foreach (GameObject screen in new[] { usernameScreen, connectScreen, characterScreen, confirmButton })
        {
            screen.SetActive(false);
        }

        // PlayerSelection's Awake keeps this object across loads, so the choice made in the menu
        // still exists in the level.
        PlayerSelection select = new GameObject("PlayerSelection").AddComponent<PlayerSelection>();
        select.characterOptions = new[] { Resources.Load("Soldier"), Resources.Load("Survivor") };
        select.characterPreviews = new[] { new GameObject("SoldierPreview"), new GameObject("SurvivorPreview") };
        // Only the first preview is shown, which matches chosenCharacter's default of 0.
        select.characterPreviews[1].SetActive(false);
        new GameObject("LobbyChecker").AddComponent<LobbyChecker>();

        menu = new GameObject("MenuManager").AddComponent<TestMenuManager>();
        menu.usernameInput = Child<TMP_InputField>(usernameScreen, "UsernameInput", Vector3.zero);
        CustomInputField createRoom = Child<CustomInputField>(connectScreen, "CreateRoomInput", Vector3.zero);
        CustomInputField joinRoom = Child<CustomInputField>(connectScreen, "JoinRoomInput", Vector3.zero);
        // One TMP_InputField is held both by the CustomInputField and by a static field, so the
        // room name Main writes is the text the CustomInputField holds.
        createRoomText = createRoom.inputText = createRoom.gameObject.AddComponent<TMP_InputField>();
        joinRoomText = joinRoom.inputText = joinRoom.gameObject.AddComponent<TMP_InputField>();
        // These fields are set by name through reflection, private ones included. A misspelt name
        // throws MissingFieldException when the scene is built.
        Host.SetField(menu, "usernameScreen", usernameScreen);
        Host.SetField(menu, "connectScreen", connectScreen);
        Host.SetField(menu, "createUserNameButton", confirmButton);
        Host.SetField(menu, "characterSelectScreen", characterScreen);
        Host.SetField(menu, "createRoomInput", createRoom);
        Host.SetField(menu, "joinRoomInput", joinRoom);
    }

    /// <summary>
    /// Scene 1: the world manager with one event that begins on wave 2, four player spawns, the boss
    /// spawn, and a wood node where the first player stands.
    /// </summary>
    public static void BuildLevel()
    {
        GameObject world = new GameObject("World");
        world.transform.position = new Vector3(0, 0, 10);
        WorldEventManager events = world.AddComponent<WorldEventManager>();
        // The event arrays are parallel, one slot per event. Event 0 spawns 1 Brute, shows its
        // text and needs wave 2, and its started flag begins false.
        events.enemyToSpawn = new[] { Resources.Load("Brute") };
        events.amountToSpawn = new[] { 1 };
        events.textToAppear = new[] { "A brute breaks through the gate!" };
        events.wavesRequired = new[] { 2 };
        events.eventStarted = new[] { false };
        WorldManager manager = world.AddComponent<WorldManager>();
        manager.maxTime = 600;
        manager.spawnerPrefab = Resources.Load("ZombieSpawner");
        manager.bossSpawnLocation = new GameObject("BossSpawn").transform;
        manager.bossSpawnLocation.position = new Vector3(0, 0, 30);
        // This places four spawns along x at 0, 3, 6 and 9.
        for (int i = 0; i < 4; i++)
        {
            manager.playerSpawns.Add(new GameObject("PlayerSpawn" + i).transform);
            manager.playerSpawns[i].position = new Vector3(i * 3, 0, 0);
        }

        // The pile sits at the origin, the same point as PlayerSpawn0. It has a trigger collider
        // and is set to give 2 to 4 wood, with a timeToGather of 1.
        ResourceNode node = new GameObject("WoodPile").AddComponent<ResourceNode>();
        node.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        node.nodeType = ResourceNode.resourceTypes.wood;
        node.minAmount = 2;
        node.maxAmount = 4;
        node.timeToGather = 1;
    }
}
