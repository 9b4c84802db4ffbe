using UnityEngine;

public class MobileCamera : MonoBehaviour
{
    public Vector3 fp;
    public Vector3 lp;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Frames without touches return early; only the first touch is read.
        if (Input.touchCount < 1)
        {
            return;
        }

        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {

        }
        else if (touch.phase == TouchPhase.Moved)
        {

        }
        else if (touch.phase == TouchPhase.Ended)
        {

        }
    }
}
