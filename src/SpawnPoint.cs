using UnityEngine;

// spawns alarm box
public class SpawnPoint : MonoBehaviour
{
    //For after a device has been set
    public BankManager bankManager;
    GameObject spawnedObject;
    public GameObject spawnPrefab;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (bankManager.alarmActive)
        {
            // At most one spawned object exists at a time. If it is destroyed while the alarm
            // stays active, another is created on the next frame.
            if (spawnedObject == null)
            {
                spawnedObject = Instantiate(spawnPrefab, transform.position, transform.rotation);
            }
        }
    }
}
