/*
 * Each H press toggles the assigned object. The first press deactivates it, whatever its starting
 * state.
 */
using UnityEngine;

public class ToggleGameObjectEnable : MonoBehaviour
{
    [SerializeField]
    private GameObject _go;

    bool _enabled = true;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            _enabled = !_enabled;
            _go.SetActive(_enabled);
        }
    }
}
