using UnityEngine;

public class WorldSpawn1 : MonoBehaviour
{
    public GameObject[] objsToSpawn;
    public Transform spawnLocation;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only "Scenery"-tagged colliders cause a spawn. Each entry picks one prefab at random; the
    /// upper bound is exclusive, so every element can be chosen.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Scenery")
        {
            int objectSpawn = Random.Range(0, objsToSpawn.Length);
            Instantiate(objsToSpawn[objectSpawn], spawnLocation.position, spawnLocation.rotation);
        }
    }
}
