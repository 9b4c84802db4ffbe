/*
 * Weapon handling for the owning player: equipping the pistol or rifle, reloading, and firing by
 * raycast. The held weapon's ammo lives in ammoInClip and ammoReserve. Each weapon's values are
 * saved to and loaded from its own pistol or rifle fields when switching, and SetStats then
 * applies that weapon's damage, fire rate, style and clip size. Weapon visibility and shot sounds
 * go to every client through RPCs, and hits send a TakeDamage RPC to the target's PhotonView.
 * Update stops for remote copies and once TestPlayerController reports death; "isShooting" is
 * written here for that class to read.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;

namespace PelriVio.USK.Scripts
{
    public class TestWeaponController : MonoBehaviour
    {
        public enum AttackStyle { None, Single, Burst, Auto}
        public enum WeaponList { none, pistol, rifle}

        public AttackStyle attackStyle;
        public WeaponList weaponEquipped;

        public Camera playerCam;
        public RaycastHit hit;
        BodyPartCollider bodyPart;

        /// <summary>
        /// Update counts weaponAttackTimer down, and each shot resets it to weaponAttackDelay.
        /// </summary>
        public float weaponAttackDelay;
        public float weaponAttackTimer;
        public float damage;
        public Animator anim;
        /// <summary>
        /// ammoInClip and ammoReserve belong to the equipped weapon. The rifle and pistol fields
        /// hold each weapon's values while it is not equipped.
        /// </summary>
        public int ammoInClip;
        public int rifleAmmoInClip;
        public int pistolAmmoInClip;
        public int maxClip;
        public int rifleReserve;
        public int pistolReserve;
        public int ammoReserve;
        public float reloadTime;
        public bool isReloading;
        /// <summary>
        /// When true, SetStats forces damage to 0 after every stat change.
        /// </summary>
        public bool extraController = true;

        public GameObject rifleObject;
        public GameObject pistolObject;
        AudioSource audSource;
        public AudioClip rifleShot;
        public AudioClip pistolShot;
        public AudioClip rifleReload;
        public AudioClip pistolReload;
        public Transform muzzleFlashLocation;
        public GameObject muzzleFlashPrefab;
        public Transform rifleFlashLocation;
        public Transform pistolFlashLocation;

        public TestUIManager ui;
        public TestPlayerController player;
        public PhotonView photonView;

        // Start is called before the first frame update
        void Start()
        {
            photonView = GetComponent<PhotonView>();
            player = GetComponent<TestPlayerController>();
            audSource = GetComponent<AudioSource>();
            anim = GetComponent<Animator>();
            // The first SetStats uses whatever weapon weaponEquipped already holds.
            SetStats();
        }

        // Update is called once per frame
        void Update()
        {
            if (!photonView.IsMine)
            {
                return;
            }

            if (player.isDead)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                // Pressing 1 with the pistol held stows it: the active ammo goes back to the
                // pistol fields and the weapon becomes none.
                if (weaponEquipped == WeaponList.pistol)
                {
                    pistolReserve = ammoReserve;
                    pistolAmmoInClip = ammoInClip;
                    ammoInClip = 0;
                    ammoReserve = 0;
                    weaponEquipped = WeaponList.none;
                    anim.SetBool("hasPistol", false);
                    if (pistolObject)
                    {
                        // AllBuffered also replays the visibility state to clients that join
                        // later.
                        photonView.RPC("SetPistolState", RpcTarget.AllBuffered, false);
                    }
                }
                else
                {
                    // Switching from the rifle saves its ammo before the pistol's is loaded. For
                    // example, rifle 20/60 with pistol 8/24 stored leaves rifle 20/60 stored and
                    // 8/24 active.
                    if (weaponEquipped == WeaponList.rifle)
                    {
                        rifleReserve = ammoReserve;
                        rifleAmmoInClip = ammoInClip;
                    }
                    ammoReserve = pistolReserve;
                    ammoInClip = pistolAmmoInClip;
                    muzzleFlashLocation = pistolFlashLocation;
                    weaponEquipped = WeaponList.pistol;
                    anim.SetBool("hasPistol", true);
                    anim.SetBool("hasRifle", false);
                    if (audSource)
                    {
                        audSource.clip = pistolShot;
                    }
                    if (rifleObject != null)
                    {
                        photonView.RPC("SetRifleState", RpcTarget.AllBuffered, false);
                    }
                    if (pistolObject)
                    {
                        photonView.RPC("SetPistolState", RpcTarget.AllBuffered, true);
                    }
                }
                // Refreshes damage, delay, style, clip size and the ammo display for the new
                // weapon.
                SetStats();
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                // Mirrors the key-1 logic with the roles of rifle and pistol swapped.
                if (weaponEquipped == WeaponList.rifle)
                {
                    rifleReserve = ammoReserve;
                    rifleAmmoInClip = ammoInClip;
                    ammoInClip = 0;
                    ammoReserve = 0;
                    weaponEquipped = WeaponList.none;
                    anim.SetBool("hasRifle", false);
                    if (rifleObject != null)
                    {
                        photonView.RPC("SetRifleState", RpcTarget.AllBuffered, false);
                    }
                }
                else
                {
                    if (weaponEquipped == WeaponList.pistol)
                    {
                        pistolReserve = ammoReserve;
                        pistolAmmoInClip = ammoInClip;
                    }
                    ammoReserve = rifleReserve;
                    ammoInClip = rifleAmmoInClip;
                    muzzleFlashLocation = rifleFlashLocation;
                    weaponEquipped = WeaponList.rifle;
                    anim.SetBool("hasRifle", true);
                    anim.SetBool("hasPistol", false);
                    if (rifleObject != null)
                    {
                        Debug.Log(rifleObject.GetPhotonView());
                        Debug.Log("Right Before RPC");
                        photonView.RPC("SetRifleState", RpcTarget.AllBuffered, true);
                        Debug.Log("Passed RPC");
                    }
                    // Hiding the pistol here also needs an AudioSource, unlike the key-1 branch.
                    if (audSource && pistolObject)
                    {
                        photonView.RPC("SetPistolState", RpcTarget.AllBuffered, false);
                    }
                }
                SetStats();
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                // With nothing equipped maxClip is 0, so this never reloads. Reload itself does
                // nothing when the reserve is empty.
                if (ammoInClip < maxClip)
                {
                    StartCoroutine(Reload());
                }
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                // Only the held reserve changes; the stored pistol or rifle reserve picks it up at
                // the next switch or reload. E also drives gathering in TestPlayerController.
                ammoReserve = 999;
            }

            if (weaponAttackTimer > 0)
            {
                // The timer can go below zero; any value at or below 0 allows a shot.
                weaponAttackTimer -= Time.deltaTime;
            }
            // Auto fires while the button is held, at most once per frame, throttled by the timer.
            // The rifle's 0.1 s delay allows about 10 shots a second. Single needs a fresh press,
            // and Burst and None never fire here.
            if (attackStyle == AttackStyle.Auto)
            {
                if(Input.GetKey(KeyCode.Mouse0) && weaponAttackTimer <=0)
                {
                    FireWeapon();
                }
            }
            if (attackStyle == AttackStyle.Single)
            {
                if (Input.GetKeyDown(KeyCode.Mouse0) && weaponAttackTimer <= 0)
                {
                    FireWeapon();
                }
            }
            // FireWeapon sets "isShooting" and only this release clears it.
            if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                anim.SetBool("isShooting", false);
            }
        }
        void FireWeapon()
        {
            // Order matters: a running reload blocks firing, an empty clip starts a reload instead
            // of a shot, and sprinting blocks without using ammo.
            if (isReloading)
            {
                return;
            }
            if (ammoInClip <= 0)
            {
                StartCoroutine(Reload());
                return;
            }
            if (anim.GetBool("Sprint"))
            {
                return;
            }
            ammoInClip--;
            weaponAttackTimer = weaponAttackDelay;
            anim.SetBool("isShooting", true);
            // Sent to All so every copy plays the clip that SetRifleState or SetPistolState last
            // set.
            photonView.RPC("PlayWeaponAudio", RpcTarget.All);
            muzzleFlashLocation.gameObject.SetActive(true);
            // The muzzle flash shows for 0.1 s.
            Invoke("TurnOffFlash", 0.1f);
            ui.UpdateAmmo(ammoInClip, ammoReserve);
            // The ray runs 1000 units along the active camera's view. If nothing is hit, hit stays
            // empty and its collider is null.
            Physics.Raycast(playerCam.transform.position, playerCam.transform.forward, out hit, 1000);
            Debug.Log(hit.collider ? hit.collider.gameObject : null);
            if (hit.collider)
            {
                bodyPart = hit.collider.gameObject.GetComponent<BodyPartCollider>();
                if (bodyPart)
                {
                    Debug.Log(bodyPart.hp.health);
                    // This local PhotonView is the hit target's, found in the body part's parents,
                    // not this player's own.
                    PhotonView photonView = bodyPart.GetComponentInParent<PhotonView>();

                    Debug.Log(photonView);
                    // Damage is scaled by the body part's multiplier: a rifle's 10 with a
                    // multiplier of 2 sends 20. AllBuffered also replays it to clients that join
                    // later.
                    photonView.RPC("TakeDamage", RpcTarget.AllBuffered, damage * bodyPart.damageMultiplayer);
                    Debug.Log("Passed RPC");
                }
            }
        }
        public void TurnOffFlash()
        {
            muzzleFlashLocation.gameObject.SetActive(false);
        }
        IEnumerator Reload()
        {
            // With an empty reserve nothing happens beyond waiting one frame.
            if (ammoReserve > 0)
            {
                anim.SetBool("isReloading", true);
                isReloading = true;
                switch (weaponEquipped)
                {
                    case (WeaponList.pistol):
                        if (audSource)
                        {
                            audSource.PlayOneShot(pistolReload);
                        }
                        break;
                    case (WeaponList.rifle):
                        if (audSource)
                        {
                            audSource.PlayOneShot(rifleReload);
                        }
                        break;
                }
                // Remembers the weapon so a switch during the wait can be detected afterwards.
                WeaponList reloadingWeapon = weaponEquipped;
                yield return new WaitForSeconds(reloadTime);
                isReloading = false;
                anim.SetBool("isReloading", false);
                // A weapon switch during the wait cancels the refill.
                if (weaponEquipped != reloadingWeapon)
                {
                    yield break;
                }
                // Fills the clip from the reserve. With maxClip 30, a clip of 12 and a reserve of
                // 50, 18 are needed and 32 remain. With a reserve of 10 instead, the clip becomes
                // 22 and the reserve 0.
                int ammoNeeded = maxClip - ammoInClip;
                if (ammoReserve >= ammoNeeded)
                {
                    ammoReserve = ammoReserve - ammoNeeded;
                    ammoInClip = maxClip;
                }
                else
                {
                    ammoInClip = ammoInClip + ammoReserve;
                    ammoReserve = 0;
                }
                // The held weapon's stored reserve follows, so a pickup adds to what is left.
                if (weaponEquipped == WeaponList.pistol)
                {
                    pistolReserve = ammoReserve;
                }
                else
                {
                    rifleReserve = ammoReserve;
                }
                ui.UpdateAmmo(ammoInClip, ammoReserve);
                yield break;
            }
            else
            {
                yield return null;
            }
        }
        /// <summary>
        /// Clip size, delay and style come from the equipped weapon. "none" gives zeros and
        /// AttackStyle.None, so nothing can fire.
        /// </summary>
        void SetStats()
        {
            switch (weaponEquipped)
            {
                case (WeaponList.none):
                    damage = 0;
                    weaponAttackDelay = 0;
                    attackStyle = AttackStyle.None;
                    maxClip = 0;
                    break;
                case (WeaponList.pistol):
                    damage = 5;
                    weaponAttackDelay = 0.25f;
                    attackStyle = AttackStyle.Single;
                    maxClip = 12;
                    break;
                case (WeaponList.rifle):
                    damage = 10;
                    weaponAttackDelay = 0.1f;
                    attackStyle = AttackStyle.Auto;
                    maxClip = 30;
                    break;
            }
            // The display is refreshed before the extraController override, which changes only
            // damage.
            ui.UpdateAmmo(ammoInClip, ammoReserve);
            if (extraController)
            {
                damage = 0;
            }
        }
        /// <summary>
        /// A pickup raises the stored reserve. The held reserve takes that value only if it is
        /// larger. For example, with the rifle held at 40 and rifleReserve going from 40 to 60, the
        /// held reserve becomes 60. A pickup for the other weapon, or having nothing equipped,
        /// leaves it unchanged.
        /// </summary>
        public void AmmoGained()
        {
            switch (weaponEquipped)
            {
                case (WeaponList.pistol):
                    if(pistolReserve > ammoReserve)
                    {
                        ammoReserve = pistolReserve;
                    }
                    break;
                case (WeaponList.rifle):
                    if (rifleReserve > ammoReserve)
                    {
                        ammoReserve = rifleReserve;
                    }
                    break;
            }
            ui.UpdateAmmo(ammoInClip, ammoReserve);
        }
        /// <summary>
        /// Runs on every client through the RPCs sent when switching, so all copies show the same
        /// weapon.
        /// </summary>
        [PunRPC]
        public void SetRifleState(bool state)
        {
            rifleObject.SetActive(state);
            // Only showing a weapon sets its shot clip, so hiding the other one keeps it.
            if (state)
            {
                audSource.clip = rifleShot;
            }
        }
        [PunRPC]
        public void SetPistolState(bool state)
        {
            pistolObject.SetActive(state);
            if (state)
            {
                audSource.clip = pistolShot;
            }
        }
        [PunRPC]
        public void PlayWeaponAudio()
        {
            audSource.Play();
        }
        [PunRPC]
        public void PlayReloadAudio(AudioClip soundToPlay)
        {
            audSource.PlayOneShot(soundToPlay);
        }
    }
}
