using UnityEngine;

// Holds all world event values
public class WorldEventManager : MonoBehaviour
{
    /// <summary>
    /// Parallel arrays sharing one event index. WorldManager picks the index from enemyToSpawn's
    /// length, so the other arrays must be at least that long.
    /// </summary>
    public GameObject[] enemyToSpawn;
    public int[] amountToSpawn;
    public string[] textToAppear;
    public int[] wavesRequired;
    public bool[] eventStarted;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
