using UnityEngine;

//Logs the object of the collider that was hit
public class WhatIsThis : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Logs the GameObject of whatever collider touches this one, once per new contact.
        Debug.Log(collision.collider.gameObject);
    }
}
