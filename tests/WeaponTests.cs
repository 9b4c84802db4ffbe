/*
 * Arms a spawned player by tapping a number key and checks weapon stats, the ammo text, firing
 * modes, reloads, ammo pickups and drops, and spell projectiles. AssertStats reads a weapon's
 * state as its damage, delay, attack style and clip size plus the "clip / reserve" text. Pickup
 * and Spell build trigger pickups and spells in code. Spell's speed of 10 and range of 5 set when
 * it flies out of range and explodes.
 */
using System.Linq;
using PelriVio.USK.Scripts;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Xunit;
using static PelriVio.USK.Scripts.TestWeaponController;

public class WeaponTests : GameTest
{
    /// <summary>
    /// Tapping takes a frame, so the weapon is already equipped on return.
    /// </summary>
    static TestWeaponController Armed(KeyCode weapon)
    {
        TestWeaponController weapons = Spawn().GetComponent<TestWeaponController>();
        Tap(weapon);
        return weapons;
    }

    static ItemPickUp Pickup(ItemPickUp.ammoTypeList type, int min, int max)
    {
        ItemPickUp pickup = new GameObject("Ammo").AddComponent<ItemPickUp>();
        pickup.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        pickup.ammoType = type;
        pickup.minAmmoDrop = min;
        pickup.maxAmmoDrop = max;
        return pickup;
    }

    static SpellProjectile Spell()
    {
        SpellProjectile spell = new GameObject("Fireball").AddComponent<SpellProjectile>();
        spell.gameObject.AddComponent<SphereCollider>();
        spell.gameObject.AddComponent<PhotonView>();
        spell.speed = 10;
        spell.range = 5;
        spell.damage = 30;
        spell.explosion = Prefab("Explosion");
        return spell;
    }

    static void AssertStats(TestWeaponController w, float damage, float delay, AttackStyle style, int clip, string ammo)
    {
        Assert.Equal((damage, delay, style, clip), (w.damage, w.weaponAttackDelay, w.attackStyle, w.maxClip));
        Assert.Equal(ammo, w.ui.ammoText.text);
    }

    [Fact]
    public void Switching_OneAndTwoEquipHolsterAndSwapKeepingEachWeaponsAmmo()
    {
        TestWeaponController w = Armed(KeyCode.Alpha2);
        AssertStats(w, 10, 0.1f, AttackStyle.Auto, 30, "30 / 60");
        Assert.True(w.rifleObject.activeSelf);
        Assert.Same(w.rifleShot, w.GetComponent<AudioSource>().clip);
        // Setting the rifle clip to 7 shows that each weapon keeps its own clip: after the pistol,
        // the rifle comes back as 7 / 60.
        w.ammoInClip = 7;

        Tap(KeyCode.Alpha1);
        AssertStats(w, 5, 0.25f, AttackStyle.Single, 12, "12 / 24");
        Assert.True(w.pistolObject.activeSelf);
        Assert.False(w.rifleObject.activeSelf);
        Assert.Same(w.pistolShot, w.GetComponent<AudioSource>().clip);

        Tap(KeyCode.Alpha2);
        AssertStats(w, 10, 0.1f, AttackStyle.Auto, 30, "7 / 60");
        Assert.False(w.pistolObject.activeSelf);
        // Pressing the key of the equipped weapon holsters it, giving none, zero stats and 0 / 0.
        Tap(KeyCode.Alpha2);
        Assert.Equal(WeaponList.none, w.weaponEquipped);
        AssertStats(w, 0, 0, AttackStyle.None, 0, "0 / 0");
        Assert.False(w.rifleObject.activeSelf);
    }

    [Fact]
    public void Firing_TheRifleHitsTheZombieForDamageTimesMultiplierAndFlashes()
    {
        TestWeaponController w = Armed(KeyCode.Alpha2);
        TestHealth zombie = Zombie(new Vector3(0, 0, 10)).GetComponent<TestHealth>();
        // Three 0.1 s frames at the rifle's 0.1 s delay fire three shots: the clip drops from 30
        // to 27 and the zombie from 100 to 40, so each hit takes 20, twice the rifle's damage of
        // 10.
        Input.Press(KeyCode.Mouse0);
        Host.Frame(0.1f);
        Assert.True(w.rifleFlashLocation.gameObject.activeSelf);
        Host.Frames(2, 0.1f);
        Assert.Equal(27, w.ammoInClip);
        Assert.Equal(40, zombie.health);

        // Two frames after release the flash is off and the text shows 27 / 60.
        Input.Release(KeyCode.Mouse0);
        Host.Frames(2, 0.1f);
        Assert.False(w.rifleFlashLocation.gameObject.activeSelf);
        Assert.Equal("27 / 60", w.ui.ammoText.text);
    }

