using UnityEngine;

/// <summary>
/// Marker component: ClippingItemManager collects every instance as a possible item spawn point.
/// </summary>
public class ClipSpawnLocation : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
