/*
 * Each frame builds a plane from this object's up axis and position and passes it to the material
 * as _Plane, with the normal in xyz and the distance in w. While SetMoving(true) holds, the plane
 * also slides along its up axis at speed units per second.
 */
using UnityEngine;

public class ClippingPlane : MonoBehaviour
{
    public Material material;
    private bool isMoving = false;
    public float speed;

    public float maxHeight;
    public ClippingItemManager itemManager;

    // Update is called once per frame
    void Update()
    {
        Plane p = new Plane(transform.up, transform.position);
        
        Vector4 plane = new Vector4(p.normal.x, p.normal.y, p.normal.z, p.distance);

        material.SetVector("_Plane", plane);

        if (isMoving)
        {
            transform.position += transform.up * speed * Time.deltaTime;

            float currentHeight = transform.position.y;

            if(currentHeight < maxHeight)
            {

            }
        }
    }

    public void SetMoving(bool moving)
    {
        isMoving = moving;
    }
}