    [Fact]
    public void Firing_SingleNeedsAPressAndTheDelaySprintBlocksAndAnEmptyClipReloads()
    {
        TestWeaponController w = Armed(KeyCode.Alpha1);
        // Holding fire for five frames fires the pistol once, since single style needs a new
        // press. The next tap fires again (10), but the one right after falls within the 0.25 s
        // delay.
        Input.Press(KeyCode.Mouse0);
        Host.Frames(5, 0.1f);
        Assert.Equal(11, w.ammoInClip);
        Tap(KeyCode.Mouse0);
        Assert.Equal(10, w.ammoInClip);
        Tap(KeyCode.Mouse0);
        Assert.Equal(10, w.ammoInClip);

        // Once the delay has passed, Sprint on the animator still blocks the shot.
        Host.Frames(3, 0.1f);
        w.anim.SetBool("Sprint", true);
        Tap(KeyCode.Mouse0);
        Assert.Equal(10, w.ammoInClip);
        w.anim.SetBool("Sprint", false);

        // Firing on an empty clip starts a reload instead. After 1.1 s the clip holds 12 and the
        // reserve 24 − 12 = 12.
        w.ammoInClip = 0;
        Tap(KeyCode.Mouse0);
        Assert.True(w.isReloading);
        Host.Frames(11, 0.1f);
        Assert.Equal((12, 12), (w.ammoInClip, w.ammoReserve));
    }

    [Fact]
    public void Firing_WithAnotherControllerInChargeDealsNoDamage()
    {
        TestWeaponController w = Spawn().GetComponent<TestWeaponController>();
        // With extraController set the shot still spends a round (30 to 29), but the zombie keeps
        // 100 health.
        w.extraController = true;
        TestHealth zombie = Zombie(new Vector3(0, 0, 10)).GetComponent<TestHealth>();
        Tap(KeyCode.Alpha2);
        Tap(KeyCode.Mouse0);
        Assert.Equal(29, w.ammoInClip);
        Assert.Equal(100, zombie.health);
    }

    [Theory]
    [InlineData(60, 30, 50)]
    [InlineData(4, 24, 0)]
    [InlineData(0, 20, 0)]
    public void Reload_FillsTheClipFromTheReserveAfterReloadTime(int reserve, int clip, int left)
    {
        // Each case starts from 20 in a 30 clip. A reserve of 60 fills it to 30 and leaves 50, a
        // reserve of 4 reaches 24 and leaves 0, and a reserve of 0 stays at 20. Nothing changes at
        // 0.9 s and all has changed by 1.1 s.
        TestWeaponController w = Armed(KeyCode.Alpha2);
        w.ammoInClip = 20;
        w.ammoReserve = reserve;
        Tap(KeyCode.R);
        Host.Frames(9, 0.1f);
        Assert.Equal(20, w.ammoInClip);
        Host.Frames(2, 0.1f);
        Assert.Equal((clip, left), (w.ammoInClip, w.ammoReserve));
    }

    [Fact]
    public void Reload_ASwitchDuringTheWaitCancelsItAndAPickupAddsToTheReserveLeft()
    {
        TestWeaponController w = Armed(KeyCode.Alpha2);
        w.ammoInClip = 20;
        Tap(KeyCode.R);
        // Switching to the pistol during the wait cancels the rifle reload, so the pistol's clip,
        // set to 5, and its reserve of 24 are untouched after the full time.
        Tap(KeyCode.Alpha1);
        w.ammoInClip = 5;
        Host.Frames(11, 0.1f);
        Assert.Equal((5, 24), (w.ammoInClip, w.ammoReserve));

        // A finished rifle reload gives 30 in the clip with 60 − 10 = 50 left, and the pickup of 5
        // then brings the reserve to 55.
        Tap(KeyCode.Alpha2);
        Tap(KeyCode.R);
        Host.Frames(11, 0.1f);
        Pickup(ItemPickUp.ammoTypeList.rifleAmmo, 5, 5);
        Host.Frame();
        Assert.Equal((30, 55), (w.ammoInClip, w.ammoReserve));
    }

