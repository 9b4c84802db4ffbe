/*
 * Steers the vehicle toward a fixed heading on every physics step.
 */
using UnityEngine;
using EVP;

[RequireComponent(typeof(VehicleController))]
public class FollowHeading : MonoBehaviour
{
    [Range(-180, 180)]
    public float heading;

    private VehicleController m_vehicle;

    private void OnEnable()
    {
        m_vehicle = GetComponent<VehicleController>();
    }

    private void FixedUpdate()
    {
        var angle = Mathf.DeltaAngle(transform.eulerAngles.y, heading);
        // For example, a 15 degree difference with maxSteerAngle 30 adds 0.5; a difference of 30
        // degrees or more adds the full ±1.
        var m = Mathf.Clamp(angle / m_vehicle.maxSteerAngle, -1, 1);

        m_vehicle.steerInput += m;
    }
}
