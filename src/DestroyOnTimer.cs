using UnityEngine;
using Photon.Pun;

public class DestroyOnTimer : MonoBehaviour
{
    public float timeToDestroy;

    // Start is called before the first frame update
    void Start()
    {
        // Invoke finds the method by name, so renaming DestroyObject breaks this call.
        Invoke("DestroyObject", timeToDestroy);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void DestroyObject()
    {
        PhotonNetwork.Destroy(this.gameObject);
    }
}
