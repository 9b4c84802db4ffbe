using UnityEngine;

/// <summary>
/// Exposes alarmActive as a public flag; this class never changes it.
/// </summary>
public class BankManager : MonoBehaviour
{
    public bool alarmActive;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
