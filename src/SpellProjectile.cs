using PelriVio.USK.Scripts;
using Photon.Pun;
using UnityEngine;

//Fireball bullet script, destroys and creates explosion after range past a certain range
//Also does damage
public class SpellProjectile : MonoBehaviour
{
    public float speed;
    public float damage;
    public float knockbackDistance; 
    public float range;
    Vector3 startLocation;
    public GameObject explosion;

    // Start is called before the first frame update
    void Start()
    {
        startLocation = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Moves along its own forward axis. Range is the straight-line distance from the position
        // recorded in Start.
        transform.position += transform.forward * speed * Time.deltaTime;
        // Reaching range counts as expiry: the owner's copy spawns the explosion over the network
        // and removes the projectile.
        if (Vector3.Distance(startLocation, transform.position) >= range && GetComponent<PhotonView>().IsMine)
        {
            PhotonNetwork.Instantiate(explosion.name, transform.position, transform.rotation);
            PhotonNetwork.Destroy(gameObject);
        }
        
    }

    //Damages
    public void OnCollisionEnter(Collision collision)
    {
        // Any collision ends the projectile, and damage applies only when a BodyPartCollider was
        // hit. Health is reduced on the hp component that body part points to, on each client's
        // copy; only the owner's copy spawns the explosion and removes the projectile.
        BodyPartCollider hit = collision.collider.gameObject.GetComponent<BodyPartCollider>();
        if (hit)
        {
            hit.hp.health -= damage;
            Debug.Log(hit.hp.health);
        }
        if (GetComponent<PhotonView>().IsMine)
        {
            PhotonNetwork.Instantiate(explosion.name, transform.position, transform.rotation);
            PhotonNetwork.Destroy(gameObject);
        }
    }
}
