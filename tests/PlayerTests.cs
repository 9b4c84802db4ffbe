/*
 * Spawns a network player through GameTest and drives it with keys, reading animator parameters
 * and the noise sphere's radius. It covers movement, jumping, remote copies, camera switching,
 * gathering, zombies reacting to noise, death and level change. Node builds a trigger resource
 * node at the origin whose min and max amount are equal, so the amount gathered is fixed, with a
 * gather time of half a second.
 */
using PelriVio.USK.Scripts;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : GameTest
{
    static ResourceNode Node(ResourceNode.resourceTypes type, int amount)
    {
        ResourceNode node = new GameObject("Node").AddComponent<ResourceNode>();
        node.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        node.nodeType = type;
        node.minAmount = node.maxAmount = amount;
        node.timeToGather = 0.5f;
        return node;
    }

    [Fact]
    public void Movement_KeysSetTheAxesAndTheLoudestActionSetsTheNoise()
    {
        TestPlayerController p = Spawn();
        Input.Press(KeyCode.W);
        Host.Frame();
        Assert.Equal(1, p.anim.GetFloat("Verti"));
        // With W still held, pressing S gives -1, so the later key wins; releasing S brings back
        // W's 1.
        Input.Press(KeyCode.S);
        Host.Frame();
        Assert.Equal(-1, p.anim.GetFloat("Verti"));
        Input.Release(KeyCode.S);
        Host.Frame();
        Assert.Equal(1, p.anim.GetFloat("Verti"));
        // Walking sets the noise radius to 20, sprinting with shift to 40 and shooting to 60, so
        // the loudest action present decides it.
        Assert.Equal(20, p.soundBubble.radius);

        Input.Press(KeyCode.D);
        Host.Frame();
        Assert.Equal(1, p.anim.GetFloat("Horizon"));
        Input.Press(KeyCode.A);
        Input.Press(KeyCode.LeftShift);
        Host.Frames(2);
        Assert.Equal(-1, p.anim.GetFloat("Horizon"));
        Assert.Equal(40, p.soundBubble.radius);
        p.anim.SetBool("isShooting", true);
        Host.Frame();
        Assert.Equal(60, p.soundBubble.radius);

        // After crouch, prone and crouch again, each tapped in its own frame, the animator must
        // show prone and not crouching.
        Tap(KeyCode.C);
        Tap(KeyCode.X);
        Tap(KeyCode.C);
        Host.Frame();
        Assert.False(p.anim.GetBool("isCrouching"));
        Assert.True(p.anim.GetBool("isProne"));
    }

    [Fact]
    public void Jump_PushesUpUnlessGatheringAndIsClearedByTheGroundOrAfterOneSecond()
    {
        TestPlayerController p = Spawn();
        Tap(KeyCode.Space);
        Assert.True(p.anim.GetBool("Jump"));
        Assert.True(p.rb.velocity.y > 0);
        // Nine more 0.1 s frames keep Jump set and two more clear it, so without ground the flag
        // times out at about one second.
        Host.Frames(9, 0.1f);
        Assert.True(p.anim.GetBool("Jump"));
        Host.Frames(2, 0.1f);
        Assert.False(p.anim.GetBool("Jump"));

        Tap(KeyCode.Space);
        // A collider tagged Ground clears the flag on the next frame, long before the second is
        // up.
        new GameObject("Floor") { tag = "Ground" }.AddComponent<SphereCollider>();
        Host.Frame();
        Assert.False(p.anim.GetBool("Jump"));

        // While gathering, Space sets no Jump at all.
        p.anim.SetBool("isGathering", true);
        Tap(KeyCode.Space);
        Assert.False(p.anim.GetBool("Jump"));
    }

    [Fact]
    public void RemoteCopy_IgnoresInputAndHidesItsUiAndCamera()
    {
        GameObject copy = PhotonNetwork.Instantiate("Soldier", Vector3.zero, Quaternion.identity);
        // An owner with actor number 2 makes this copy another client's, so on the next frame its
        // UI and camera are off and W changes nothing.
        copy.GetComponent<PhotonView>().Owner = new Player(2);
        Host.Frame();
        TestPlayerController p = copy.GetComponent<TestPlayerController>();
        Assert.False(p.ui.gameObject.activeSelf);
        Assert.False(p.thisCamera.activeSelf);
        Tap(KeyCode.W);
        Assert.Equal(0, p.anim.GetFloat("Verti"));
    }

    [Fact]
    public void Views_VSwapsTheCamerasTheMouseLocksAndTurnsAndEscapeQuits()
    {
        TestPlayerController p = Spawn();
        TestWeaponController weapons = p.GetComponent<TestWeaponController>();
        // V toggles between the first-person and third-person cameras and hands the active one to
        // the weapon controller as playerCam.
        Tap(KeyCode.V);
        Assert.True(p.fpsCam.gameObject.activeSelf);
        Assert.False(p.tpsCam.gameObject.activeSelf);
        Assert.Same(p.fpsCam, weapons.playerCam);
        Tap(KeyCode.V);
        Assert.True(p.tpsCam.gameObject.activeSelf);
        Assert.Same(p.tpsCam, weapons.playerCam);

        // Right mouse locks and hides the cursor. A Mouse X of 30 for one frame then turns the
        // body to a yaw of 30 degrees, checked to two decimals.
        Tap(KeyCode.Mouse1);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Input.SetAxis("Mouse X", 30);
        Host.Frame();
        Input.SetAxis("Mouse X", 0);
        Assert.Equal(30, p.transform.eulerAngles.y, 2);

        // Escape frees and shows the cursor and quits.
        Tap(KeyCode.Escape);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.True(Application.hasQuit);

        // With another controller in charge, Escape is left to it.
        Application.hasQuit = false;
        p.extraController = true;
        Tap(KeyCode.Escape);
        Assert.False(Application.hasQuit);
    }

    [Fact]
    public void Gathering_HoldingENearANodeGivesItsAmountToTheInventory()
    {
        // Node and player both start at the origin, so the node's trigger marks the player as near
        // from the spawn frame.
        ResourceNode node = Node(ResourceNode.resourceTypes.wood, 3);
        TestPlayerController p = Spawn();
        Assert.True(p.nearGatherNode);
        Assert.Same(node, p.gatherNode);

        // Holding E starts gathering and hides the weapon holder. Within 30 frames the 3 wood
        // arrive and gathering ends, and releasing E shows the holder again.
        Input.Press(KeyCode.E);
        Host.Frame();
        Assert.True(p.anim.GetBool("isGathering"));
        Assert.False(p.weaponHolder.activeSelf);
        Host.Frames(30);
        Assert.Equal(3, p.inv.wood);
        Assert.False(p.anim.GetBool("isGathering"));
        Input.Release(KeyCode.E);
        Host.Frame();
        Assert.True(p.weaponHolder.activeSelf);

        // Away from the node E no longer gathers.
        p.transform.position = new Vector3(10, 0, 0);
        // One frame lets the player leave the trigger before E is tried.
        Host.Frame();
        Tap(KeyCode.E);
        Assert.False(p.anim.GetBool("isGathering"));
        Assert.True(p.weaponHolder.activeSelf);
    }

    [Theory]
    [InlineData(ResourceNode.resourceTypes.metal)]
    [InlineData(ResourceNode.resourceTypes.stone)]
    public void Gathering_GoesByTheNodeTypeAndReleasingEEarlyGivesNothing(ResourceNode.resourceTypes type)
    {
        Node(type, 2);
        TestPlayerController p = Spawn();
        // Releasing E after 10 frames ends the gather with nothing, and the 30 frames after that
        // show nothing arrives late.
        Input.Press(KeyCode.E);
        Host.Frames(10);
        Input.Release(KeyCode.E);
        Host.Frames(30);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { p.inv.metal, p.inv.stone, p.inv.wood });

        // Holding for 30 frames then puts 2 into metal or stone by node type, and never into wood.
        Input.Press(KeyCode.E);
        Host.Frames(30);
        int metal = type == ResourceNode.resourceTypes.metal ? 2 : 0;
        Assert.Equal(new[] { metal, 2 - metal, 0 }, new[] { p.inv.metal, p.inv.stone, p.inv.wood });
    }

    [Fact]
    public void Noise_DrawsALivingZombieButNotADeadOne()
    {
        TestPlayerController p = Spawn();
        // Both zombies are 10 units ahead; the second is killed before any noise is made.
        TestAIController alive = Zombie(new Vector3(0, 0, 10)).GetComponent<TestAIController>();
        TestAIController dead = Zombie(new Vector3(5, 0, 10)).GetComponent<TestAIController>();
        Host.Frame();
        dead.hp.health = 0;
        Host.Frame();

        // After five 0.1 s frames of walking noise the living zombie chases and has moved toward
        // the player, while the dead one stays dead.
        Input.Press(KeyCode.W);
        Host.Frames(5, 0.1f);
        Assert.Equal(TestAIController.AIStates.chasing, alive.currentState);
        Assert.Equal(TestAIController.AIStates.dead, dead.currentState);
        Assert.True(alive.transform.position.z < 10);
    }

    [Fact]
    public void Death_AtZeroHealthTheSoundSphereGoesOffAndInputIsIgnored()
    {
        TestPlayerController p = Spawn();
        // The 100 damage goes through the TakeDamage RPC to all clients. Two frames later the
        // player is dead, its sound sphere is off and the Death flag is expected false.
        p.photonView.RPC("TakeDamage", RpcTarget.All, 100f);
        Host.Frames(2);
        Assert.True(p.isDead);
        Assert.False(p.soundBubble.enabled);
        Assert.False(p.anim.GetBool("Death"));

        Tap(KeyCode.W);
        Assert.Equal(0, p.anim.GetFloat("Verti"));
    }

    [Fact]
    public void LevelChange_ReturnOnTheMasterClientLoadsSceneTwo()
    {
        // Scene 2 exists only for this test, so Return loading it leaves exactly one Level2
        // object.
        Host.AddScene(2, () => new GameObject("Level2"));
        Spawn();
        Tap(KeyCode.Return);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Count("Level2"));
    }
}
