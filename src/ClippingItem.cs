using UnityEngine;

public class ClippingItem : MonoBehaviour
{
    MeshRenderer mesh;

    public Material realMaterial;

    public float appearSpeed ;

    private float currentVisibility;

    // Start is called before the first frame update
    void Start()
    {
        // Writes to the assigned material asset, so every renderer sharing it fades together.
        realMaterial.SetFloat("ObjectVisibility", 1);

        currentVisibility = 1.0f;
    }

    // Update is called once per frame
    void Update()
    {
        // Visibility drops by appearSpeed per second from 1 to below -0.1; appearSpeed 0.5 takes
        // about 2.2 seconds.
        if(currentVisibility > -0.1)
        {
            currentVisibility -= appearSpeed * Time.deltaTime;
            realMaterial.SetFloat("ObjectVisibility", currentVisibility);
        }
    }
}
