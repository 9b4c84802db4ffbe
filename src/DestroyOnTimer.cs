using UnityEngine;
using Photon.Pun;

public class DestroyOnTimer : MonoBehaviour
{
    public float timeToDestroy;

    // Start is called before the first frame update
    void Start()
    {
        // Invoke finds the method by name, so renaming DestrpyObject breaks this call.
        Invoke("DestrpyObject", timeToDestroy);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void DestrpyObject()
    {
        PhotonNetwork.Destroy(this.gameObject);
    }
}
