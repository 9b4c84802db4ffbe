/*
 * Networked ammo pickup. It rolls an amount on start. When a collider with a TestWeaponController
 * enters its trigger, that amount goes to the matching stored reserve, the controller refreshes
 * the reserve it is holding, and the pickup is destroyed across the network.
 */
using Photon.Pun;
using UnityEngine;

namespace PelriVio.USK.Scripts
{
    public class ItemPickUp : MonoBehaviour
    {
        public enum ammoTypeList { pistolAmmo, rifleAmmo }
        public ammoTypeList ammoType;
        public int minAmmoDrop;
        public int maxAmmoDrop;
        public int ammoToDrop;

        // Start is called before the first frame update
        void Start()
        {
            // The integer Random.Range excludes its upper bound, so the +1 makes maxAmmoDrop
            // reachable. For example, 5 and 10 give 5 through 10.
            ammoToDrop = Random.Range(minAmmoDrop, maxAmmoDrop + 1);
        }

        // Update is called once per frame
        void Update()
        {

        }
        public void OnTriggerEnter(Collider other)
        {
            TestWeaponController wepController = other.GetComponent<TestWeaponController>();
            if (wepController)
            {
                switch (ammoType)
                {
                    case (ammoTypeList.pistolAmmo):
                        wepController.pistolReserve += ammoToDrop;
                        break;
                    case (ammoTypeList.rifleAmmo):
                        wepController.rifleReserve += ammoToDrop;
                        break;
                }
                // The stored reserve changes first, so AmmoGained can copy it into the held
                // weapon's reserve.
                wepController.AmmoGained();
                PhotonNetwork.Destroy(this.gameObject);
            }
        }
    }
}
