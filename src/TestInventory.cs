using UnityEngine;

/// <summary>
/// Running totals of gathered resources. Amounts are added as given, so a negative amount lowers a
/// total.
/// </summary>
public class TestInventory : MonoBehaviour
{
    //Resources Gathered
    public int metal;
    public int stone;
    public int wood;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GatherMetal(int amount)
    {
        metal += amount;
    }

    public void GatherStone(int amount)
    {
        stone += amount;
    }

    public void GatherWood(int amount)
    {
        wood += amount;
    }
}
