using UnityEngine;

public class CursorLockHide : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The lock is reapplied every frame, so it returns after anything unlocks it.
        Cursor.lockState = CursorLockMode.Locked;
    }
}