    [Fact]
    public void Ammo_APickupAddsToItsWeaponsReserveAndGoesAndEFillsTheReserve()
    {
        TestWeaponController w = Armed(KeyCode.Alpha2);
        // A rifle pickup of 5 raises rifleReserve and the shown reserve from 60 to 65 and destroys
        // the pickup. A pistol pickup raises pistolReserve from 24 to 29 and leaves the shown
        // rifle reserve alone.
        ItemPickUp rifleAmmo = Pickup(ItemPickUp.ammoTypeList.rifleAmmo, 5, 5);
        Host.Frame();
        Assert.Equal((65, 65), (w.rifleReserve, w.ammoReserve));
        Assert.False(rifleAmmo);

        Pickup(ItemPickUp.ammoTypeList.pistolAmmo, 5, 5);
        Host.Frame();
        Assert.Equal((29, 65), (w.pistolReserve, w.ammoReserve));

        // E sets the shown reserve to 999.
        Tap(KeyCode.E);
        Assert.Equal(999, w.ammoReserve);
    }

    [Fact]
    public void Ammo_TheRollTakesInBothBounds()
    {
        // Sixty rolls between 1 and 3 must hit all three values, so both bounds are inclusive, and
        // GameTest's fixed random seed keeps the outcome repeatable.
        ItemPickUp[] pickups = Enumerable.Range(0, 60).Select(i => Pickup(ItemPickUp.ammoTypeList.pistolAmmo, 1, 3)).ToArray();
        Host.Frame();
        Assert.Equal(new[] { 1, 2, 3 }, pickups.Select(p => p.ammoToDrop).Distinct().OrderBy(n => n));
    }

    [Fact]
    public void ItemDrops_SpawnsOneOfItsPrefabsAtItsPlace()
    {
        ItemDrops drops = new GameObject("Drops").AddComponent<ItemDrops>();
        drops.transform.position = new Vector3(1, 2, 3);
        // The one prefab in the list drops at the drop object's position (1, 2, 3).
        drops.prefabsToDrop = new[] { Prefab("Crate") };
        Host.Frame();
        Transform crate = Object.FindObjectsOfType<Transform>().Single(t => t.name == "Crate(Clone)");
        Assert.Equal(new Vector3(1, 2, 3), crate.position);
    }

    [Fact]
    public void Spell_FliesForwardAndExplodesAtItsRange()
    {
        SpellProjectile spell = Spell();
        // At speed 10 with 0.1 s frames the spell moves 1 unit of z per frame, so it is at 3 after
        // three frames. Two frames later it has passed its range of 5, is destroyed and leaves one
        // explosion.
        Host.Frames(3, 0.1f);
        Assert.Equal(3, spell.transform.position.z, 3);
        Assert.Equal(0, Count("Explosion(Clone)"));
        Host.Frames(2, 0.1f);
        Assert.False(spell);
        Assert.Equal(1, Count("Explosion(Clone)"));
    }

    [Fact]
    public void Spell_HittingABodyPartLowersItsHealthAndExplodes()
    {
        // The zombie at (0, -1.5, 2) is reached within two frames and takes the spell's 30 damage,
        // from 100 to 70.
        TestHealth zombie = Zombie(new Vector3(0, -1.5f, 2)).GetComponent<TestHealth>();
        SpellProjectile spell = Spell();
        Host.Frames(2, 0.1f);
        Assert.Equal(70, zombie.health);
        Assert.False(spell);
        Assert.Equal(1, Count("Explosion(Clone)"));
    }

    [Fact]
    public void Spell_ACopyOwnedByAnotherClientLeavesTheExplosionToItsOwner()
    {
        TestHealth zombie = Zombie(new Vector3(0, -1.5f, 2)).GetComponent<TestHealth>();
        // Both spells belong to actor 2. The one that hits still removes 30 health, but neither
        // spell is destroyed or explodes, not even the one that flies past its range.
        SpellProjectile hitting = Spell();
        SpellProjectile flying = Spell();
        flying.transform.position = new Vector3(10, 0, 0);
        hitting.GetComponent<PhotonView>().Owner = flying.GetComponent<PhotonView>().Owner = new Player(2);
        Host.Frames(5, 0.1f);
        Assert.Equal(70, zombie.health);
        Assert.True(hitting && flying);
        Assert.Equal(0, Count("Explosion(Clone)"));
    }
}
