using Photon.Pun;
using UnityEngine;

namespace PelriVio.USK.Scripts
{
    /// <summary>
    /// Health of a player or zombie. Once it falls to 0 the Animator's Death flag is set, once.
    /// </summary>
    public class TestHealth : MonoBehaviour
    {
        public float health = 100;
        Animator anim;
        bool deathSent;

        // Start is called before the first frame update
        void Start()
        {
            anim = GetComponent<Animator>();
        }

        // Update is called once per frame
        void Update()
        {
            if (health <= 0 && !deathSent)
            {
                deathSent = true;
                if (anim)
                {
                    anim.SetBool("Death", true);
                }
            }
        }

        [PunRPC]
        public void TakeDamage(float damage)
        {
            health -= damage;
        }
    }
}
