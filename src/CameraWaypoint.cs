/*
 * Flies the object around the waypoints array in a loop. Each frame it turns toward the current
 * waypoint and moves forward at speed. Within proximity, it moves on to the next waypoint,
 * wrapping back to the first.
 */
using UnityEngine;

public class CameraWaypoint : MonoBehaviour
{
    public Transform[] waypoints;

    [SerializeField]
    private float speed;


    [SerializeField]
    private float proximity;

    private Transform currentWaypoint;

    private Transform tf;

    private int waypointPointer;

    // Use this for initialization
    void Start()
    {
        tf = GetComponent<Transform>();
        // The waypoints array must hold at least one entry.
        currentWaypoint = waypoints[0];

        waypointPointer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Turns by at most one radian per second toward the target.
        tf.rotation = Quaternion.LookRotation(Vector3.RotateTowards(tf.forward, (currentWaypoint.position - transform.position), 1.0f * Time.deltaTime, 0.0f));


        tf.position += tf.forward * Time.deltaTime * speed;

        if(Vector3.Distance(tf.position, currentWaypoint.position) <= proximity)
        {
            waypointPointer++;

            if(waypointPointer >= waypoints.Length)
            {
                waypointPointer = 0;
            }

            currentWaypoint = waypoints[waypointPointer];
        }
    }
}
